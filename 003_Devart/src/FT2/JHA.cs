/*
 * Adds custom mouse and keyboard handling for the data grid view, plus a card data controller. The
 * handler gives regular rows a DataGridRowNavigator and the new-item row a
 * DataGridNewRowNavigator. It holds back mouse sorting until the grid control has requested its
 * last rows, and opens the data viewer on Enter in a read-only view. The navigators adjust cell
 * selection on clicks and add Shift/Ctrl+Home/End handling, with a new row appended when moving
 * down from the last row of an editable view.
 */
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.Shell;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace FT2
{
    internal class DataGridViewHandler : Devart.Shell.Controls.CustomGridHandler
    {
        public DataGridViewHandler(Devart.SytaTor.DataGridView view) : base((Devart.Shell.Controls.CustomGridView)view)
        {
        }

        protected override GridRowNavigator CreateRowNavigator()
        {
            return new DataGridRowNavigator(this);
        }

        protected override GridRowNavigator CreateNewRowNavigator()
        {
            return new DataGridNewRowNavigator(this);
        }

        protected override void DoMouseSortColumn(GridColumn column, Keys key)
        {
            ((DataGridControl) base.View.GridControl).RaiseLastRowRequested(new LastRowRequestedEventArgs(() => base.DoMouseSortColumn(column, key), false));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F5 in the default state is dropped before the base handler sees it.
            if (base.View.IsDefaultState && e.KeyCode == Keys.F5) return;
            // Enter in a non-editable view opens the data viewer, and the key still goes on to the
            // base handler.
            if (!base.View.Editable && e.KeyCode == Keys.Return)
            {
                ServiceManager.GetService<IDataViewService>().ShowDataViewer();
            }

            base.OnKeyDown(e);
        }
    }

    internal class DataGridRowNavigator : GridRegularRowNavigator
    {
        public DataGridRowNavigator(DataGridViewHandler handler) : base(handler)
        {
        }

        public override bool OnMouseUp(GridHitInfo hitInfo, DXMouseEventArgs e)
        {
            // A mouse-up on an already selected cell of a check column is marked handled, and the
            // base handler is skipped.
            if (hitInfo.InRowCell && ((Devart.SytaTor.DataGridView) this.View).IsCheckColumn(hitInfo.Column) && base.View.IsCellSelected(hitInfo.RowHandle, hitInfo.Column))
            {
                e.Handled = true;
                return true;
            }

            return base.OnMouseUp(hitInfo, e);
        }

        public override bool OnMouseDown(GridHitInfo hitInfo, DXMouseEventArgs e)
        {
            // A right click on an unselected cell replaces the selection with just that cell
            // before the base handling.
            if (e.Button == MouseButtons.Right && hitInfo.InRowCell && !base.View.IsCellSelected(hitInfo.RowHandle, hitInfo.Column))
            {
                base.View.ClearSelection();
                base.View.SelectCell(hitInfo.RowHandle, hitInfo.Column);
            }

            return base.OnMouseDown(hitInfo, e);
        }

        protected override void DoNavigation(KeyEventArgs e)
        {
            GridColumn gridColumn = null;
            int visibleIndex = base.View.GetVisibleIndex(base.View.FocusedRowHandle);
            // With Shift, Home and End pass the current row index, or the first or last row with
            // Ctrl, and the first or last visible column to the view's bV0, then return without
            // base navigation.
            if (e.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Home:
                        if (e.Control)
                        {
                            visibleIndex = 0;
                        }

                        ((Devart.SytaTor.DataGridView) this.View).bV0(visibleIndex, 0);
                        return;
                    case Keys.End:
                        if (e.Control)
                        {
                            visibleIndex = base.View.RowCount - 1;
                        }

                        ((Devart.SytaTor.DataGridView) this.View).bV0(visibleIndex, base.View.VisibleColumns.Count - 1);
                        return;
                }
            }
            else if (e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                base.View.ClearSelection();
                // Plain Home or End clears the selection and looks up a column by fixed name.
                // After base navigation, that column is scrolled into view if it sits at the edge
                // being moved to.
                gridColumn = base.View.Columns.ColumnByName("{17ECA200-FCD7-4e61-8082-C85F16EDCB60}");
            }
            else if (e.KeyCode == Keys.Down && visibleIndex == base.View.RowCount - 1 && base.View.OptionsBehavior.Editable)
            {
                base.View.CloseEditor();
                base.View.AddNewRow();
            }

            if (e.Control && e.KeyCode == Keys.End)
            {
                // Ctrl+End also calls MoveLastVisible before the base navigation runs.
                base.View.MoveLastVisible();
            }

            base.DoNavigation(e);
            if (gridColumn != null)
            {
                if ((e.KeyCode == Keys.Home && gridColumn.VisibleIndex == 0) ||
                    (e.KeyCode == Keys.End && gridColumn.VisibleIndex == base.View.VisibleColumns.Count - 1))
                    base.View.MakeColumnVisible(gridColumn);
            }

            // After any navigation, the focused cell is selected if it is not already.
            if (!base.View.IsCellSelected(base.View.FocusedRowHandle, base.View.FocusedColumn))
                base.View.SelectCell(base.View.FocusedRowHandle, base.View.FocusedColumn);
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            // Releasing only the Shift key never reaches the base handler.
            if (e.KeyCode != Keys.ShiftKey)
            {
                base.OnKeyUp(e);
            }
        }
    }

    internal class DataGridNewRowNavigator : DataGridRowNavigator
    {
        public DataGridNewRowNavigator(DataGridViewHandler handler) : base(handler)
        {
        }

        protected override void DoNavigation(KeyEventArgs e)
        {
            // On the new-item row, Down closes the editor and stops there unless the row's data
            // was modified.
            if (e.KeyCode == Keys.Down)
            {
                base.View.CloseEditor();
                if (!((Devart.SytaTor.DataGridView) base.View).RowDataModified)
                    return;
            }

            base.DoNavigation(e);
        }
    }

    internal class DataCardViewDataController : CardViewDataController
    {
        protected override void DoRefresh(bool useRowsKeeper)
        {
            // Refreshes with false whatever the caller passes.
            base.DoRefresh(false);
        }

        protected override DevExpress.Data.Helpers.BaseDataControllerHelper CreateHelper()
        {
            // With no list source the base helper is used; otherwise the helper is a gVA bound to
            // this controller.
            if (base.ListSource == null)
                return base.CreateHelper();
            return new gVA(this);
        }
    }
}
