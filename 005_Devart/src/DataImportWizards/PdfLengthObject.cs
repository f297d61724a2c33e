/*
 * Holds one number and writes it as the whole body of its own indirect object; PdfContentStream
 * sets it to the content length and writes it after the stream it measures.
 */
namespace DataImportWizards
{
    using System.IO;

    /// <summary>
    /// Represents the pdf-string-length in pdf-structure.
    /// </summary>
    internal class PdfLengthObject : PdfObject
    {
        #region Field

        private long length;

        #endregion

        #region Constructor

        public PdfLengthObject(int index)
        {
            this.Index = index;
        }

        #endregion

        public void SetLength(long length)
        {
            this.length = length;
        }

        /// <summary>
        /// No type name is set, so the header and footer add no dictionary brackets around the
        /// number.
        /// </summary>
        public override void WriteContent(StreamWriter sw)
        {
            this.WriteHeader(sw);

            sw.WriteLine(this.length.ToString());
            this.WriteFooter(sw);
        }
    }
}
