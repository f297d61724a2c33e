/*
 * New-row navigator that stops Down-arrow navigation from leaving the new row while that row holds
 * no modified data.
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
    internal class DataGridNewRowNavigator : DataGridRowNavigator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataGridNewRowNavigator(DataGridHandler handler)
            : base(handler)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoNavigation(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                // The editor is closed first so that the pending edit is committed before
                // RowDataModified is read.
                base.View.CloseEditor();
                if (!((DataGridView)(object)base.View).RowDataModified)
                {
                    // An unmodified new row keeps focus. All other keys, and Down on a modified
                    // row, go to regular navigation.
                    return;
                }
            }
            base.DoNavigation(e);
        }
    }
}
