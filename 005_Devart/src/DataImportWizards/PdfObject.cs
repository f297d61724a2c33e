/*
 * Base for every object written into the PDF body. Index is the object number printed in the
 * header line and used in other objects' "0 R" references, so it must be set before anything
 * refers to it. A WriteContent implementation calls WriteHeader, writes its entries, then calls
 * WriteFooter. WriteHeader also records the stream position, readable through GetOffset. When a
 * type name is set, the header opens a dictionary with it.
 */
namespace DataImportWizards
{
    using System.IO;
    using System.Globalization;

    /// <summary>
    /// The abstract class to represent base object element in pdf structure.
    /// </summary>
    internal abstract class PdfObject
    {
        #region Field

        private int index;
        private string typeName;
        private string label;
        private long offset;

        #endregion

        public abstract void WriteContent(StreamWriter sw);

        public int Index
        {
            get
            {
                return this.index;
            }

            set
            {
                this.index = value;
            }
        }

        public string GetTypeName()
        {
            return this.typeName;
        }

        public void SetTypeName(string name)
        {
            this.typeName = name;
        }

        public long GetOffset()
        {
            return this.offset;
        }

        public void SetOffset(long posi)
        {
            this.offset = posi;
        }

        public void SetLabel(string Name)
        {
            this.label = Name;
        }

        /// <summary>
        /// Flushes so that BaseStream.Length reflects all text written so far. The stored offset is
        /// taken before the "obj" line.
        /// </summary>
        protected void WriteHeader(StreamWriter sw)
        {
            sw.Flush();
            this.SetOffset(sw.BaseStream.Length);
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} 0 {1}", this.Index, PdfObjectIds.Dv1Y));
            if (!string.IsNullOrEmpty(this.GetTypeName()))
            {
                sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "<< {0} {1}", PdfObjectIds.bv1U, this.GetTypeName()));
            }
        }

        /// <summary>
        /// The closing "&gt;&gt;" uses the same type-name test as the opening "&lt;&lt;" in
        /// WriteHeader, so the two stay paired.
        /// </summary>
        protected void WriteFooter(StreamWriter sw)
        {
            if (!string.IsNullOrEmpty(this.GetTypeName()))
            {
                sw.WriteLine(">>");
            }

            sw.WriteLine(PdfObjectIds.xv1x);
        }
    }
}
