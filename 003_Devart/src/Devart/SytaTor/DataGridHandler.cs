/*
 * Grid input handler that supplies the data grid's own navigators for regular and new rows. It
 * routes mouse-driven column sorting through the grid control's last-row request. It also changes
 * how F5 and Return are handled before the base key logic runs.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.SytaTor
{
    class DataGridHandler : CustomGridHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataGridHandler(DataGridView gridView)
            : base(gridView)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override GridRowNavigator CreateRowNavigator()
        {
            return new DataGridRowNavigator(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override GridRowNavigator CreateNewRowNavigator()
        {
            return new DataGridNewRowNavigator(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoMouseSortColumn(GridColumn column, Keys key)
        {
            ((DataGridControl)base.View.GridControl).RaiseLastRowRequested(new LastRowRequestedEventArgs(delegate
            {
                // The base sort runs only inside the delegate given to RaiseLastRowRequested, so
                // the event's handling decides whether and when the sort happens.
                base.DoMouseSortColumn(column, key);
            }, false));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // In the default state F5 returns early and skips base.OnKeyDown, so the base handler
            // never sees it.
            if (base.View.IsDefaultState && e.KeyCode == Keys.F5)
            {
                return;
            }
            if (!base.View.Editable && e.KeyCode == Keys.Return)
            {
                // On a non-editable view Return opens the data viewer, and the key still reaches
                // the base handler afterward.
                ServiceManager.GetService<IDataViewService>().ShowDataViewer();
            }
            base.OnKeyDown(e);
        }
    }
}
