namespace Devart.Shell
{

	/// <summary>
	/// Creates shell shortcut context names.
	/// </summary>
	public class ShellShortcutContexts
	{
		/// <summary>
		/// Contains web browser context name.
		/// </summary>
		public const string WebBrowser = "WebBrowser";

		/// <summary>
		/// Contains project manager context name.
		/// </summary>
		public const string ProjectManager = "ProjectManager";

		/// <summary>
		/// Contains global context name.
		/// </summary>
		public const string Global = "Global";

		/// <summary>
		/// Contains text editor context name.
		/// </summary>
		public const string TextEditor = "TextEditor";
	}
}
