/*
 * Supplies a check-box editor for the options grid that draws each option's check as enabled or
 * disabled according to the grid's per-row rule. The repository item registers its view info and
 * painter through ClassInfo; the view info asks the owning grid for each data cell, and the
 * painter turns that answer into the check's draw state.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using Devart.Shell.Common;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Blending;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace Devart.Shell.Controls
{
#region Private parts

  sealed class OptionCheckEdit : DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit
  {

    /// <summary>
    /// Must be assigned before a data cell is drawn, because the view info calls
    /// Grid.OptionIsEnabled without a null check.
    /// </summary>
    private OptionsEditGrid grid = null;

    public static readonly EditorClassInfo ClassInfo = new EditorClassInfo("OptionRepositoryItemCheckEdit",
        typeof(CheckEdit), typeof(OptionCheckEdit), typeof(OptionCheckEditViewInfo),
        new OptionEditPainter(), false);

    protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
    {
      get { return ClassInfo; }
    }

    public OptionsEditGrid Grid
    {
      get { return grid; }
      set { grid = value; }
    }

    public OptionCheckEdit()
    {}

  }
  
  sealed class OptionCheckEditViewInfo : DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo
  {

    public OptionCheckEditViewInfo(RepositoryItem item)
      : base(item)
    { }

    public override bool Enabled
    {
      get
      {
        // Only grid data cells use the per-row rule; in any other context, such as a header or a
        // standalone editor, the base Enabled value is used.
        GridCellInfo gridCell = Tag as GridCellInfo;
        if (gridCell == null || !gridCell.IsDataCell)
          return base.Enabled;

        OptionCheckEdit optionEdit = (OptionCheckEdit)Owner;
        return optionEdit.Grid.OptionIsEnabled(gridCell.RowHandle);
      }
    }
  }

  class OptionEditPainter : CheckEditPainter
  {
    protected override void DrawCheck(ControlGraphicsInfoArgs info)
    {
      OptionCheckEditViewInfo viewInfo = (OptionCheckEditViewInfo)info.ViewInfo;
      // The check state is set from the row-level Enabled value before base drawing, so options
      // the grid reports as unavailable draw greyed.
      viewInfo.CheckInfo.State = viewInfo.Enabled ? ObjectState.Normal : ObjectState.Disabled;
      base.DrawCheck(info);
    }

  }
#endregion

}
