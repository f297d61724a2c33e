/*
 * The sessions list control. It loads its XAML by a versioned URI and watches keyboard focus, so
 * that only the list box that last got focus keeps a selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.UI;
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.View
{
	public partial class SessionsControl : UserControl
	{
		public SessionsControl()
		{
			_contentLoaded = true;
			var type = GetType();
			var assemblyName = type.Assembly.GetName();
			Application.LoadComponent(this, new Uri(string.Format("/{0};v{1};component/view/{2}.xaml", assemblyName.Name, assemblyName.Version, type.Name), UriKind.Relative));

			// The final true means focus events already marked handled are still received.
			AddHandler(Keyboard.GotKeyboardFocusEvent, new RoutedEventHandler(HandleKeyboardFocus), true);
		}

		private void HandleKeyboardFocus(object parent, RoutedEventArgs args)
		{
			var listBoxItem = args.OriginalSource as ListBoxItem;
			if (listBoxItem != null)
			{
				var activeListBox =
					ItemsControl.ItemsControlFromItemContainer(listBoxItem) as ListBox;

				// When focus moves to an item in another list box, the previous list's selection
				// is cleared and the new list is remembered.
				if (activeListBox != null && focusedList != activeListBox)
				{
					if (focusedList != null)
					{
						focusedList.SelectedItems.Clear();
					}

					focusedList = activeListBox;
				}
			}
		}

		/// <summary>
		/// Null until an item first gets focus.
		/// </summary>
		private ListBox focusedList;
	}
}
