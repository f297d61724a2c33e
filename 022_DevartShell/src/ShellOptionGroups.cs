namespace Devart.Shell
{
	/// <summary>
	/// Creates shell options names.
	/// </summary>
	public class ShellOptionGroups
	{
		/// <summary>
		/// Contains web browser options group.
		/// </summary>
		public const string WebBrowser = "WebBrowser";

		/// <summary>
		/// Contains project options group.
		/// </summary>
		public const string Project = "Project";

		/// <summary>
		/// Contains shell options group.
		/// </summary>
		public const string Shell = "Shell";

		/// <summary>
		/// Contains mail options group.
		/// </summary>
    public const string Smtp = "Smtp";

    /// <summary>
    /// Contains open document group in options dialog.
    /// </summary>
    public const string RestoreDocuments = "RestoreDocuments";

		#region Text Editor|General
		/// <summary>
		/// Contains global options group.
		/// </summary>
    public const string Text = "Text";
    #endregion

		#region Text Editor|Print
		/// <summary>
		/// Contains print options group.
		/// </summary>
		public const string TextPrint = "TextPrint";
		#endregion
	}
}
