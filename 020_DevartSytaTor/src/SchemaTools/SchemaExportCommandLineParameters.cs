/*
 * Adds a project file path to the connectable command-line parameters used by schema export.
 */
using System.Data.Common;

namespace Devart.SytaTor.SchemaTools
{
	public class SchemaExportCommandLineParameters : ConnectableCommandLineParameters
	{
		private string projectFile;

		public string ProjectFile
		{
			get
			{
				return this.projectFile;
			}
			set
			{
				this.projectFile = value;
			}
		}
	}
}
