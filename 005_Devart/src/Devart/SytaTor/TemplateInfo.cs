namespace Devart.SytaTor
{
	/// <summary>
	/// What a data export or import template names: its format, where it comes from (an embedded resource or a file),
	/// whether the wizard shows the file name and password boxes for it, and its description and title.
	/// </summary>
	public class TemplateInfo
	{
		public TemplateInfo(FileFormats format, bool showFileName, bool showPassword, string description)
			: this(format, showFileName, showPassword, description, null)
		{
		}

		/// <param name="resourceTitle">Title of the destination that takes the place of a file name (ODBC, Google Sheets).</param>
		public TemplateInfo(FileFormats format, bool showFileName, bool showPassword, string description, string resourceTitle)
		{
			Format = format;
			ShowFileName = showFileName;
			ShowPassword = showPassword;
			Description = description;
			ResourceTitle = resourceTitle;
		}

		public FileFormats Format { get; private set; }
		public bool ShowFileName { get; private set; }
		public bool ShowPassword { get; private set; }
		public string Description { get; private set; }
		public string ResourceTitle { get; private set; }

		/// <summary>
		/// The template's resource name (embedded) or file path.
		/// </summary>
		public string ResourceName { get; set; }

		public bool Embedded { get; set; }
	}

	/// <summary>
	/// Reads the <see cref="TemplateInfo"/> of a template of one kind of wizard.
	/// </summary>
	public abstract class InfoHelper
	{
		/// <param name="resourceName">Resource name of an embedded template, or the path of a template file.</param>
		/// <param name="embedded">Whether the template is embedded in the assembly.</param>
		public abstract TemplateInfo GetInfo(string resourceName, bool embedded);
	}
}
