/*
 * A user control that loads its XAML by a URI built from the assembly name, the version and the
 * type name. A left click on any TextBlock inside it opens or closes the document list of the
 * bound SessionViewModel.
 */
using Devart.Shell.DocumentHistory.View;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Data;
using System.Windows.Input;
using Devart.Shell.DocumentHistory.ViewModel;
using DevExpress.Mvvm.UI.Interactivity;

namespace Devart.Shell.DocumentHistory.View
{
	public partial class DocumentsControl : UserControl
	{
		public DocumentsControl()
		{
			_contentLoaded = true;
			var type = GetType();
			var assemblyName = type.Assembly.GetName();
			Application.LoadComponent(this, new Uri(string.Format("/{0};v{1};component/view/{2}.xaml", assemblyName.Name, assemblyName.Version, type.Name), UriKind.Relative));
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			// The click is handled after the base class has run. Clicks on anything other than a
			// TextBlock, or with another kind of data context, change nothing.
			if (e.OriginalSource is TextBlock)
			{
				SessionViewModel session = DataContext as SessionViewModel;
				if (session != null)
				{
					session.IsDocumentsExpanded = !session.IsDocumentsExpanded;
				}
			}
		}
	}
}
