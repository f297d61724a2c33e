/*
 * Grid data controllers built on the server-mode controller that still report themselves as not
 * server mode, plus a card-view variant with card selection. The main controller lazily builds a
 * CurrencyDataController over the same source for incremental search and drops it when the source
 * changes. It raises source-change notifications again only when a DataTableGridWrapper reports a
 * new change-query iteration. A depth counter stops nested row-edit commits, and a
 * sequential-fetch flag turns off row keeping across refreshes.
 */
using System;
using System.Runtime;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.Data.Helpers;
using DevExpress.Data.Selection;
using DevExpress.XtraEditors.Filtering;
using System.ComponentModel;

namespace Devart.SytaTor
{
    class CustomServerCardDataController : CustomServerDataController
    {
        protected override SelectionController CreateSelectionController()
        {
            return new CardSelectionController(this);
        }
    }

    class CustomServerDataController : ServerModeDataController, ISequentialFetchController
    {
        /// <summary>
        /// Depth of AddNewRow or EndCurrentRowEdit calls in progress; while above zero,
        /// EndCurrentRowEdit returns true at once.
        /// </summary>
        private int beginUpdateCount;
        private CurrencyDataController dataController;
        private bool sequentialFetch;

        public bool IsSequentialFetchUsed
        {
            get { return sequentialFetch; }
            set { sequentialFetch = value; }
        }

        public override bool AllowNew
        {
            // New rows are allowed exactly when removal is allowed.
            get { return AllowRemove; }
        }
        public override bool IsServerMode
        {
            get { return false; }
        }

        /// <summary>
        /// Last iteration seen from a DataTableGridWrapper; it is reset to -1 whenever a source
        /// that is not a wrapper is set.
        /// </summary>
        int version = -1;

        public CurrencyDataController Controller
        {
            get
            {
                if (dataController == null)
                {
                    dataController = new CurrencyDataController();
                    // Reads the grid control's BindingContext, so a visual client must be attached
                    // before the first read.
                    System.Windows.Forms.BindingContext context = VisualClient.GridControl.BindingContext;
                    dataController.SetDataSource(context, DataSource, DataMember);
                }
                return dataController;
            }
        }

        public override bool EndCurrentRowEdit(bool force)
        {
            // A commit already in progress, or an AddNewRow in progress, returns success instead
            // of committing again.
            if (beginUpdateCount > 0) return true;
            beginUpdateCount++;
            try
            {
                return base.EndCurrentRowEdit(force);
            }
            finally
            {
                beginUpdateCount--;
            }
        }

        protected override BaseDataControllerHelper CreateHelper()
        {
            if (ListSource == null) return new BaseDataControllerHelper(this);
            return new ServerDataHelper(this);
        }

        public override void AddNewRow()
        {
            // An open edit is committed first; if that fails, no row is added.
            if (IsCurrentRowEditing && !EndCurrentRowEdit()) return;
            beginUpdateCount++;
            try
            {
                base.AddNewRow();
            }
            finally
            {
                beginUpdateCount--;
            }
        }

        public override int FindIncremental(string text, int columnHandle, int startRowHandle,
          bool down, bool ignoreStartRow, bool allowLoop, CompareIncrementalValue compareValue,
          params OperationCompleted[] completed)
        {
            // Search runs on the currency controller, and the completion callbacks are not passed
            // on.
            return Controller.FindIncremental(text, columnHandle, startRowHandle, down, ignoreStartRow, allowLoop, compareValue);
        }

        protected override void OnItemAddedCore(int listSourceRow, DataControllerChangedItemCollection changedItems, bool renumberSourceIndexes)
        {
            changedItems.AddItem(listSourceRow, NotifyChangeType.ItemAdded, null);
        }

        public override void SetDataSource(System.Windows.Forms.BindingContext context, object dataSource, string dataMember)
        {
            base.SetDataSource(context, dataSource, dataMember);
            DataTableGridWrapper wrapper = dataSource as DataTableGridWrapper;
            if (wrapper == null)
            {
                version = -1;
                return;
            }

            // Example: the iteration moves from 3 to 4, so 4 is stored and both notifications
            // fire; setting the same wrapper again at 4 adds nothing.
            if (wrapper.GetChangeQueryIteration() != version)
            {
                version = wrapper.GetChangeQueryIteration();
                OnDataSourceChanged();
                OnListSourceChanged();
            }
        }

        protected override void OnDataSourceChanged()
        {
            // The next Controller read then rebinds to the new source.
            dataController = null;
            base.OnDataSourceChanged();
        }

        protected override void DoRefresh(bool useRowsKeeper)
        {
            // With sequential fetch, rows are never kept across a refresh.
            base.DoRefresh(useRowsKeeper && !sequentialFetch);
        }

        protected override void OnPreRefresh(bool useRowsKeeper)
        {
            if (sequentialFetch)
                RowsKeeper.Clear();
            base.OnPreRefresh(useRowsKeeper);
        }
    }

    internal class CustomlistDataControllerHelper : ListDataControllerHelper
    {
        public CustomlistDataControllerHelper(DataControllerBase dataController)
            : base(dataController) { }

        /// <summary>
        /// Only properties typed exactly as IBindingList count as detail lists.
        /// </summary>
        protected override bool IsDetailDescriptor(PropertyDescriptor descriptor)
        {
            return descriptor.PropertyType == typeof(System.ComponentModel.IBindingList);
        }
    }
}
