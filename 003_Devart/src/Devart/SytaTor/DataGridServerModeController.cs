/*
 * Grid data controller built on the server-mode base but reporting that it is not in server mode.
 * A re-entrancy counter keeps EndCurrentRowEdit from running again while a row edit is ending or a
 * new row is being added. Incremental search goes through a lazily created CurrencyDataController,
 * which is bound to the grid control's BindingContext. That controller is dropped whenever the
 * data source changes. When sequential fetch is on, refreshes do not keep the old rows. For a
 * DataTableGridWrapper source, data-source change notifications are raised only when the wrapper's
 * Icl() value changes.
 */
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.XtraGrid.Views.Base;
using System.Windows.Forms;
using Devart.SytaTor;
namespace Devart.SytaTor
{
	internal class DataGridServerModeController : ServerModeDataController, ISequentialFetchController
	{
		/// <summary>
		/// Greater than zero while an end-edit or an add-new-row call is in progress; nested
		/// EndCurrentRowEdit calls then return true at once.
		/// </summary>
		private int endEditLockCount;
		private CurrencyDataController currencyController;
		private bool isSequentialFetchUsed;

		/// <summary>
		/// The wrapper's last Icl() value; -1 means no wrapper is set.
		/// </summary>
		private int lastWrapperCount = -1;

		public bool IsSequentialFetchUsed
		{
			get
			{
				return isSequentialFetchUsed;
			}
			set
			{
				isSequentialFetchUsed = value;
			}
		}

		public override bool AllowNew
		{
			get
			{
				// New rows are allowed exactly when row removal is allowed.
				return base.AllowRemove;
			}
		}

		public override bool IsServerMode
		{
			get
			{
				return false;
			}
		}

		public CurrencyDataController CurrencyController
		{
			get
			{
				// Created on first use against the current DataSource and DataMember.
				// OnDataSourceChanged clears it, so the next access binds to the new source.
				if (currencyController == null)
				{
					currencyController = new CurrencyDataController();
					BindingContext bindingContext = ((DataGridControl)((BaseView)base.VisualClient).GridControl).BindingContext;
					currencyController.SetDataSource(bindingContext, base.DataSource, base.DataMember);
				}
				return currencyController;
			}
		}

		public override bool EndCurrentRowEdit(bool throwException)
		{
			if (endEditLockCount > 0)
			{
				return true;
			}
			endEditLockCount++;
			try
			{
				return base.EndCurrentRowEdit(throwException);
			}
			finally
			{
				endEditLockCount--;
			}
		}

		protected override BaseDataControllerHelper CreateHelper()
		{
			// The plain base helper is used when there is no list source; otherwise a detached
			// list helper is used.
			if (base.ListSource == null)
			{
				return new BaseDataControllerHelper(this);
			}
			return new DetachedListDataControllerHelper(this);
		}

		public override void AddNewRow()
		{
			// Any open row edit is ended first. If it cannot end, no row is added.
			if (IsCurrentRowEditing)
			{
				if (!base.EndCurrentRowEdit())
				{
					return;
				}
			}
			// The counter makes any EndCurrentRowEdit that base.AddNewRow triggers return true
			// without ending the edit.
			endEditLockCount++;
			try
			{
				base.AddNewRow();
			}
			finally
			{
				endEditLockCount--;
			}
        }

        public override int FindIncremental(string aString, int startRow, int endRow, bool searchInPreview, bool matchFromStart, bool searchUp, CompareIncrementalValue comparer, params OperationCompleted[] completed)
        {
            // The completion callbacks are not passed on; the result comes straight from the
            // currency controller.
            return CurrencyController.FindIncremental(aString, startRow, endRow, searchInPreview, matchFromStart, searchUp, comparer);
        }

        protected override void OnItemAddedCore(int loadingRow, DataControllerChangedItemCollection items, bool lastLoaded)
        {
            // Each loaded row is reported as an ItemAdded change at its loading index.
            items.AddItem(loadingRow, NotifyChangeType.ItemAdded, null);
        }

        public override void SetDataSource(BindingContext context, object val, string on)
        {
            base.SetDataSource(context, val, on);
			DataTableGridWrapper dataTableGridWrapper = val as DataTableGridWrapper;
			if (dataTableGridWrapper == null)
			{
				lastWrapperCount = -1;
				return;
			}
			// Notifications fire only on a changed value. For example, setting a wrapper whose
			// Icl() is 3 after -1 raises both notifications, and setting it again while it is
			// still 3 raises neither.
			if (dataTableGridWrapper.Icl() != lastWrapperCount)
			{
				lastWrapperCount = dataTableGridWrapper.Icl();
				OnDataSourceChanged();
				OnListSourceChanged();
			}
		}

		protected override void OnDataSourceChanged()
		{
			// Forces CurrencyController to rebind to the new source on its next access.
			currencyController = null;
			base.OnDataSourceChanged();
		}

		protected override void DoRefresh(bool useRowsKeeper)
		{
			// Under sequential fetch, the rows keeper is never used when refreshing.
			base.DoRefresh(useRowsKeeper && !isSequentialFetchUsed);
		}

		protected override void OnPreRefresh(bool useRowsKeeper)
		{
			if (isSequentialFetchUsed)
			{
				// Saved rows are discarded before a refresh under sequential fetch, so none are
				// restored.
				base.RowsKeeper.Clear();
			}
			base.OnPreRefresh(useRowsKeeper);
		}
	}
}
