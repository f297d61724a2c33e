/*
 * Abstract base for the results grid of the invalid-object search. Items holds ResultViewModelItem
 * rows, which derived classes add through AddResult, and the checked rows, or all rows, are turned
 * back into InvalidObjectModel instances for selection, navigation and CSV export. ClearAll
 * disposes the rows before emptying the list, and SetupGridView sizes the type and name columns
 * once the grid exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Devart.SytaTor.FindInvalidObjects.Actions;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using DevExpress.Mvvm;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Shell.Controls;
using System.ComponentModel;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.FindInvalidObjects.ViewModel
{
	public abstract class InvalidObjectResultViewModel : ViewModelBase, IInvalidObjectResultViewModel
	{
		public IBindingList Items { get; set; }

		public long CheckedCount
		{
			get { return _checkedCount; }
			set
			{
				// Notifies only when the value actually changes.
				if (_checkedCount != value)
				{
					_checkedCount = value;
					RaisePropertiesChanged(nameof(CheckedCount));
				}
			}
		}

		public List<SqlViewerViewModelItem> SelectedItems
		{
			get { return _selectedItems; }
			set
			{
				if (_selectedItems != value)
				{
					_selectedItems = value;
					RaisePropertiesChanged(nameof(SelectedItems));
				}
			}
		}

		public IEnumerable<InvalidObjectModel> GetSelectedResults()
		{
			// Several rows can wrap the same model, so Distinct keeps each model once among the
			// checked rows.
			return Items.OfType<ResultViewModelItem>()
				.Where(i => i.Checked)
				.Select(i => (InvalidObjectModel) i).Distinct();
		}

		public void ClearAll()
		{
			// Each row is disposed before the list is emptied, and the count is reset to match.
			foreach (object item in Items)
				item.TryDispose();

			Items.Clear();
			CheckedCount = 0;
		}

		public void NavigateToExplorer(int itemIndex)
		{
			// Only -1 is rejected here; any other out-of-range index reaches the Items indexer.
			if (itemIndex == -1)
			{
				throw new IndexOutOfRangeException("Index can't be negative");
			}

			ResultViewModelItem itemInfo = (ResultViewModelItem) Items[itemIndex];
			// Listeners receive the model behind the row, not the row itself.
			OnNavigateToExplorer?.Invoke(this, new Shell.EventArgs<InvalidObjectModel>((InvalidObjectModel) itemInfo));
		}

		public async Task ExportDataToCsv(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException(nameof(fileName), "FileName can't be null or empty");

			if (Items.Count == 0)
				throw new ArgumentException("No items to export");

			// Unlike GetSelectedResults, this exports every row whether or not it is checked; an object's rows are its
			// errors, so each object is handed on once.
			IEnumerable<InvalidObjectModel> invalidObjects =
				Items.OfType<ResultViewModelItem>()
				.Select(i => (InvalidObjectModel) i).Distinct();

			await ExportToCsv.ExportAsync(fileName, invalidObjects);
		}

		public abstract void AddResult(InvalidObjectModel result);

		public event EventHandler<Shell.EventArgs<InvalidObjectModel>> OnNavigateToExplorer;

		public virtual void SetupGridView(CheckColumnGridView gridView)
		{
			var typeColumn = gridView.Columns[InvalidObjectGridColumnNames.Type];
			typeColumn.FilterMode = ColumnFilterMode.DisplayText;
			// The type column is widened by a DPI-scaled 32 past its best fit, and MinWidth is set
			// to the same value so the column cannot be narrowed below it.
			typeColumn.Width = typeColumn.MinWidth = typeColumn.GetBestWidth() + WinUtils.Scale(32);

			var namescolumn = gridView.Columns[InvalidObjectGridColumnNames.Name];
			namescolumn.Width = namescolumn.MinWidth = namescolumn.GetBestWidth();
		}

		#region fields

		private long _checkedCount;
		private List<SqlViewerViewModelItem> _selectedItems;

		#endregion
	}
}
