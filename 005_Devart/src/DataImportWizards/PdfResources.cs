/*
 * Collects the document's fonts and writes a resource dictionary. Its font sub-dictionary maps
 * each font's resource name to a reference to that font object, and a fixed ProcSet entry follows.
 */
namespace DataImportWizards
{
    using System.IO;
    using System.Globalization;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the pdf-resources in pdf-structure.
    /// </summary>
    internal class PdfResources : PdfObject
    {
        #region Field

        private List<PdfFont> fonts;

        #endregion

        #region Constructor

        public PdfResources()
        {
            this.SetLabel("Pdf resources");
            this.fonts = new List<PdfFont>();
        }

        #endregion

        public PdfFont GetFont(int index)
        {
            return this.fonts[index];
        }

        public int GetFontCount()
        {
            return this.fonts.Count;
        }

        public void AddFont(PdfFont font)
        {
            this.fonts.Add(font);
        }

        public override void WriteContent(StreamWriter sw)
        {
            this.WriteHeader(sw);

            // No type name is set, so WriteHeader and WriteFooter add no brackets, and the outer
            // dictionary is opened here and closed on the ProcSet line.
            sw.WriteLine("<<");
            sw.Write(string.Format(CultureInfo.InvariantCulture, "{0} <<", PdfObjectIds.Nv18));
            for (int i = 0; i < this.fonts.Count; i++)
            {
                // Each font's Index must already be assigned, since it forms the reference.
                sw.Write(string.Format(CultureInfo.InvariantCulture, "/{0} {1} 0 R ", this.GetFont(i).GetResourceName(), this.GetFont(i).Index));
            }

            sw.WriteLine(">>");
            sw.WriteLine("/ProcSet [ /PDF /Text ] >>");
            this.WriteFooter(sw);
        }
    }
}
