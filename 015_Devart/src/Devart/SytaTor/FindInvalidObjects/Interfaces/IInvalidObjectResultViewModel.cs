/*
 * Contract for a bindable result list. Results are added one at a time. Checked and selected items
 * can be read back, exported to CSV as an awaitable Task, or cleared. A row index passed to
 * NavigateToExplorer leads to the OnNavigateToExplorer event carrying an InvalidObjectModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.FindInvalidObjects.Interfaces
{
	public interface IInvalidObjectResultViewModel : INotifyPropertyChanged
	{
		IBindingList Items { get; set; }
		long CheckedCount { get; set; }
		List<SqlViewerViewModelItem> SelectedItems { get; set; }

		event EventHandler<EventArgs<InvalidObjectModel>> OnNavigateToExplorer;

		void AddResult(InvalidObjectModel result);
		IEnumerable<InvalidObjectModel> GetSelectedResults();
		void ClearAll();
		void NavigateToExplorer(int itemIndex);
		Task ExportDataToCsv(string fileName);
		void SetupGridView(CheckColumnGridView gridView);
	}
}
