// Stand-in for DevExpress (not served): a page of a tab control as the data import's Excel and Google Sheets options
// (005) add it, one a sheet, by its caption; written from those callers.
namespace DevExpress.XtraTab
{
  public partial class XtraTabPageCollection
  {
    /// <summary>A page added by its caption is a tab page of the suite.</summary>
    public new XtraTabPage Add(string text)
    {
      var page = new XtraTabPage { Text = text };
      Add(page);
      return page;
    }
  }
}
