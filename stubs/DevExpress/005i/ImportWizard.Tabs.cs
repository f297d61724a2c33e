// Stand-in for DevExpress (not served): the pages of a tab control as the data import's Excel and Google Sheets options
// (005) add them, one a sheet, by its caption; written from those callers.
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
  /// <summary>The pages of a tab control; a page added by its caption is a tab page of the suite.</summary>
  public class XtraTabPageCollection : TabControl.TabPageCollection
  {
    public XtraTabPageCollection(XtraTabControl owner) : base(owner) { }

    public new XtraTabPage Add(string text)
    {
      var page = new XtraTabPage { Text = text };
      base.Add(page);
      return page;
    }
  }

  public partial class XtraTabControl
  {
    private XtraTabPageCollection tabPages;

    public new XtraTabPageCollection TabPages => tabPages ?? (tabPages = new XtraTabPageCollection(this));
  }
}
