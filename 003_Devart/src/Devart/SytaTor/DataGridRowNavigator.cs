/*
 * Regular-row navigator for the data grid that keeps cell selection in step with focus. Its mouse
 * handlers shield selected check cells from mouse-up and select the cell that is right-clicked.
 * Keyboard navigation adds Shift+Home/End range selection and adds a new row on Down at the last
 * row. After each move it selects the focused cell.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.SytaTor
{
    internal class DataGridRowNavigator : GridRegularRowNavigator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataGridRowNavigator(DataGridHandler gridHandler)
            : base(gridHandler)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool OnMouseUp(GridHitInfo hitInfo, DXMouseEventArgs e)
        {
            // A mouse-up on an already selected check-column cell is marked handled and not passed
            // on, so the base navigator does nothing with it.
            if (hitInfo.InRowCell && ((DataGridView)(object)base.View).IsCheckColumn(hitInfo.Column) && base.View.IsCellSelected(hitInfo.RowHandle, hitInfo.Column))
            {
                e.Handled = true;
                return true;
            }
            return base.OnMouseUp(hitInfo, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool OnMouseDown(GridHitInfo hitInfo, DXMouseEventArgs e)
        {
            // A right-click outside the current selection replaces the selection with the clicked
            // cell. A right-click inside the selection leaves it unchanged.
            if (e.Button == MouseButtons.Right && hitInfo.InRowCell && !base.View.IsCellSelected(hitInfo.RowHandle, hitInfo.Column))
            {
                View.ClearSelection();
                base.View.SelectCell(hitInfo.RowHandle, hitInfo.Column);
            }
            return base.OnMouseDown(hitInfo, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoNavigation(KeyEventArgs e)
        {
            DevExpress.XtraGrid.Columns.GridColumn gridColumn = null;
            // num is the focused row's visible index, which Shift+Home/End use unless Control
            // moves it to the first or last row.
            int num = View.GetVisibleIndex(View.FocusedRowHandle);
            if (e.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.End:
                        if (e.Control)
                        {
                            // With 10 rows, Ctrl+Shift+End selects up to visible index 9 in the
                            // last visible column.
                            num = base.View.RowCount - 1;
                        }
                        ((DataGridView)(object)base.View).MoveFocusAndSelect(num, View.VisibleColumns.Count - 1);
                        // Shift+Home/End return here, which skips both base navigation and the
                        // final reselect step.
                        return;
                    case Keys.Home:
                        if (e.Control)
                        {
                            num = 0;
                        }
                        ((DataGridView)(object)base.View).MoveFocusAndSelect(num, 0);
                        return;
                }
            }
            else if (e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                // Plain Home/End clear the selection and fetch the column with this fixed name,
                // which is checked after the base move.
                View.ClearSelection();
                gridColumn = View.Columns.ColumnByName("{17ECA200-FCD7-4e61-8082-C85F16EDCB60}");
            }
            else if (e.KeyCode == Keys.Down && num == base.View.RowCount - 1 && base.View.OptionsBehavior.Editable)
            {
                // Down on the last row of an editable view closes the editor and appends a new row
                // before base navigation handles the key.
                View.CloseEditor();
                View.AddNewRow();
            }
            if (e.Control && e.KeyCode == Keys.End)
            {
                // Ctrl+End first jumps to the last visible row, and the base navigation still
                // receives the key afterward.
                View.MoveLastVisible();
            }
            base.DoNavigation(e);
            // The fixed-name column is scrolled into view only when it is now the first visible
            // column after Home or the last after End.
            if (gridColumn != null && ((e.KeyCode == Keys.Home && gridColumn.VisibleIndex == 0) || (e.KeyCode == Keys.End && gridColumn.VisibleIndex == View.VisibleColumns.Count - 1)))
            {
                base.View.MakeColumnVisible(gridColumn);
            }
            // This re-syncs selection with focus by adding the newly focused cell to the selection
            // if it is not already selected.
            if (!base.View.IsCellSelected(View.FocusedRowHandle, View.FocusedColumn))
            {
                base.View.SelectCell(View.FocusedRowHandle, View.FocusedColumn);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnKeyUp(KeyEventArgs e)
        {
            // A lone Shift key release is kept from the base handler.
            if (e.KeyCode != Keys.ShiftKey)
            {
                base.OnKeyUp(e);
            }
        }
    }
}
