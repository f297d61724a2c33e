namespace Devart.Shell
{
	/// <summary>
	/// Creates shell command category names.
	/// </summary>
	public class ShellCommandCategories
	{
		/// <summary>
		/// Contains web browser category name.
		/// </summary>
		public const string Web = "Web";
		
		/// <summary>
		/// Contains project category name.
		/// </summary>
		public const string Project = "Project";
		
		/// <summary>
		/// Contains file category name.
		/// </summary>
		public const string File = "File";
		
		/// <summary>
		/// Contains edit category name.
		/// </summary>
		public const string Edit = "Edit";

		/// <summary>
		/// Contains view category name.
		/// </summary>
		public const string View = "View";

		/// <summary>
		/// Contains tools category name.
		/// </summary>
		public const string Tools = "Tools";

    /// <summary>
    /// Contains window category name.
    /// </summary>
    public const string Window = "Window";
    
    /// <summary>
    /// Contains help category name.
    /// </summary>
    public const string Help = "Help";
	}
}
