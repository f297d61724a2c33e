namespace Devart.Shell
{
	/// <summary>
	/// Creates shell UI context names.
	/// </summary> 
	public class ShellUIContexts
	{
		/// <summary>
		/// Contains web browser context name.
		/// </summary>
		public const string Web = "Web";
		
		/// <summary>
		/// Contains no project context name.
		/// </summary>
		public const string NoProject = "NoProject";

		/// <summary>
		/// Contains project exists context name.
		/// </summary>
		public const string ProjectExists = "ProjectExists";

		/// <summary>
		/// Contains text context name.
		/// </summary>
		public const string Text = "Text";
	}
}
