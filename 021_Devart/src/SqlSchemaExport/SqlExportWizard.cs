/*
 * Implements the SQL Server script generation wizard on top of the shared schema export wizard.
 * The constructor fixes the provider, the exporter and the option group name. The option group's
 * server information is kept in step with the connection. Six pages are registered in order, from
 * connection through options, error handling and progress to finish. Execution builds a template
 * from the current choices, hands it and the connection to the exporter and reports progress in
 * the "General" output pane. Connections are rejected below a minimum server version number.
 */
using Devart.SytaTor;
using Devart.SytaTor.Resources;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.SchemaTools.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.UI;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SqlSchemaExport
{
	/// <exclude />
	/// <summary>
	/// Represents a script generation wizard.
	/// </summary>
	internal class SqlExportWizard : Devart.SytaTor.SchemaTools.SchemaExportWizard
	{
		/// <summary>
		/// Cached on first read so the resource icon is fetched only once.
		/// </summary>
		private Icon _icon;

		/// <summary>
		/// Every time a connection is set, the option group receives that connection's server
		/// information, or null when the connection is cleared, so version-dependent options match
		/// the server.
		/// </summary>
		public override IDataConnectionSupport ConnectionSupport
		{
			set
			{
				base.ConnectionSupport = value;
				((SqlSchemaExportOptionGroup)base.OptionGroup).ServerInformation = ((base.ConnectionSupport == null) ? null : base.ConnectionSupport.ServerInformation);
			}
		}

		protected override Icon Icon
		{
			get
			{
				if (_icon == null)
				{
					_icon = Devart.SytaTor.Resources.Resources.GenerateScriptIcon;
				}
				return _icon;
			}
		}

		/// <summary>
		/// The option group name here must match the Id of SqlGenerateScriptOptionPage so that
		/// stored wizard options are found.
		/// </summary>
		public SqlExportWizard()
		{
			base.Provider = Constants.SqlProviderId;
			base.Caption = SR.GenerateScriptWizard_Caption;
			base.SchemaExport = new SqlSchemaExporter();
			actionText = ProviderSR.DdlWizard_StartText;
			optionGroupName = "SqlServerGenerateScriptsWizard";
			SetProperty("WizardPropertyLoadProjectText", MsSqlSR.SchemaExportConnectionPage_gbTemplate_Text);
			SetProperty("WizardPropertyChooseContentText", MsSqlSR.SchemaExportObjectsPage_lbChoose_Text);
		}

		/// <summary>
		/// Option warnings are reported as unsupported for this wizard; all other properties defer
		/// to the base.
		/// </summary>
		public override bool IsPropertySupported(string propertyName)
		{
			if (propertyName == "WizardPropertyOptionWarnings")
			{
				return false;
			}
			return base.IsPropertySupported(propertyName);
		}

		public override string GetSchemaLabelText()
		{
			return MsSqlSR.SchemaExportConnectionPage_lbDatabase_Text;
		}

		/// <summary>
		/// Mirrors the ConnectionSupport setter so that an option group created after the
		/// connection was set also gets the server information.
		/// </summary>
		protected override void InitializeOptions(IOptionGroup options)
		{
			base.InitializeOptions(options);
			((SqlSchemaExportOptionGroup)options).ServerInformation = ((base.ConnectionSupport == null) ? null : base.ConnectionSupport.ServerInformation);
		}

		/// <summary>
		/// Opens the command-line settings editor prefilled with the provider, connection,
		/// database, output file and template.
		/// </summary>
		public override void SaveAsCommandLine()
		{
			CmdSettingsEditorForm cmdSettingsEditor = new CmdSettingsEditorForm(base.Container, 1306, UISR.GenerateScripts);
			// When no file name ending is set, ".sql" is appended: FullFileName "C:\out\schema"
			// becomes "C:\out\schema.sql"; otherwise FullFileName is used unchanged.
			string text = (string.IsNullOrEmpty(base.FileNameEnd) ? $"{base.FullFileName}{".sql"}" : base.FullFileName);
		                SqlSchemaExportCmdEditorBuilder cmdEditorBuilder = new SqlSchemaExportCmdEditorBuilder(base.Container, new SchemaExportCommandLineParameters
		                {
		                	ProviderId = (base.Provider),
		                	Parent = (cmdSettingsEditor),
		                	Connection = (ConnectionSupport),
		                	DatabaseName = (databaseName),
		                	OutputFile = (text),
		                	ProjectFile = (userTemplateName)
		                });
			cmdSettingsEditor.Initialize(cmdEditorBuilder);
			cmdSettingsEditor.SetHelpKeyword(DbHelpKeywords.GenerateScripts);
			cmdSettingsEditor.ShowDialog();
		}

		protected override void InitSpecificConstants()
		{
			base.InitSpecificConstants();
			schemaExportSucceededText = MsSqlSR.BackupFinishPage_BackupSuccessMsg;
			schemaExportFailedText = MsSqlSR.BackupFinishPage_BackupFailMsg;
			schemaExportExportingSchemaText = MsSqlSR.ShemaExportWizardDdlExportingSchema;
			selectSchemaToExport = MsSqlSR.SelectSchemaToExport;
			saveDialogFilter = SR.GenerateScriptProjectDialogFilter;
			nothingToExport = SR.GenerateScriptErrorNothingToGenerate;
			// For Russian UI culture the minimum width correction grows by 50 pixels; the vertical
			// correction is unchanged.
			if (ServiceManager.Shell.Culture.TwoLetterISOLanguageName.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
			{
				base.MinimalSizeCorrection = new Point(base.MinimalSizeCorrection.X + 50, base.MinimalSizeCorrection.Y);
			}
		}

		/// <summary>
		/// Enables scrolling of the "General" output pane and opens a group titled with the target
		/// file name; EndOutputGroup closes that same group.
		/// </summary>
		protected override void StartOutputGroup()
		{
			ServiceManager.Output.SetScroll("General", true);
			ServiceManager.Output.StartGroup("General", string.Format(SR.GenerateScriptStarted, base.FullFileName), true);
		}

		protected override void EndOutputGroup(IOutputService outputService)
		{
			outputService.EndGroup("General", SR.GenerateScriptFinished, false);
		}

		/// <summary>
		/// Pages are registered after the base pages, in the order the wizard shows them.
		/// </summary>
		protected override void RegisterPages()
		{
			base.RegisterPages();
			RegisterPage(typeof(SchemaExportConnectionPage), "PageSchemaConnection", SR.GenerateScriptConnectionPage_Caption, SR.GenerateScriptConnectionPage_Description, HelpKeywords.SchemaExportConnectionPage);
			RegisterPage(typeof(SqlExportObjectsPage), "PageSchemaMode", SR.GenerateScriptContentPage_Caption, SR.GenerateScriptContentPage_Description, HelpKeywords.SchemaExportObjectsPage);
			RegisterPage(typeof(DdlOptionsPage), "PageDdlOptions", SR.GenerateScriptOptionsPage_Caption, SR.GenerateScriptOptionsPage_Description, HelpKeywords.SchemaExportOptionsPage);
			RegisterPage(base.ErrorOptionsPageType, "PageErrorsOptions", SR.ErrorOptionsPage_Caption, SR.ErrorOptionsPage_Description, HelpKeywords.SchemaExportErrorsPage);
			RegisterPage(typeof(ProgressPage), "PageProgress", SR.GenerateScriptProgressPage_Caption, SR.ProgressPage_Description, HelpKeywords.SchemaExportProgressPage);
			RegisterPage(typeof(SchemaExportFinishPage), "PageFinish", SR.GenerateScriptFinishPage_Caption, DbStringsRes.FinishPage_Description, HelpKeywords.SchemaExportFinishPage);
		}

		/// <summary>
		/// Assembles a fresh template from the wizard state marked for execution and gives it and
		/// the connection to the exporter before anything runs. The output window is brought
		/// forward only for a modal wizard.
		/// </summary>
		protected override void DoExecuteInternal()
		{
			errorMessage = null;
			SchemaExportTemplate schemaExportTemplate = new SchemaExportTemplate();
			FillSchemaExportTemplate(schemaExportTemplate, forExecution: true);
			base.SchemaExport.SchemaExportTemplate = schemaExportTemplate;
			base.SchemaExport.ConnectionSupport = base.ConnectionSupport;
			if (base.IsModal)
			{
				ServiceManager.Output.Window.Activate();
			}
			StartOutputGroup();
			// The target file's read-only flag is cleared so the exporter can overwrite an
			// existing script.
			FileUtils.ClearReadOnlyAttribute(base.FileName);
			Subscribe(true);
			// When error handling is set to ignore all, ignoreAll is set so errors during the
			// export are skipped.
			ignoreAll = ((ErrorHandlingMode)schemaExportTemplate.Options.GetValue("ErrorHandlingMode") == ErrorHandlingMode.Ignore_All);
			ExecuteSchemaExport();
		}

		/// <summary>
		/// Adds a version check to the base check: a server version number below 9000000 shows an
		/// error and fails the check, even when the base check passed.
		/// </summary>
		protected override bool CheckConnection()
		{
			bool flag = base.CheckConnection();
			if (flag && base.ConnectionSupport.ServerInformation.ServerVersionNumber < 9000000)
			{
				ServiceManager.Messages.ShowError(base.Window, MsSqlSR.SchemaExport_ServerNotSupported);
				flag = false;
			}
			return flag;
		}
	}
}
