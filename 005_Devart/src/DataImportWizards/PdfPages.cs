/*
 * Page tree node: keeps PdfPage objects in the order AddPage receives them and writes their count
 * and an array of references to them. Each page's Index must be set before WriteContent, because
 * it is printed as that page's reference.
 */
namespace DataImportWizards
{
    using System.IO;
    using System.Globalization;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the pdf-pages in pdf-structure.
    /// </summary>
    internal class PdfPages : PdfObject
    {
        #region Field

        private List<PdfPage> pages;

        #endregion

        #region Constructor

        public PdfPages()
        {
            this.SetLabel("Pdf pages");
            this.SetTypeName(PdfObjectIds.fv1l);
            this.pages = new List<PdfPage>();
        }

        #endregion

        public int GetPageCount()
        {
            return this.pages.Count;
        }

        public PdfPage GetPage(int index)
        {
            return this.pages[index];
        }

        public override void WriteContent(StreamWriter sw)
        {
            this.WriteHeader(sw);

            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}", PdfObjectIds.Rv1V, this.pages.Count));
            // Write instead of WriteLine keeps all references on one line, each as the page Index
            // followed by 0 R and a space, until the closing bracket.
            sw.Write(string.Format(CultureInfo.InvariantCulture, "{0} [", PdfObjectIds.Lv1H));
            for (int i = 0; i < this.GetPageCount(); i++)
            {
                sw.Write(string.Format(CultureInfo.InvariantCulture, "{1} 0 R ", PdfObjectIds.Lv1H, this.GetPage(i).Index));
            }

            sw.WriteLine("]");
            this.WriteFooter(sw);
        }

        public void AddPage(PdfPage page)
        {
            this.pages.Add(page);
        }
    }
}
