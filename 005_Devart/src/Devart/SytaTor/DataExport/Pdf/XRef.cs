/*
 * Collects object byte offsets in object-number order, then writes the cross-reference table and
 * the trailer, with the catalog as root and the document info only when it has content.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Pdf
{
    internal class XRef
    {
        /// <summary>
        /// Entry i holds the offset of object i + 1; object 0 is the free-list head, written
        /// separately.
        /// </summary>
        private List<long> _offsets;

        public XRef()
        {
            _offsets = new System.Collections.Generic.List<long>();
        }

        public void AddReference(long offset)
        {
            _offsets.Add(offset);
        }

        public void Write(StreamWriter writer, PdfCatalog root, PdfDocumentInfo info)
        {
            // The startxref offset is taken at the "xref" keyword, after flushing buffered output.
            writer.Flush();
            long xrefOffset = writer.BaseStream.Length;
            writer.WriteLine("xref");
            // The subsection starts at object 0 and counts the added offsets plus the free entry.
            writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "0 {0}", _offsets.Count + 1));

            string Ref = "0";

            //0000000000 65535 f
            writer.WriteLine("0000000000 65535 f");
            for (int i = 0; i < _offsets.Count; i++)
            {
                Ref = _offsets[i].ToString();
                // Each entry is a 10-digit zero-padded offset with generation 0, so 1234 gives
                // "0000001234 00000 n".
                Ref = Ref.PadLeft(10, '0');
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} 00000 n", Ref));
            }

            writer.WriteLine("trailer");
            // Size matches the subsection count.
            writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "<< /Size {0}", _offsets.Count + 1));
            writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "/Root {0} 0 R", root.Index));
            if (!info.IsEmpty)
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "/Info {0} 0 R", info.Index));
            writer.WriteLine(">>");

            writer.WriteLine("startxref");
            // Writes the byte offset of the xref keyword, taken before anything after it was
            // written.
            writer.WriteLine(xrefOffset);
        }
    }
}
