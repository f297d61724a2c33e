/*
 * Card view data controller that ignores the caller's rows-keeper choice on refresh and uses a
 * custom list helper whenever a list source is bound.
 */
using System.Runtime.CompilerServices;
using Devart.Shell.Controls;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.SytaTor
{
    internal class CustomCardViewDataController : CardViewDataController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoRefresh(bool useRowsKeeper)
        {
            // The useRowsKeeper argument is discarded, and false is always passed to the base
            // refresh.
            base.DoRefresh(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override BaseDataControllerHelper CreateHelper()
        {
            if (base.ListSource == null)
            {
                return base.CreateHelper();
            }
            return new CustomlistDataControllerHelper(this);
        }
    }
}
