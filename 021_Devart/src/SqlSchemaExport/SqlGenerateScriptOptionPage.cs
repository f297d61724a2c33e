/*
 * Provides the options page for SQL Server script generation, registered under the wizard's option
 * id. It offers only the option sets whose feature is enabled: "SqlServerGenerateScriptAs" for
 * SchemaTools and "SqlServerGenerateScriptsWizard" for the export wizard. With neither feature,
 * the list it passes to the base is empty.
 */
using Devart.SytaTor.SchemaTools;
using Devart.Shell;
using System.Collections.Generic;

namespace SqlSchemaExport
{
	/// <exclude />
	/// <summary>
	/// Represents a options control for the Schema Export wizard.
	/// </summary>
	[OptionPage(Id = "SqlServerGenerateScriptsWizard", Name = "General", Category="GenerateScript", Resource = typeof(GlossaryRes), Feature = "SchemaTools")]
	[Devart.SytaTor.Common.SqlServer.GenerateScriptOptionPageCategory]
	internal class SqlGenerateScriptOptionPage : ProfileDdlOptionsControl
	{
		/// <summary>
		/// The public constructor computes the supported option sets at creation time and passes
		/// them to the private constructor, so enabling a feature later does not change an existing
		/// page.
		/// </summary>
		public SqlGenerateScriptOptionPage()
			: this(GetSupportedTypes())
		{
		}

		private static string[] GetSupportedTypes()
		{
			List<string> list = new List<string>();
			if (ServiceManager.Features.IsAvailable("SchemaTools"))
			{
				list.Add("SqlServerGenerateScriptAs");
			}
			if (ServiceManager.Features.IsAvailable("SchemaExportWizard"))
			{
				list.Add("SqlServerGenerateScriptsWizard");
			}
			return list.ToArray();
		}

		private SqlGenerateScriptOptionPage(string[] supportedTypes)
			: base(supportedTypes)
		{
		}
	}
}
