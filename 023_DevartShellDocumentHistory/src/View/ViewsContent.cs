namespace Devart.Shell.DocumentHistory.View
{
	// The part of the WPF views that the XAML compiler writes from SessionsControl.xaml and DocumentsControl.xaml
	// (left out of the build): the flag their constructors set before loading the markup themselves.
	public partial class SessionsControl
	{
		private bool _contentLoaded;
	}

	public partial class DocumentsControl
	{
		private bool _contentLoaded;
	}
}
