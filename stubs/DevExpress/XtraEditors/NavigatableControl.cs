// Stand-in for DevExpress WinForms (not served): members the shell's grid control (CustomGridControl) calls that the
// rest of this stand-in lacks, written from those callers: the record navigator contract of the grid.
namespace DevExpress.XtraEditors
{
  /// <summary>A control a record navigator moves in.</summary>
  public interface INavigatableControl
  {
    int RecordCount { get; }
    int Position { get; }
    bool IsActionEnabled(NavigatorButtonType type);
  }
}

namespace DevExpress.XtraGrid
{
  public partial class GridControl
  {
    /// <summary>The view the navigator moves in: the focused view, else the main view.</summary>
    protected Views.Base.ColumnView NavView => (FocusedView ?? MainView) as Views.Base.ColumnView;
  }
}
