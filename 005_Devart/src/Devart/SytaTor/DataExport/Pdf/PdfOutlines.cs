/*
 * Writes an empty outline object: its type entry plus a count entry of 0, with no outline items.
 */
using System.Globalization;
using System.IO;

namespace Devart.SytaTor.DataExport.Pdf
{
	internal class PdfOutlines : PdfObject
	{
		public PdfOutlines()
		{
			Comment = "Pdf outlines";
			Type = PdfConfigRes.TypeOutlines;
		}

        public override void Write(StreamWriter writer)
		{
			WriteBegin(writer);
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} {1}", PdfConfigRes.PagesCount, 0) );
			WriteEnd(writer);
		}
	}
}
