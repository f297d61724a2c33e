/*
 * Holds the string names of shell command groups, such as web browser, help, project, document and
 * text editor.
 */
namespace Devart.Shell
{
	public class ShellCommandGroups
	{
		public const string WebBrowser = "WebBrowser";
		public const string Help = "Help";
		public const string Project = "Project";
		public const string Standard = "Standard";
		public const string Document = "Document";
		public const string DocumentSession = "DocumentSession";
		public const string TextEditor = "TextEditor";
	}
}
