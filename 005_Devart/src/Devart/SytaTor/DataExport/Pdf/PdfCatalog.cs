/*
 * Builds the document catalog object, which owns one page tree and one outline object and writes
 * indirect references to both.
 */
using System.Globalization;
using System.IO;

namespace Devart.SytaTor.DataExport.Pdf
{
	internal class PdfCatalog : PdfObject
	{
		private PdfPages _pages;
		private PdfOutlines _outlines;

		public PdfCatalog()
		{
			Comment = "Pdf catalog";
			Type = PdfConfigRes.TypeCatalog;

			_pages = new PdfPages();
			_outlines = new PdfOutlines();
		}

		public PdfPages Pages{
			get{ return _pages; }
		}

		public PdfOutlines Outlines{
			get{ return _outlines; }
		}

        /// <summary>
        /// Each child's Index is read only here, so both must be numbered before the catalog is
        /// written. The references use generation 0, matching the header that WriteBegin writes.
        /// </summary>
        public override void Write(StreamWriter writer)
		{
			WriteBegin(writer);

			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} {1} 0 R", PdfConfigRes.TypePages, _pages.Index) );
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} {1} 0 R", PdfConfigRes.TypeOutlines, _outlines.Index) );

			WriteEnd(writer);
		}
	}
}
