// Stand-in for DevExpress WinForms (not served): the members of DevExpress.XtraEditors that the execution history view
// calls beyond the rest of the stand-in (the layout control as an editor's style, an editor's best size, the date
// editor's calendar options, the time span editor, the split container's collapsing panel and its panels' designer
// properties), written from the project's callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
  public partial class BaseEdit
  {
    public IStyleController StyleController { get; set; }

    /// <summary>The size that shows the editor's text whole, with room for its buttons.</summary>
    public virtual Size CalcBestSize()
    {
      Size text = TextRenderer.MeasureText(string.IsNullOrEmpty(Text) ? " " : Text, Font);
      return new Size(text.Width + SystemInformation.VerticalScrollBarWidth + 8, Math.Max(Height, text.Height + 6));
    }
  }

  public partial class SimpleButton
  {
    public IStyleController StyleController { get; set; }

    public bool AutoWidthInLayoutControl { get; set; }
  }

  public enum SplitCollapsePanel { None, Panel1, Panel2 }

  public partial class SplitContainerControl
  {
    /// <summary>The panel that a click on the splitter collapses.</summary>
    public SplitCollapsePanel CollapsePanel { get; set; }
  }

  public partial class SplitGroupPanel : ISupportInitialize
  {
    public Point Location { get => panel.Location; set => panel.Location = value; }

    public Size Size { get => panel.Size; set => panel.Size = value; }

    public string Name { get => panel.Name; set => panel.Name = value; }

    public int TabIndex { get => panel.TabIndex; set => panel.TabIndex = value; }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }
}

namespace DevExpress.XtraEditors.Repository
{
  public partial class RepositoryItemDateEdit
  {
    private RepositoryItemTimeEdit calendarTimeProperties;

    /// <summary>The time editor under the calendar, when the calendar edits the time too.</summary>
    public RepositoryItemTimeEdit CalendarTimeProperties => calendarTimeProperties ?? (calendarTimeProperties = new RepositoryItemTimeEdit());

    public DefaultBoolean CalendarTimeEditing { get; set; }

    public DefaultBoolean AllowNullInput { get; set; }

    public bool ShowToday { get; set; } = true;
  }

  /// <summary>An editor of a time span, shown by its mask.</summary>
  public class RepositoryItemTimeSpanEdit : RepositoryItemTimeEdit
  {
  }
}

namespace DevExpress.XtraBars
{
  public partial class PopupMenu
  {
    /// <summary>Shows the menu of the manager's items at the place on the screen.</summary>
    public void ShowPopup(BarManager manager, Point screenPoint)
    {
      Manager = manager;
      ShowPopup(screenPoint);
    }
  }
}

namespace DevExpress.XtraGrid.Views.Base
{
  public abstract partial class BaseView
  {
    /// <summary>What lies at the point of the view: a column view tells its rows and cells.</summary>
    public ViewInfo.BaseHitInfo CalcHitInfo(Point pt)
    {
      return this is ColumnView view ? view.CalcHitInfo(pt) : new ViewInfo.BaseHitInfo { HitPoint = pt };
    }
  }
}
