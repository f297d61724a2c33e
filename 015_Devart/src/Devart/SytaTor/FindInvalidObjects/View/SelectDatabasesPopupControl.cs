/*
 * Lets the user pick databases in a checkable grid inside a popup, with a filter box above it and
 * Refresh and Clear All links. SetDataSource binds the grid to the view model's
 * ConnectionDatabases list and sets up the Checked and DatabaseName columns. Refresh asks the view
 * model to reload, and Clear All unchecks the visible rows. Tab handling is split across handlers:
 * Tab in the filter box sets tabPressed, and OnFilterLeave then moves focus to the grid, while Tab
 * on Clear All sends focus back to the filter box.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using Devart.SytaTor;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor.FindInvalidObjects.Beaker.ViewModel;
using SytaTor.FindInvalidObjects.UI.Controls;

namespace Devart.SytaTor.FindInvalidObjects.View
{
    internal partial class SelectDatabasesPopupControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// OnRefreshOpenLink dereferences this, so SetDataSource must run before the Refresh link
        /// is used.
        /// </summary>
        private DatabasesViewModel dataSource;
        /// <summary>
        /// Set by Tab in the filter box and cleared by OnFilterLeave, so focus jumps to the grid
        /// only when the box was left by Tab, not by a click.
        /// </summary>
        private bool tabPressed;

        public SelectDatabasesPopupControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized tooltip and captions replace the
            // designer's literal text.
            ApplyResources();
        }

        public void DisableActions()
        {
            lbRefresh.Enabled = false;
            lbClearAll.Enabled = false;
        }

        public void EnableActions()
        {
            lbRefresh.Enabled = true;
            lbClearAll.Enabled = true;
        }

        public void SetDataSource(DatabasesViewModel source)
        {
            // Batches the rebind and column rebuild so the grid applies them together at EndInit.
            gridView.BeginInit();

            gridControl.DataSource = null;
            dataSource = source;
            gridControl.DataSource = dataSource.ConnectionDatabases;
            gridView.PopulateColumns();

            // PopulateColumns builds columns from the bound rows, so the rows must expose Checked
            // and DatabaseName properties for these lookups.
            var checkedColumn = gridView.Columns["Checked"];
            gridView.AddCheckColumn(checkedColumn);

            checkedColumn.OptionsColumn.AllowSize = false;
            checkedColumn.OptionsColumn.FixedWidth = true;
            checkedColumn.Width = WinUtils.Scale(25);

            var databaseNameColumn = gridView.Columns["DatabaseName"];
            // Limits find filtering to database names, so the check column is never matched.
            gridView.OptionsFind.FindFilterColumns = "DatabaseName";
            databaseNameColumn.OptionsColumn.AllowEdit = false;

            gridView.BestFitColumns();
            gridView.EndInit();
        }

        public void FocusFilter()
        {
            filterControl.Focus();
        }

        private void OnApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            FilterControlUtils.ApplyGridFilter(gridView, e, false);
        }

        private void OnClearAllOpenLink(object sender, OpenLinkEventArgs e)
        {
            DevExpress.XtraGrid.Columns.GridColumn checkColumn = gridView.Columns["Checked"];
            // DataRowCount covers only rows passing the current filter, so rows hidden by a filter
            // keep their check state.
            for (int i = 0; i < gridView.DataRowCount; i++)
            {
                gridView.SetCellCheckState(checkColumn, i, CheckState.Unchecked);
            }
        }

        private void OnRefreshOpenLink(object sender, OpenLinkEventArgs e)
        {
            dataSource.Refresh();
        }

        private void OnFilterPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Escape && string.IsNullOrEmpty(filterControl.FilterText))
            {
                // Escape only closes the popup when the search box is empty, so a first Escape can
                // be spent clearing the filter text. Walks up the parent chain to the nearest
                // FlyoutPanelEx; if none is found the key is ignored.
                var parent = FindParent<FlyoutPanelEx>(this);
                if (parent != null)
                {
                    parent.HideBeakForm(true);
                }                
            }
            else if (e.KeyData == Keys.Tab)
            {
                // Only recorded here because focus has not left the filter box yet.
                tabPressed = true;
            }
        }

        #region Inner Members
        public static T FindParent<T>(Control control) where T : Control
        {
            // Starts at the parent, so the control itself is never returned; yields null once the
            // top of the chain is reached.
            Control parent = control.Parent;
            if (parent == null)
                {   
                    return null;
                }
            T p = parent as T;
            if (p != null)
                {
                    return p;
                }
            return FindParent<T>(parent);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control || e.Alt || e.KeyData == Keys.Tab || e.KeyData == Keys.Left || e.KeyData == Keys.Right)
            {
                e.Handled = true;
            }
        }
        #endregion

        private void OnFilterLeave(object sender, EventArgs e)
        {
            if (tabPressed)
            {
                tabPressed = false;
                gridView.Focus();
            }
        }

        private void OnClearAllKeyDown(object sender, KeyEventArgs e)
        {
            // CanFocus skips the move when the filter box cannot take focus.
            if (e.KeyData == Keys.Tab && filterControl.CanFocus)
            {
                filterControl.Focus();
            }
        }
    }
}
