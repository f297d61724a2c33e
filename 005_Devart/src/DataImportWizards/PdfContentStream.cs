/*
 * Pairs a page's drawing commands, collected by a PdfContentWriter that wraps the given
 * StreamWriter, with a PdfLengthObject that carries their byte count. The object is emitted in two
 * steps instead of through WriteContent. WriteStreamHeader opens the object with a dictionary that
 * refers to the length object. WriteStream then stores the content writer's CurrentLength in the
 * length object, writes two PdfObjectIds lines (the second is the one WriteFooter ends objects
 * with) and writes the length object straight after. SetLengthObject must be called before either
 * step.
 */
namespace DataImportWizards
{
    using System.IO;
    using Devart.SytaTor.DataExport.Pdf;
    using System.Globalization;

    /// <summary>
    /// Represents the pdf-stream in pdf-structure.
    /// </summary>
    internal class PdfContentStream : PdfObject
    {
        #region Field

        private PdfContentWriter writer;
        private PdfLengthObject lengthObject;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves writer and lengthObject null, so GetWriter returns null until the other
        /// constructor is used.
        /// </summary>
        public PdfContentStream()
        {
        }

        public PdfContentStream(int index, StreamWriter writer)
        {
            this.Index = index;
            this.writer = new PdfContentWriter(writer);
        }

        #endregion

        public PdfContentWriter GetWriter()
        {
            return this.writer;
        }

        public PdfLengthObject GetLengthObject()
        {
            return this.lengthObject;
        }

        public void SetLengthObject(PdfLengthObject length)
        {
            this.lengthObject = length;
        }

        /// <summary>
        /// Writes nothing; output for this object comes only from WriteStreamHeader and
        /// WriteStream.
        /// </summary>
        public override void WriteContent(StreamWriter sw)
        {
        }

        /// <summary>
        /// The offset is taken before the "obj" line, as in PdfObject.WriteHeader.
        /// </summary>
        public void WriteStreamHeader(StreamWriter sw)
        {
            // Nothing is flushed here, so BaseStream.Length counts only text the writer has
            // already pushed to the stream.
            this.SetOffset(sw.BaseStream.Length);
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} 0 {1}", this.Index, PdfObjectIds.Dv1Y));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "<< {0} {1} 0 R >>", PdfObjectIds.Ov1L, this.lengthObject.Index));
            sw.WriteLine(PdfObjectIds.Vv1N);
        }

        public void WriteStream(StreamWriter sw)
        {
            // The length is stored before the length object writes itself below, because its
            // WriteContent prints whatever value it holds at that moment.
            this.lengthObject.SetLength(this.GetWriter().CurrentLength());
            sw.WriteLine(PdfObjectIds.vv15);
            sw.WriteLine(PdfObjectIds.xv1x);

            this.lengthObject.SetLabel(string.Format(CultureInfo.InvariantCulture, "Page {0} stream length", this.Index));
            this.lengthObject.WriteContent(sw);
        }
    }
}
