/*
 * A grid check-box editor whose per-row enabled state comes from an OptionsEditGrid. Info
 * registers the repository item together with its view info and painter. The view info asks
 * Master.IsEnabled for grid data cells and defers to the base for anything else. The painter reads
 * that answer before each draw, so it can show the check grayed.
 */
namespace Devart.Shell.Controls
{
  using DevExpress.Data;
  using DevExpress.Skins;
  using DevExpress.Utils.Drawing;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Drawing;
  using DevExpress.XtraEditors.Registrator;
  using DevExpress.XtraEditors.Repository;
  using DevExpress.XtraEditors.ViewInfo;
  using DevExpress.XtraGrid.Views.Grid.ViewInfo;

  internal sealed class OptionCheckEditViewInfo : CheckEditViewInfo
  {
    public OptionCheckEditViewInfo(RepositoryItem item)
      : base(item)
    {
    }

    public override bool Enabled
    {
      get
      {
        GridCellInfo cellInfo = this.Tag as GridCellInfo;
        // Only grid data cells are directed to business logic.
        if (cellInfo == null || !cellInfo.IsDataCell)
          return base.Enabled;
        // Owner must be an OptionRepositoryItemCheckEdit whose Master is set, or this line throws
        // for data cells.
        return ((OptionRepositoryItemCheckEdit)this.Owner).Master.IsEnabled(cellInfo.RowHandle);
      }
    }
  }

  /// <summary>
  /// check edit item with use of business logic.
  /// </summary>
  internal sealed class OptionRepositoryItemCheckEdit : RepositoryItemCheckEdit
  {
    /// <summary>
    /// The EditorClassInfo override returns this, so CheckEdit instances created from the item get
    /// OptionCheckEditViewInfo and OptionCheckEditPainter.
    /// </summary>
    public static readonly EditorClassInfo Info = new EditorClassInfo(
      "OptionRepositoryItemCheckEdit", typeof(CheckEdit), typeof(OptionRepositoryItemCheckEdit), typeof(OptionCheckEditViewInfo), new OptionCheckEditPainter(), false);

    public OptionsEditGrid Master { get; set; }

    protected override EditorClassInfo EditorClassInfo => Info;
  }

  internal class OptionCheckEditPainter : CheckEditPainter
  {
    protected override void DrawCheck(ControlGraphicsInfoArgs info)
    {
      OptionCheckEditViewInfo vi = (OptionCheckEditViewInfo)info.ViewInfo;
      // The state is recomputed from Enabled on every draw, so a row's check follows the current
      // business-logic answer.
      vi.CheckInfo.State = vi.Enabled ? ObjectState.Normal : ObjectState.Disabled;
      base.DrawCheck(info);
    }
  }
}
