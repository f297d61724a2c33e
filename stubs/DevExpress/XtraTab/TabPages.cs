// Stand-in for DevExpress WinForms (not served): the tab pages of a tab control as the data editor's result tabs
// (DataViewControl) use them: typed pages, a notice of each change, and the images of the tabs.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
  /// <summary>The pages of a tab control; CollectionChanged follows each page added or removed through it.</summary>
  public partial class XtraTabPageCollection : TabControl.TabPageCollection
  {
    public XtraTabPageCollection(XtraTabControl owner) : base(owner) { }

    public event CollectionChangeEventHandler CollectionChanged;

    public new XtraTabPage this[int index] => (XtraTabPage)base[index];

    public void Add(XtraTabPage page)
    {
      base.Add(page);
      CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, page));
    }

    /// <summary>A page added by its caption (the data import's sheet tabs) is a suite tab page.</summary>
    public new XtraTabPage Add(string text)
    {
      var page = new XtraTabPage { Text = text };
      Add(page);
      return page;
    }

    public void AddRange(XtraTabPage[] pages)
    {
      base.AddRange(pages);
      CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
    }

    public new void RemoveAt(int index)
    {
      TabPage page = base[index];
      base.RemoveAt(index);
      CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, page));
    }

    public new void Clear()
    {
      base.Clear();
      CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
    }
  }

  public partial class XtraTabControl
  {
    private XtraTabPageCollection pages;

    public new XtraTabPageCollection TabPages => pages ?? (pages = new XtraTabPageCollection(this));

    /// <summary>The images the pages' ImageIndex picks from.</summary>
    public object Images { get => ImageList; set => ImageList = value as ImageList; }
  }
}
