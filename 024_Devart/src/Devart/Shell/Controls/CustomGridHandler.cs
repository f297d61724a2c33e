/*
 * Keyboard handler for CustomGridView. It leaves Left and Right to an open editor, lets Enter
 * press the button of button-edit cells, and opens the context menu at a selected row when the
 * Apps key is pressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell.Controls
{
  public class CustomGridHandler : DevExpress.XtraGrid.Views.Grid.Handler.GridHandler
  {
    public CustomGridHandler(CustomGridView gridView)
      : base(gridView) { }

    public override bool ProcessKey(KeyEventArgs e)
    {
      if (View.ActiveEditor != null)
      {
          // With an editor open, Left and Right are reported as unhandled, so the grid does not
          // move to another cell.
          if(e.KeyData == Keys.Left || e.KeyData == Keys.Right)
          {
             return false;
          }
      }
     
       return base.ProcessKey(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return && View.FocusedColumn != null && View.FocusedColumn.RealColumnEdit is RepositoryItemButtonEdit)
      {
        bool triggerClickAfterShowingEditor = false;

        // If no editor was open, one is opened first, and default Enter handling is then skipped.
        if (!View.IsEditing)
        {
          View.ShowEditor();

          triggerClickAfterShowingEditor = true;
        }

        DevExpress.XtraEditors.ButtonEdit be = View.ActiveEditor as DevExpress.XtraEditors.ButtonEdit;
        // Active editors with a non-Standard text style get their button clicked directly.
        if (be != null && be.Properties.TextEditStyle != DevExpress.XtraEditors.Controls.TextEditStyles.Standard)
        {
          be.DoButtonClickAtPoint(System.Drawing.Point.Empty);
        }
        else if(!triggerClickAfterShowingEditor)
        {
          base.OnKeyDown(e);
        }
      }
      else if (e.KeyCode == Keys.Apps)
      {
        // calc click point for popup menu
        Point menuPosition = Point.Empty;
        // The menu point is taken from the first visible row that is selected. For example, row
        // bounds of X=0, Y=40, Height=20 give (10, 50). With no such row, the point stays at (0,
        // 0).
        System.Collections.Generic.HashSet<int> selectedRows = new System.Collections.Generic.HashSet<int>(View.GetSelectedRows());
        if (selectedRows.Count > 0)
        {
          GridRowInfoCollection rowsInfo = View.ViewInfo?.RowsInfo;
          if (rowsInfo != null)
          {
            foreach (var ri in rowsInfo)
            {
              if (ri.VisibleIndex > -1 && selectedRows.Contains(ri.RowHandle))
              {
                menuPosition = new Point(ri.Bounds.X + ri.Bounds.Height / 2, ri.Bounds.Y + ri.Bounds.Height / 2);
                break;
              }
            }
          }
        }

        // calc initial hit info
        GridHitInfo downPointHitInfo = View.CalcHitInfo(menuPosition);

        // Storing the hit info before DoCheckShowMenu makes the menu behave as if the user had
        // clicked at that point.
        DownPointHitInfo = downPointHitInfo;

        this.DoCheckShowMenu();

      }
      else
      {
        base.OnKeyDown(e);
      }
    }

  }
}
