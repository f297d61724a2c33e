/*
 * Holds the result items currently selected for the SQL preview, together with the container it
 * was built with.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Devart.SytaTor.FindInvalidObjects.ViewModel;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.View
{
	internal class SqlPreviewViewModel : INotifyPropertyChanged
	{
		private IEnumerable<SqlViewerViewModelItem> selectedItems;

		private IIocContainer container;

		public SqlPreviewViewModel(IIocContainer container)
		{
			this.Container = container;
		}

		public IEnumerable<SqlViewerViewModelItem> SelectedItems
		{
			get
			{
				return this.selectedItems;
			}
			// Raises PropertyChanged on every assignment, including null or the same collection,
			// which the presenter relies on to clear the preview.
			set
			{
				this.selectedItems = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedItems"));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public IIocContainer Container
		{
			get
			{
				return this.container;
			}
			private set
			{
				this.container = value;
			}
		}
	}
}
