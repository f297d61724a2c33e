/*
 * Collects object byte offsets and writes the PDF cross-reference table and trailer from them.
 * Offsets must be added in object-number order starting at object 1, because entry 0 is the fixed
 * free entry and every other entry is numbered by its position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DataImportWizards
{
	internal class PdfXrefWriter
	{
		public PdfXrefWriter()
		{
			this.offsets = new List<long>();
		}

		public void AddOffset(long offset)
		{
			this.offsets.Add(offset);
		}

		public void WriteCrossReferenceTable(StreamWriter writer, PdfCatalog catalog, PdfDocumentInfo info)
		{
			writer.WriteLine("xref");
			// The count is the number of offsets plus the free entry 0.
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "0 {0}", this.offsets.Count + 1));
			string value = "0";
			long length = writer.BaseStream.Length;
			writer.WriteLine("0000000000 65535 f");
			for (int i = 0; i < this.offsets.Count; i++)
			{
				value = this.offsets[i].ToString();
				// Each in-use entry is the offset padded to ten digits, followed by generation
				// 00000 and n; for example, offset 1234 is written as 0000001234 00000 n.
				value = value.PadLeft(10, '0');
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} 00000 n", value));
			}
			writer.WriteLine("trailer");
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "<< /Size {0}", this.offsets.Count + 1));
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "/Root {0} 0 R", catalog.Index));
			// The Info reference is written only when the document info has content.
			if (!info.IsEmpty())
			{
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "/Info {0} 0 R", info.Index));
			}
			writer.WriteLine(">>");
			writer.WriteLine("startxref");
			writer.WriteLine(length.ToString());
		}

		private List<long> offsets;
	}
}
