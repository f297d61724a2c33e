/*
 * Configures the command-line settings editor for the schema export command, whose main attribute
 * is backup. It lists five attributes and gives each a display name and a value view model with a
 * converter that reads and writes SchemaExportCommandLineParameters. It decides each attribute's
 * enabled status from the current parameters. A set project file takes precedence over the
 * connection, database and output file.
 */
using System.Collections.Generic;

using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public class SchemaExportCmdEditorBuilder : CmdEditorBuilder
	{
		public override string MainAttributeName
		{
			get
			{
				return "backup";
			}
		}

		public SchemaExportCmdEditorBuilder(IIocContainer container, SchemaExportCommandLineParameters parameters) : base(container, parameters)
		{
		}

		/// <summary>
		/// Each key here must also be handled by GetAttributeName and GetAttributeValueViewModel;
		/// an unhandled key would get a null value view model.
		/// </summary>
		protected override IList<CmdAttributeViewModel> BuildAttributesViewModel()
		{
			return new List<CmdAttributeViewModel>
			{
				base.GetAttributeViewModel("projectfile", null, false, true),
				base.GetAttributeViewModel("connection", null, false, true),
				base.GetAttributeViewModel("database", null, false, true),
				base.GetAttributeViewModel("password", null, false, true),
				base.GetAttributeViewModel("outputfile", null, false, true)
			};
		}

		protected override AttributeDependebcyCheker GetAttributeDependencyCheker(string attributeKey)
		{
			return null;
		}

		/// <summary>
		/// Only outputfile and projectfile report true; connection reports false even though it is
		/// edited through a dialog.
		/// </summary>
		protected override bool GetAttributeInputState(string attributeKey)
		{
			return attributeKey == "outputfile" || attributeKey == "projectfile";
		}

		/// <summary>
		/// Unknown keys fall back to the base class name.
		/// </summary>
		protected override string GetAttributeName(string attributeKey)
		{
			if (attributeKey == "connection")
			{
				return ProviderSR.SchemaExportCmdEditorBuilder_Connection;
			}
			if (attributeKey == "database")
			{
				return ProviderSR.SchemaExportCmdEditorBuilder_Database;
			}
			if (attributeKey == "password")
			{
				return ProviderSR.SchemaExportCmdEditorBuilder_Password;
			}
			if (attributeKey == "outputfile")
			{
				return ProviderSR.SchemaExportCmdEditorBuilder_Output;
			}
			if (!(attributeKey == "projectfile"))
			{
				return base.GetAttributeName(attributeKey);
			}
			return ProviderSR.SchemaExportCmdEditorBuilder_ProjectFile;
		}

		/// <summary>
		/// Connection, output file and project file are edited through dialog view models, and
		/// database and password through plain value view models. Unknown keys return null.
		/// </summary>
		protected override CmdAttributeValueViewModel GetAttributeValueViewModel(string attributeKey)
		{
			if (attributeKey == "connection")
			{
				return new CmdAttributeDialogValueViewModel(base.Model, new ConnectionAttributeDialogValueConverter());
			}
			if (attributeKey == "database")
			{
				return new CmdAttributeValueViewModel(base.Model, new DatabaseAttributeValueConverter());
			}
			if (attributeKey == "password")
			{
				return new CmdAttributeValueViewModel(base.Model, new PasswordAttributeValueConverter());
			}
			if (attributeKey == "outputfile")
			{
				return new CmdAttributeDialogValueViewModel(base.Model, new OutputFileAttributeDialogValueConverter());
			}
			if (!(attributeKey == "projectfile"))
			{
				return null;
			}
			return new CmdAttributeDialogValueViewModel(base.Model, new PojectAttributeDialogValueConverter());
		}

		protected override void InitializeModel(BaseCommandLineParameters parameters)
		{
			// The model wraps the same parameters object, so every converter that casts
			// model.Parameters to SchemaExportCommandLineParameters succeeds.
			base.Model = new SchemaExportCmdEditorBuilderModel(base.Container, (SchemaExportCommandLineParameters)parameters);
		}

		/// <summary>
		/// An attribute is enabled only when it already holds a value, except that a set project
		/// file disables connection, database and output file and enables itself. For example, with
		/// both ProjectFile and OutputFile set, outputfile is false and projectfile is true.
		/// Password ignores the project file.
		/// </summary>
		protected override bool GetAttributeEnabledStatus(string attributeKey)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)base.Model.Parameters;
			bool flag = !string.IsNullOrEmpty(schemaExportCommandLineParameters.ProjectFile);
			if (attributeKey == "connection")
			{
				if (flag)
				{
					return false;
				}
				return schemaExportCommandLineParameters.Connection != null;
			}
			else if (attributeKey == "database")
			{
				if (flag)
				{
					return false;
				}
				return !string.IsNullOrEmpty(schemaExportCommandLineParameters.DatabaseName);
			}
			else if (attributeKey == "password")
			{
				return !string.IsNullOrEmpty(schemaExportCommandLineParameters.Password);
			}
			else if (attributeKey == "outputfile")
			{
				if (flag)
				{
					return false;
				}
				return !string.IsNullOrEmpty(schemaExportCommandLineParameters.OutputFile);
			}
			else
			{
				if (!(attributeKey == "projectfile"))
				{
					return base.GetAttributeEnabledStatus(attributeKey);
				}
				return flag;
			}
		}
	}
}
