/*
 * Writes a PDF catalog object. The catalog creates and owns a page tree and an outline object, and
 * callers reach them through the getters to fill them. WriteContent emits only two indirect
 * references, built from each child's Index as it stands at write time.
 */
using System;
using System.Globalization;
using System.IO;

#nullable enable
namespace DataImportWizards
{
    internal class PdfCatalog : PdfObject
    {
        private PdfPages pages;
        private PdfOutlines outlines;

        public PdfCatalog()
        {
            this.SetLabel("Pdf catalog");
            this.SetTypeName(PdfObjectIds.CatalogTypeName);
            this.pages = new PdfPages();
            this.outlines = new PdfOutlines();
        }

        public PdfPages GetPages()
        {
            return this.pages;
        }

        public PdfOutlines GetOutlines()
        {
            return this.outlines;
        }

        public override void WriteContent(StreamWriter sw)
        {
            this.WriteHeader(sw);
            // Produces "key N 0 R", an indirect reference with generation 0. Because pages.Index
            // is read here, the page tree's object number has to be set before WriteContent runs.
            sw.WriteLine(string.Format((IFormatProvider)CultureInfo.InvariantCulture, "{0} {1} 0 R", (object)PdfObjectIds.PagesKey, (object)this.pages.Index));
            sw.WriteLine(string.Format((IFormatProvider)CultureInfo.InvariantCulture, "{0} {1} 0 R", (object)PdfObjectIds.OutlinesKey, (object)this.outlines.Index));
            this.WriteFooter(sw);
        }
    }
}
