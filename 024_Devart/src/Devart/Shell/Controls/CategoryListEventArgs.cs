using System;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Provides data for the selection changes events of <see cref="CategoryList"/> control.
	/// </summary>
	public class CategoryListEventArgs : EventArgs
	{
		/// <summary>
		/// The default arguments carry no selection: index -1 and a null item.
		/// </summary>
		public CategoryListEventArgs()
			: this(-1, null)
		{
		}

		/// <summary>
		/// Both values are fixed at construction; the properties are read-only.
		/// </summary>
		public CategoryListEventArgs(int selectedIndex, ItemInfo selectedItem)
		{
			this.selectedIndex = selectedIndex;
			this.selectedItem = selectedItem;
		}

		/// <summary>
		/// Gets the selected index of <see cref="CategoryList"/> control.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
		}

		/// <summary>
		/// Gets the selected item of <see cref="CategoryList"/> control defined with <see cref="Devart.Shell.Controls.ItemInfo"/>.
		/// </summary>
		public ItemInfo SelectedItem
		{
			get { return selectedItem; }
		}

		private int selectedIndex;
		private ItemInfo selectedItem;
	}
}
