/*
 * Writes a typed dictionary with a single entry whose value is always 0; it holds no data of its
 * own.
 */
namespace DataImportWizards
{
    using System.IO;
    using System.Globalization;

    /// <summary>
    /// Represents the pdf-outlines in pdf-structure.
    /// </summary>
    internal class PdfOutlines : PdfObject
    {
        #region Constructor

        public PdfOutlines()
        {
            this.SetLabel("Pdf outlines");
            // The type name makes WriteHeader open the dictionary and WriteFooter close it.
            this.SetTypeName(PdfObjectIds.Wv1T);
        }

        #endregion

        public override void WriteContent(StreamWriter sw)
        {
            this.WriteHeader(sw);

            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}", PdfObjectIds.Rv1V, 0));
            this.WriteFooter(sw);
        }
    }
}
