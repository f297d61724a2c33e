/*
 * Runs a non-modal, asynchronous wizard that exports a database's structure, its data or both to a
 * script file. The wizard keeps its settings in fields: mode, object selection, output folder and
 * name, timestamp, compression and an option group. It checks them page by page in IsPageValid and
 * as a whole in IsWizardValid. FillSchemaExportTemplate packs them into a SchemaExportTemplate,
 * both for saving project files and for execution. DoExecuteInternal hands that template and the
 * connection to the SchemaExport object and subscribes to its Error event; the continuation of
 * ExecuteSchemaExport reports success or failure through CompleteWork and closes the output group.
 * Recent project files and the timestamp default are kept in the current user's registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Threading;
using System.Threading.Tasks;

using Ionic.Zip;
using Microsoft.Win32;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;
using Devart.Shell.UI;
using ErrorsRes = Devart.Shell.ErrorsRes;

using DevExpress.XtraEditors;

using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.UI;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;

using UISR = Devart.SytaTor.UISR;
using Devart.SytaTor.Resources;

namespace Devart.SytaTor.SchemaTools
{
	/// <summary>
	/// Derived wizards supply optionGroupName, the resource texts and the SchemaExport object. The
	/// SchemaExport object must be assigned through its property before execution, because
	/// DoExecuteInternal and the final-text methods use it without a null check.
	/// </summary>
	public abstract class SchemaExportWizard : SchemaWizard
	{
		#region Fields
		/// <summary>
		/// Passed to SchemaExport.ExecuteAsync and cancelled by Abort. The source is created once
		/// per wizard instance and is not recreated here, so once cancelled its token stays
		/// cancelled.
		/// </summary>
		protected CancellationTokenSource cancellationSource = new CancellationTokenSource();
		/// <summary>
		/// Null or empty means no failure has been recorded. It is cleared at the start of
		/// DoExecuteInternal. It is set by SchemaExport_Error and OnAsyncExecutionFailed, and it
		/// decides OpenResultFile, EnabledOpenResult and the final texts.
		/// </summary>
		protected string errorMessage;
		bool autoName = true;
		bool appendTimestamp = true;
		/// <summary>
		/// When true, the connection page trims the file name and checks that it expands cleanly
		/// before moving on.
		/// </summary>
		bool checkFileName = true;
		bool allowAppendTimestamp = true;
		bool exportData;
		bool exportStructure;
		bool exportAll;
		/// <summary>
		/// Created lazily by the Compression getter. AfterWork reads the field directly, so a null
		/// here means the export is not compressed.
		/// </summary>
		CompressionInfo compression;
		/// <summary>
		/// Built lazily by OptionGroup from the shared group named optionGroupName, through Clone.
		/// Templates and execution read this instance.
		/// </summary>
		IOptionGroup optionGroup;
		protected string optionGroupName;
		int maxDays;
		int maxFilesCount;
		protected Hashtable localizedGroups;
		/// <summary>
		/// Most-recently-used project files, at most four. They are loaded from and saved to the
		/// registry under Dialogs\ plus the wizard Name.
		/// </summary>
		MruList customTemplates;
		string workingDirectory;
		/// <summary>
		/// Start folder for the project open and save dialogs. It becomes the folder of the last
		/// loaded or saved project.
		/// </summary>
		string saveWorkingDir;
		protected string userTemplateName;
		Icon icon;
		SchemaExport schemaExport;
		/// <summary>
		/// Maps an object type name such as "Table" to the names chosen for export. It is only
		/// consulted when ExportAll is false.
		/// </summary>
		IDictionary<string, IList<string>> selectedObjects = new Dictionary<string, IList<string>>();
		protected string schemaExportBeginHeader;
		protected string schemaExportEndHeader;
		protected string loadProjectText = ProviderSR.SchemaExportConnectionPage_gbTemplate_Text;
		protected string warningSchemaPrefixes;
		protected string nothingToExport;
		protected string noTablesForData;
		protected string selectObjectsText;
		protected string chooseContentText = ProviderSR.SchemaExportObjectsPage_lbChoose_Text;
		protected string saveDialogFilter;
		protected string connectionHelpKeyword;
		protected string schemaExportAbortedText;
		protected string schemaExportSucceededText;
		protected string schemaExportFailedText;
		protected string schemaExportExportingSchemaText;
		protected string selectSchemaToExport;
		private EventHandler templateSaved;
		/// <summary>
		/// The last text and percentage sent to the base progress handler. OnProgress uses them to
		/// drop repeated updates.
		/// </summary>
		private string lastProgressString = string.Empty;
		private int lastProgressValue;
		#endregion

		#region Constructors
		/// <summary>
		/// Steps run in order: the timestamp default is read from the registry, then the export
		/// flags are defaulted to everything, then the working folder comes from the feature
		/// default path. The MRU list must be loaded before the dialog folder is chosen from its
		/// first entry.
		/// </summary>
		protected SchemaExportWizard()
		{
			Caption = SR.SchemaExportWizardCaption;
			Name = "SchemaExportWizard";
			actionText = ProviderSR.ExportWizard_StartText;
			HeaderImageId = 1306;
			IsModal = false;
			InitializeLocalization();
			LoadCheckTimestampDefaultState();
			ExportAll = true;
			ExportData = true;
			ExportStructure = true;
			WorkingDirectory = this.GetDirFromRegistry();
			InitializeCustomTemplates();

			// The dialog folder is the folder of the newest project. If there is none, it is the
			// documents folder when the globals service is loaded; otherwise it stays null.
			if (customTemplates.ItemList.Count > 0)
				saveWorkingDir = System.IO.Path.GetDirectoryName(customTemplates.ItemList[0]);
			else if (ServiceManager.IsServiceLoaded<IGlobalsService>())
				saveWorkingDir = RegUtils.GetApplicationDocumentsDirectory(true);

			// A Russian UI culture gets a wider minimum-size correction: 270 instead of 255
			// pixels.
			if (string.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.InvariantCultureIgnoreCase) == 0)
				MinimalSizeCorrection = new Point(270, 70);
			else
				MinimalSizeCorrection = new Point(255, 70);
		}
		#endregion

		#region Properties

		protected override bool AllowSaveToCommandLine
		{
			// Saving as a command line needs the "SchemaExportCmd" feature, and the shell IdeType
			// must not be VisualStudio.
			get { return ServiceManager.Features.IsAvailable("SchemaExportCmd") && ServiceManager.Shell.IdeType != IdeType.VisualStudio; }
		}

		/// <summary>
		/// Releases the unmanaged resources used by the Wizard and optionally releases 
		/// the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources;
		/// false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the managed branch does work. It detaches the Error handler before dropping the
			// SchemaExport reference, so the export object no longer calls back into a disposed
			// wizard.
			if (disposing)
			{
				if (SchemaExport != null)
				{
					Subscribe(false);
					schemaExport = null;
				}
			}
			base.Dispose(disposing);
		}

		public event EventHandler TemplateSaved
		{
			add { templateSaved += value; }
			remove { templateSaved -= value; }
		}

		public string Caption
		{
			get { return base.Caption; }
			// Hides the base Caption so that outside code can read it but only this class and its
			// derived wizards can set it.
			internal protected set { base.Caption = value; }
		}

		internal MruList CustomTemplates
		{
			get { return customTemplates; }
		}

		internal string WorkingDirectory
		{
			get { return workingDirectory; }
			set { workingDirectory = value; }
		}

		/// <summary>
		/// Suffix appended by FullFileName. When it is empty, SaveAsCommandLine adds ".sql" itself.
		/// </summary>
		protected internal string FileNameEnd { get; set; }

		internal int MaxDays
		{
			get { return maxDays; }
			set { maxDays = value; }
		}

		internal int MaxFilesCount
		{
			get { return maxFilesCount; }
			set { maxFilesCount = value; }
		}

		public bool AutoName
		{
			get { return autoName; }
			set { autoName = value; }
		}

		public bool AppendTimestamp
		{
			get { return appendTimestamp; }
			set { appendTimestamp = value; }
		}

		public bool CheckFileName
		{
			get { return checkFileName; }
			set { checkFileName = value; }
		}

		public bool ExportData
		{
			get { return exportData; }
			set { exportData = value; }
		}

		public bool ExportStructure
		{
			get { return exportStructure; }
			set { exportStructure = value; }
		}

		public bool ExportAll
		{
			get { return exportAll; }
			set { exportAll = value; }
		}

		public override bool IsNavigationSupported
		{
			get { return true; }
		}

		public override bool Sizable
		{
			get { return true; }
		}

		public override void SaveAsCommandLine()
		{
			// Builds the command-line editor from the current provider, connection, database,
			// output file and loaded project. For example, with folder C:\out, FileName db and no
			// suffix, the output file becomes C:\out\db.sql.
			CmdSettingsEditorForm editorForm = new CmdSettingsEditorForm(this.Container, 1306, UISR.GenerateScripts);
			string outputFile = string.IsNullOrEmpty(FileNameEnd) ? $"{FullFileName}.sql" : FullFileName;
			var commandLineParameters = new SchemaExportCommandLineParameters() { ProviderId = Provider, Parent = editorForm, Connection = ConnectionSupport, DatabaseName = databaseName, OutputFile = outputFile, ProjectFile = userTemplateName };
			
			var builder = this.Container.Resolve<SchemaExportCmdEditorBuilder>(Container, commandLineParameters);
			editorForm.Initialize(builder);

			editorForm.SetHelpKeyword(DbHelpKeywords.GenerateScripts);
			editorForm.ShowDialog();
		}
		#endregion

		protected override bool AllowSaveTemplate
		{
			get { return ServiceManager.Features.IsAvailable("SchemaExportTemplates"); }
		}

		protected override string SaveTemplateCaption
		{
			get { return ProviderSR.WizardForm_SaveProject; }
		}

		protected string FullFileName
		{
			// Environment variables are not expanded here. IsPageValid and IsWizardValid expand
			// them before checking the path.
			get { return System.IO.Path.Combine(WorkingDirectory, FileName) + FileNameEnd; }
		}

		protected override bool IsAsynchronous
		{
			get { return true; }
		}

		protected override Icon Icon
		{
			get
			{
				if (icon == null)
					icon = Devart.SytaTor.Resources.Resources.BackupDataIcon;
				return icon;
			}
		}

		public ICollection<string> SelectedTables
		{
			get
			{
				// Built from the base SelectedObjects collection, not from the selectedObjects
				// dictionary. Only objects whose ObjectType is "Table" are kept, and their names
				// are returned as a string array.
				ArrayList tables = new ArrayList();
				foreach (IDbObject o in SelectedObjects)
				{
					if (o.ObjectType == "Table")
						tables.Add(o.Name);
				}
				return (string[])tables.ToArray(typeof(string));
			}
		}

		public CompressionInfo Compression
		{
			get
			{
				if (compression == null)
					compression = new CompressionInfo();
				return compression;
			}
			set { compression = value; }
		}

		protected override bool OpenResultFile
		{
			get
			{
				// A recorded error message suppresses opening the result, even when the base
				// setting asks for it.
				return base.OpenResultFile && string.IsNullOrEmpty(errorMessage);
			}
		}

		protected IOptionGroup OptionGroup
		{
			get
			{
				// optionGroupName must be set by the derived wizard before the first access.
				// InitializeOptions runs once, on the newly cloned group only.
				if (optionGroup == null)
				{
					optionGroup = (IOptionGroup)ServiceManager.Options.GetOptionGroup(optionGroupName).Clone();
					InitializeOptions(optionGroup);
				}
				return optionGroup;
			}
		}

		protected Type ErrorOptionsPageType { get { return typeof(ErrorOptionsPage); } }

		protected SchemaExport SchemaExport
		{
			get { return schemaExport; }
			set { schemaExport = value; }
		}
		#region General methods
		public override void Abort()
		{
			// Before execution starts, Abort cancels without asking. During execution it cancels
			// the token and calls the base Abort only if the user confirms.
			if (!
				ExecutionStarted ||
				ServiceManager.Messages.AskQuestion(Window, string.Format(SR.AbortQuestion, SR.BackupProgress))
				)
			{
				cancellationSource.Cancel();
				base.Abort();
			}

			// The option group name is cleared whatever the answer. An option group that was
			// already built stays cached in optionGroup.
			if (!string.IsNullOrEmpty(optionGroupName))
			{
				optionGroupName = null;
			}
		}

		public string GetDirFromRegistry()
		{
			return SytaTorUtils.GetFeatureDefaultPath("SchemaExportFolder");
		}

		public override bool IsPropertySupported(string propertyName)
		{
			if (propertyName == "EnabledOpenResult"
				|| propertyName == "OpenResultDescription"
				|| propertyName == "VisibleOpenResult"
				|| propertyName == "StructureHierarchy"
				|| propertyName == "WizardPropertyAllowAppendTimestamp"
				|| propertyName == "DefaultDirectory"
				|| propertyName == "OptionGroup"
				|| propertyName == "WizardPropertyOptionWarnings"
				|| propertyName == "ShowLogFileVisible")
				return true;
			return base.IsPropertySupported(propertyName);
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == "StructureHierarchy")
			{
				// The structure tree is built with the export's own skip predicates, so it leaves
				// out the collections and children the export would skip.
				Func<string, IDbObjectCollection, bool> skipCollectionItem = SchemaExport.SkipCollectionItem;
				Func<string, IDbObject, bool> skipChildrenItem = SchemaExport.SkipChildrenItem;
				return Container.Resolve<IDataConnectionHierarchy>("StructureHierarchy", ConnectionSupport, DatabaseName, skipCollectionItem, skipChildrenItem);
			}
			if (propertyName == "EnabledOpenResult")
			{
				return string.IsNullOrEmpty(errorMessage);
			}
			else if (propertyName == "OpenResultDescription")
			{
				// When the compression feature is on and Compress is set, the result is an
				// archive, so the finish page offers to open the folder instead of the script.
				if (ServiceManager.Features.IsAvailable("SchemaExportCompression") &&
					Compression.Compress)
					return SR.BackupFinishPage_OpenFolder;
				else
					return SR.BackupFinishPage_OpenScript;
			}
			else if (propertyName == "VisibleOpenResult")
			{
				return true;
			}
			else if (propertyName == "WizardPropertyAllowAppendTimestamp")
			{
				return allowAppendTimestamp;
			}
			else if (propertyName == "OptionGroupName")
			{
				// Reads OptionGroup first so that the lazily cloned group exists before its name
				// is handed out.
				optionGroup = OptionGroup;
				return optionGroupName;
			}
			else if (propertyName == "OptionGroup")
			{
				return OptionGroup;
			}
			else if (propertyName == "OpenResultText")
			{
				if (ServiceManager.Features.IsAvailable("SchemaExportCompression") &&
					Compression.Compress)
					return SR.OpenFolderAfterExport;
				return base.GetProperty(propertyName);
			}
			else if (propertyName == "DefaultDirectory")
			{
				return GetDirFromRegistry();
			}
			else if (propertyName == "SelectedObjects")
			{
				// Returns the live dictionary, not a copy. OnDatabaseChanged clears the selection
				// through this reference.
				return selectedObjects;
			}
			else if (propertyName == "WizardPropertyOptionWarnings")
			{
				// A single entry: turning on UseSchemaNamePrefix shows the warningSchemaPrefixes
				// text.
				Dictionary<string, KeyValuePair<bool, string>> result = new Dictionary<string, KeyValuePair<bool, string>>(1)
	{ { "UseSchemaNamePrefix", new KeyValuePair<bool, string>(true, warningSchemaPrefixes) } };
				return result;
			}
			else if (propertyName == "WizardPropertyLoadProjectText")
			{
				return loadProjectText;
			}
			else if (propertyName == "WizardPropertyChooseContentText")
			{
				return chooseContentText;
			}
			else if (propertyName == "ShowLogFileVisible")
			{
				return true;
			}
			return base.GetProperty(propertyName);
		}

		public override void SetProperty(string propertyName, object value)
		{
			switch (propertyName)
			{
				case "DataOnly":
					// Only true is accepted; it switches to data without structure. False throws
					// NotSupportedException.
					if ((bool)value == true)
					{
						ExportData = true;
						ExportStructure = false;
					}
					else
					{
						throw new NotSupportedException();
					}
					break;
				case "TableData":
					// Adds to the base SelectedObjects collection; the selectedObjects dictionary
					// is not changed.
					SelectedObjects.Add((IDbTable)value);
					break;
				case "WizardPropertyAllowAppendTimestamp":
					allowAppendTimestamp = (bool)value;
					break;
				case "InitialObject":
					// A concrete object preselects itself and turns off ExportAll. For example, a
					// table Orders owned by Sales gives selectedObjects["Table"] = ["Orders"], and
					// DatabaseName becomes Sales if it was empty. Databases, schemas and values
					// that are not IDbObject go to the base.
					if (value is IDbObject initialObject &&
						initialObject.ObjectType != "Database" &&
						initialObject.ObjectType != "Schema")
					{
						ExportAll = false;
						if (!selectedObjects.ContainsKey(initialObject.ObjectType) || selectedObjects[initialObject.ObjectType] == null)
							selectedObjects[initialObject.ObjectType] = new List<string>();
						selectedObjects[initialObject.ObjectType].Add(initialObject.Name);

						if (string.IsNullOrEmpty(DatabaseName))
							databaseName = initialObject.Owner;

						break;
					}
					base.SetProperty(propertyName, value);
					break;
				case "SelectedObjects":
					// Replaces the dictionary reference, so later edits in the wizard act on the
					// caller's dictionary.
					selectedObjects = (IDictionary<string, IList<string>>)value;
					break;
				case "WizardPropertyLoadProjectText":
					loadProjectText = (string)value;
					break;
				case "WizardPropertyChooseContentText":
					chooseContentText = (string)value;
					break;
				default:
					base.SetProperty(propertyName, value);
					break;
			}
		}

		public virtual string GetSchemaLabelText()
		{
			return ProviderSR.SchemaExportConnectionPage_lbSchema_Text;
		}
		#endregion
		#region Settings
		internal void SaveCustomTemplates()
		{
			// CreateSubKey opens the key or creates it under HKEY_CURRENT_USER, then the MRU list
			// is written as "CustomTemplates".
			string rootKeyName = ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + Name;
			RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(rootKeyName);
			if (rootKey != null)
			{
				customTemplates.SaveToRegistry(rootKey, "CustomTemplates");
				rootKey.Close();
			}
		}

		/// <summary>
		/// Hook run once, when OptionGroup first clones the group; the base does nothing.
		/// </summary>
		protected virtual void InitializeOptions(IOptionGroup optionGroup)
		{
		}
		#endregion

		#region Events
		protected override void OnDatabaseChanged()
		{
			base.OnDatabaseChanged();
			// The mode page and the object selection depend on the database. A new database
			// reloads that page, empties the selection and goes back to exporting everything.
			ForcePagesReload(new[] { "PageSchemaMode" });

			IDictionary<string, IList<string>> objects =
				(IDictionary<string, IList<string>>)GetProperty("SelectedObjects");
			objects.Clear();
			ExportAll = true;
		}
		#endregion

		#region Constants

		protected virtual void InitSpecificConstants() {
			// Called from RegisterPages, so the texts are set before any page or message uses
			// them. A later assignment to the same field replaces an earlier one.
			schemaExportAbortedText = SR.UserAbort;
			schemaExportSucceededText = SR.BackupFinishPage_BackupSuccessMsg;
			schemaExportFailedText = SR.BackupFinishPage_BackupFailMsg;
			schemaExportExportingSchemaText = SR.ShemaExportWizardDdlExportingSchema;
			selectSchemaToExport = ProviderSR.SelectSchemaToExport;
			selectObjectsText = DbStringsRes.NoObjectsToExport;
			noTablesForData = ProviderSR.SchemaExportErrorNoTablesForData;
			schemaExportBeginHeader = ProviderSR.GenerateScriptStartedOutputMessage;
			schemaExportEndHeader = ProviderSR.GenerateScriptFinishedOutputMessage;
			warningSchemaPrefixes = ProviderSR.WarningSchemaPrefixes;
			saveDialogFilter = ProviderSR.GenerateScriptProjectDialogFilter;
			schemaExportExportingSchemaText = ProviderSR.GenerateScriptWizardDdlExportingDatabase;
			selectSchemaToExport = ProviderSR.GenerateScriptSelectDatabase;
		}
		#endregion

		#region Wizard overrides
		protected override void ChangeSequenceInternal()
		{
			// Leaving the connection page reloads the pages that depend on the connection and
			// database.
			if (CurrentPageId == "PageSchemaConnection")
				ForcePagesReload(new[] { "PageSchemaMode", "PageDdlOptions", "PageErrorsOptions" });
		}

		protected override void RegisterPages()
		{
			InitSpecificConstants();
		}

		protected override bool CanExecuteNow()
		{
			return true;
		}

		protected override bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			if (forward)
			{
				// With immediate execution, moving forward jumps straight to the progress page.
				if (ImmediateExecution)
				{
					return (candidateId == "PageProgress");
				}
				else
				{
					switch (candidateId)
					{
						// The object page is needed only for a partial export that includes
						// structure. The data page is needed only for a partial export that
						// includes data.
						case "PageObjectSelect":
							return !ExportAll && ExportStructure;
						case "PageSchemaData":
							return (!ExportAll && ExportData);
						default:
							return true;
					}
				}
			}
			return base.CanShowPage(forward, currentPageId, candidateId);
		}

		protected override UISequenceSteps GetUISequenceStep(string pageId)
		{
			if (pageId == "PageDdlOptions")
			{
				// The DDL options page gets the default enum value rather than a numbered step.
				// The error options page and the progress page map to steps 3 and 4.
				return default(UISequenceSteps);
			}
			else if (pageId == "PageErrorsOptions")
			{
				return UISequenceSteps.Step3;
			}
			else if (pageId == "PageProgress")
			{
				return UISequenceSteps.Step4;
			}
			else
			{
				return base.GetUISequenceStep(pageId);
			}
		}

		protected override bool IsPageValid(string pageId)
		{
			if (!base.IsPageValid(pageId))
				return false;

			if (pageId == "PageSchemaConnection")
			{
				// Environment expansion throws ArgumentException on malformed input; that case
				// becomes a message, and the page stays. The expanded name only serves as the
				// check, and the working folder is stored under "SchemaExportFolder".
				if (CheckFileName)
				{
					fileName = fileName.Trim();

					try
					{
						string expandedFileName = Environment.ExpandEnvironmentVariables(FullFileName);
						RegUtils.SetDirectoryToRegistry(WorkingDirectory, "SchemaExportFolder");
					}
					catch (ArgumentException ex)
					{
						ServiceManager.HandleException(this, new MessageException(ex.Message, ex));
						return false;
					}
				}

				if (!CheckConnection())
				{
					return false;
				}

				// The database must be named and must still exist on the connection.
				if (string.IsNullOrEmpty(DatabaseName) || ConnectionSupport.FindDatabase(DatabaseName, null) == null)
				{
					ServiceManager.Messages.ShowWarning(Window, selectSchemaToExport);
					return false;
				}

				if (!CheckCompressionProperties()) return false;
			}

			else if (pageId == "PageSchemaMode")
			{
				// At least one of structure or data must be chosen.
				if (!ExportStructure && !ExportData)
				{
					ServiceManager.Messages.ShowWarning(Window, nothingToExport);
					return false;
				}
			}

			else if (pageId == "PageErrorsOptions")
			{
				// The error page's result is the result of the log option check on the wizard's
				// option group.
				return CheckLogOptions(OptionGroup, SR.ErrorOptionsPage_Caption);
			}
			return true;
		}

		protected override bool IsWizardValid()
		{
			if (base.IsWizardValid())
			{
				// A partial export needs at least one selected object. A data-only partial export
				// also needs a "Table" entry, because only tables carry data.
				if (!ExportAll)
				{
					if (selectedObjects.Count == 0)
					{
						ServiceManager.Messages.ShowWarning(Window, selectObjectsText);
						return false;
					}
					if (ExportData && !ExportStructure && !selectedObjects.ContainsKey("Table"))
					{
						ServiceManager.Messages.ShowWarning(Window, noTablesForData);
						return false;
					}
				}

				try
				{
					// A missing output folder is created only after the user agrees; declining
					// keeps the wizard open.
					if (!string.IsNullOrEmpty(WorkingDirectory) &&
						!System.IO.Directory.Exists(WorkingDirectory))
					{
						if (ServiceManager.Messages.AskQuestion(Window,
							SR.CreateNonExistDirectoryQuestion, new object[] { WorkingDirectory }))
							System.IO.Directory.CreateDirectory(WorkingDirectory);
						else
							return false;
					}

                    // Only MessageException is caught here and shown as a warning; other
                    // exceptions from creating the folder or checking access are not caught.
                    SytaTorUtils.CheckFileWriteAccess(Environment.ExpandEnvironmentVariables(FullFileName));
                }
				catch (MessageException ex)
				{
					ServiceManager.Messages.ShowWarning(Window, ex.Message);
					return false;
				}
				return true;
			}
			return false;
		}

		internal bool LoadTemplate(object sender, string templateFileName)
		{
			// No name given means the user picks a file; cancelling the dialog returns false with
			// nothing changed.
			if (string.IsNullOrEmpty(templateFileName))
			{
				OpenFileDialog ofd = GetFileOpenDlg();
				if (ofd.ShowDialog(Window) == DialogResult.OK)
					templateFileName = ofd.FileName;
				else
					return false;
			}

			suppressInitialObjectModification = true;
			SchemaExportTemplate template = GetSchemaExportTemplate(templateFileName);

			// An empty provider id in the project is accepted for any provider; any other id must
			// match this wizard's Provider.
			if (template.Provider != Guid.Empty && template.Provider != this.Provider)
			{
				ServiceManager.Messages.ShowError(null, SR.SelectedFileInvalidFormat);
				return false;
			}

			ConnectionSupport = GetConnectionSupport(templateFileName, template);

			DatabaseName = template.Database;
			// Once true, CheckFileName stays true. It also turns true when the project's folder or
			// base name differs from the current ones, so the new name is checked on the
			// connection page.
			CheckFileName = CheckFileName ||
                WorkingDirectory != template.OutputDirectory || fileName != template.BaseFileName;

			WorkingDirectory = template.OutputDirectory;
			fileName = template.BaseFileName;
			AppendTimestamp = template.AppendTimestamp;
			MaxDays = template.MaxDays;
			MaxFilesCount = template.MaxFilesCount;
			Compression = template.CompressionInfo;

			// Every form of the earlier selection is dropped: the base collection, the initial
			// object and the dictionary. A partial project then brings its own dictionary.
			SelectedObjects.Clear();
			InitialObject = null;
			selectedObjects.Clear();
			ExportAll = template.ExportAll;

			if (!ExportAll)
				selectedObjects = template.DatabaseObjects;

			// Mode maps to flags: Data gives data only, Schema gives structure only, All gives
			// both.
			ExportData = template.Mode == SchemaExportMode.Data || template.Mode == SchemaExportMode.All;
			ExportStructure = template.Mode == SchemaExportMode.Schema || template.Mode == SchemaExportMode.All;

			// The project's options are copied into the wizard's option group.
			template.Options.CopyTo(OptionGroup);

			saveWorkingDir = System.IO.Path.GetDirectoryName(templateFileName);
			customTemplates.AddItem(templateFileName);
			SaveCustomTemplates();
			userTemplateName = templateFileName;
			// The project is recorded in the MRU list and saved, then ChangeSequence lets the
			// pages follow the new settings.
			ChangeSequence();
			return true;
		}

		protected virtual IDataConnectionSupport GetConnectionSupport(string templateFileName, SchemaExportTemplate backupTemplate)
		{
			try
			{
				// Force and NoDefaults build the connection from the project's string and name
				// alone. An ArgumentException is rethrown as an invalid-format MessageException.
				IDataConnection connection = SytaTorUtils.CreateConnection(Provider, Guid.Empty,
					templateFileName, null, backupTemplate.ConnectionString, backupTemplate.ConnectionName,
					ConnectionCreationOptions.Force | ConnectionCreationOptions.NoDefaults, false);
				return connection.ConnectionSupport;
			}
			catch (ArgumentException ex)
			{
				throw new MessageException(SR.SelectedFileInvalidFormat, ex);
			}
		}

		protected override void SaveTemplate()
		{
			// Saving requires the connection and mode pages to be valid; their checks may show
			// warnings and stop the save.
			if (!(IsPageValid("PageSchemaConnection") && IsPageValid("PageSchemaMode")))
				return;

			SaveFileDialog sfd = GetFileSaveDlg();

			// The suggested name is the last loaded or saved project, or else the database name.
			if (!string.IsNullOrEmpty(userTemplateName))
				sfd.FileName = userTemplateName;
			else
				sfd.FileName = DatabaseName;

			if (sfd.ShowDialog(Window) == DialogResult.OK)
			{
				string templateFileName = sfd.FileName;

				try {
					// ValidatePath may rewrite templateFileName through ref. Ok, OkButEmpty and
					// FolderDoesNotExist are accepted; any other result, or an ArgumentException,
					// stops with a warning.
					ValidatePathResult result = FileUtils.ValidatePath(ref templateFileName, sfd.InitialDirectory, ValidatePathOptions.Default, null);
					if (result != ValidatePathResult.Ok && result != ValidatePathResult.OkButEmpty && result != ValidatePathResult.FolderDoesNotExist)
					{
						ServiceManager.Messages.ShowWarning(Window, ErrorsRes.InvalidFileName);
						return;
					}
				} catch (ArgumentException ex) {
					ServiceManager.Messages.ShowWarning(Window, ex.Message);
					return;
				}

				// The project is written to the validated path. The MRU entry and the dialog
				// folder take the name as the dialog returned it.
				SchemaExportTemplate template = GetSchemaExportTemplate();
				WriteSchemaExportTemplate(template, templateFileName);
				customTemplates.AddItem(sfd.FileName);
				SaveCustomTemplates();
				OnTemplateSaved();
				saveWorkingDir = System.IO.Path.GetDirectoryName(sfd.FileName);
				userTemplateName = templateFileName;
			}
		}

		private void WriteSchemaExportTemplate(SchemaExportTemplate template, string templateFileName) {
			XmlTextWriter xmlTextWriter = null;
			try
			{
				// Writes indented UTF-8 XML. The finally block closes the writer even when
				// SaveToXml throws.
				xmlTextWriter = new XmlTextWriter(templateFileName, Encoding.UTF8);
				xmlTextWriter.Formatting = Formatting.Indented;
				template.SaveToXml(xmlTextWriter);
			}
			finally
			{
				if (xmlTextWriter != null)
					xmlTextWriter.Close();
			}
		}

		private void OnTemplateSaved()
		{
			// Raised after the project file is written and the MRU list is saved.
			if (templateSaved != null)
				templateSaved(this, new EventArgs());
		}

		private SchemaExportTemplate GetSchemaExportTemplate()
		{
			SchemaExportTemplate template = new SchemaExportTemplate();
			FillSchemaExportTemplate(template, false);
			return template;
		}

		private SaveFileDialog GetFileSaveDlg()
		{
			SaveFileDialog saveFileDlg = new SaveFileDialog();

			saveFileDlg.InitialDirectory = saveWorkingDir;
			saveFileDlg.AddExtension = true;
			saveFileDlg.CheckFileExists = false;
			saveFileDlg.CheckPathExists = false;
			saveFileDlg.OverwritePrompt = true;
			saveFileDlg.RestoreDirectory = true;
			saveFileDlg.Filter = saveDialogFilter;

			return saveFileDlg;
		}

		private SchemaExportTemplate GetSchemaExportTemplate(string fileName)
		{
			SchemaExportTemplate template = new SchemaExportTemplate();
			// Gives the template a Clone of the current option group before LoadFromFile reads the
			// file into it.
			template.Options = (IOptionGroup)OptionGroup.Clone();
			template.LoadFromFile(fileName);
			return template;
		}

		protected virtual void FillSchemaExportTemplate(SchemaExportTemplate schemaExportTemplate, bool forExecution)
		{
			// forExecution is not read in this base version; derived wizards receive it. The
			// connection string stored is the connection's display form.
			schemaExportTemplate.Mode = SchemaExport.CalculateMode(ExportStructure, ExportData);
			schemaExportTemplate.ConnectionName = ConnectionName;
			schemaExportTemplate.ConnectionString = ConnectionSupport.DataConnection.DisplayConnectionString;
			schemaExportTemplate.Database = DatabaseName;
			schemaExportTemplate.AppendTimestamp = AppendTimestamp;
			// The template shares the wizard's option group object rather than a copy.
			schemaExportTemplate.Options = OptionGroup;

			if (!ExportAll)
				schemaExportTemplate.DatabaseObjects = selectedObjects;

			schemaExportTemplate.OutputDirectory = WorkingDirectory;
			schemaExportTemplate.BaseFileName = fileName;
			// Retention limits are written only when a timestamp is appended.
			if (AppendTimestamp)
			{
				schemaExportTemplate.MaxFilesCount = MaxFilesCount;
				schemaExportTemplate.MaxDays = MaxDays;
			}

			// Compression settings are included only when the compression feature is available.
			if (ServiceManager.Features.IsAvailable("SchemaExportCompression"))
				schemaExportTemplate.CompressionInfo = Compression;
		}

		protected override void DoExecuteInternal()
		{
			// Clearing the message first keeps a failure from an earlier run out of this run's
			// results.
			errorMessage = null;
			SchemaExportTemplate schemaExportTemplate = new SchemaExportTemplate();
			FillSchemaExportTemplate(schemaExportTemplate, true);

			this.SchemaExport.SchemaExportTemplate = schemaExportTemplate;
			this.SchemaExport.ConnectionSupport = ConnectionSupport;
			// Called by the export for file operations. It runs ValidateFile on the UI thread
			// through SyncInvoke; a rejected name throws OperationCanceledException with the
			// invalid-file-name text, which ends the run.
			this.SchemaExport.FileOperationCallback = (message) => ServiceManager.SyncInvoke.Invoke(new Action(() => {
				if (!ValidateFile(ref message, false))
				{
					throw new OperationCanceledException(ErrorsRes.InvalidFileName);
				}
			}), null);

			if (IsModal)
			{
				ServiceManager.Output.Window.Activate();
			}

			// The output group is opened before execution, so error lines and progress lines land
			// inside it.
			StartOutputGroup();
			FileUtils.ClearReadOnlyAttribute(FileName);
			Subscribe(true);
			// The Ignore handling mode presets ignoreAll, so SchemaExport_Error continues past
			// ordinary errors without asking.
			ignoreAll = (ErrorHandlingMode)schemaExportTemplate.Options.GetValue("ErrorHandlingMode") == ErrorHandlingMode.Ignore;

			// The returned task is not awaited; its continuation finishes the run.
			ExecuteSchemaExport();
		}

		protected virtual Task ExecuteSchemaExport() {
			// The continuation is scheduled on the synchronization context current at this call.
			// Only a faulted task has an Exception, so a cancelled task without one takes the
			// completion path; Aborted still marks it as failed in CompleteWork. StopOutputGroup
			// runs on both paths.
			return this.SchemaExport
				.ExecuteAsync(cancellationSource.Token, new Progress<SchemaExportProgressEventArgs>(OnProgress))
				.ContinueWith(task => {
					if (task.Exception != null)
					{
						Exception ex = task.Exception.Flatten().InnerException;
						OnAsyncExecutionFailed(ex);
					}
					else
						OnAsyncExecutionComplete();
					StopOutputGroup();
				}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		protected override void AfterWork(bool success)
		{
			base.AfterWork(success);

			if (success)
			{
				// An already open document for the result is activated. Otherwise a compressed
				// export opens the folder with FullFileName selected, and a plain export opens the
				// export's file in the code editor.
				if (OpenResultFile)
				{
					alreadyOpenedDoc = FindDocument();

					if (alreadyOpenedDoc == null)
					{
						if (compression != null && compression.Compress)
						{
							var list = new List<string>(new[] { FullFileName }) as IList<string>;
							SytaTorUtils.ShellOpenDirectory(WorkingDirectory, list);
						}
						else
						{
							ServiceManager.UIShell.OpenEditor(System.IO.Path.GetFullPath(this.SchemaExport.FileName), "Code", Guid.Empty, null, null, null, true);
						}
					}
					else
					{
						alreadyOpenedDoc.Window.Activate();
					}
				}
				else
				{
					// When the result is not opened, the output window is brought forward.
					ServiceManager.Output.Window.Activate();
				}
			}
		}

		protected override string GetFinalHeaderText()
		{
			// Abort takes priority. Success needs both no recorded message and a zero error count.
			if (Aborted)
				return schemaExportAbortedText;
			if (string.IsNullOrEmpty(errorMessage) && (this.SchemaExport.ErrorsCount == 0))
				return schemaExportSucceededText;
			else
				return schemaExportFailedText;
		}

		protected override string GetFinalResultText()
		{
			StringBuilder result = new StringBuilder();

			// An error message is shown only when the run was not aborted. The three count lines
			// always follow; for example, 0 errors, 2 warnings and 15 objects produce three lines.
			if (!Aborted && !string.IsNullOrEmpty(errorMessage))
				result.AppendLine(errorMessage);

			result.AppendFormat(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageErrorsOccured, this.SchemaExport.ErrorsCount);
			result.AppendLine().AppendFormat(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageWarningsOccured, this.SchemaExport.WarningsCount);
			result.AppendLine().AppendFormat(CultureInfo.CurrentCulture, ProviderSR.TotalObjectsCount, this.SchemaExport.TotalProcessedObjects);

			return result.ToString();
		}

		/// <summary>
		/// Moves the output folder where a provider keeps packages in a folder of their own (the connection page calls it
		/// before it saves); SQL Server has no packages, so the folder stays.
		/// </summary>
		internal virtual void CorrectOraclePackageDirectory()
		{
		}

		internal void SaveLastState()
		{
			// Writes the timestamp choice to the Session Manager key, which is where
			// LoadCheckTimestampDefaultState reads it in the constructor.
			string pathFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string rootKeyName = ServiceManager.Shell.GetRegistryRoot() + @"Session Manager\";
			RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(rootKeyName);
			if (rootKey != null)
			{
				rootKey.SetValue("AppendTimestamp", this.AppendTimestamp);
				rootKey.Close();
			}
		}

		protected virtual void StartOutputGroup()
		{
			ServiceManager.Output.SetScroll("General", true);
			// The begin header is formatted with the database as {0} and the full output path as
			// {1}.
			ServiceManager.Output.StartGroup("General", string.Format(schemaExportBeginHeader, DatabaseName, FullFileName), true);
		}

		protected virtual void EndOutputGroup(IOutputService outputService)
		{
			// The end header is formatted with the database as {0}.
			outputService.EndGroup("General", string.Format(schemaExportEndHeader, DatabaseName), false);
		}

		private OpenFileDialog GetFileOpenDlg()
		{
			OpenFileDialog openFileDlg = new OpenFileDialog();

			// Only one existing file can be picked, starting in the last project folder.
			openFileDlg.CheckFileExists = true;
			openFileDlg.CheckPathExists = true;
			openFileDlg.InitialDirectory = saveWorkingDir;
			openFileDlg.Multiselect = false;
			openFileDlg.Filter = saveDialogFilter;
			openFileDlg.FilterIndex = 0;

			return openFileDlg;
		}

		protected void Subscribe(bool subscribe)
		{
			// Does nothing when no export is set. Removal works because a new delegate for the
			// same method and target equals the one that was added; each true call needs a
			// matching false call, which Dispose or StopOutputGroup makes.
			if (SchemaExport != null)
			{
				if (subscribe)
					SchemaExport.Error += new EventHandler<SchemaExportErrorEventArgs>(SchemaExport_Error);
				else
					SchemaExport.Error -= new EventHandler<SchemaExportErrorEventArgs>(SchemaExport_Error);
			}
		}

		private void OnProgress(SchemaExportProgressEventArgs e) {

			string outputString = string.Empty;
			// Data-progress events also write a line to the output, with the object name and row
			// index.
			if (e.GroupName == "OnProgressOutputData")
			{
				outputString = string.Format(SR.ExportedData, e.ObjectName, e.IndexFrom);
				ServiceManager.Output.OutputString("General", outputString, false);
			}

			string progressString = null;
			SchemaExport.GenerateProgress(e, ref progressString, schemaExportExportingSchemaText, CultureInfo.CurrentCulture, null);

			// Progress reaches the base only when the text or the global percentage changes. For
			// example, a second event with the same text and 40 percent is dropped.
			if (!string.Equals(lastProgressString, progressString) || lastProgressValue != e.GlobalProgress)
			{
				base.OnProgress(new WizardProgressEventArgs(e.GlobalProgress, progressString, e.LocalProgress, string.Empty));
				lastProgressString = progressString;
				lastProgressValue = e.GlobalProgress;
			}

		}

		private void InitializeLocalization()
		{
			// Maps option group keys to display labels. Several keys share a label; for example,
			// PartitionColumn, SubPartitionColumn, Template and Partition all show the partition
			// label.
			this.localizedGroups = new System.Collections.Hashtable();
			this.localizedGroups["ViewOptions"] = GlossaryRes.ViewOptions;
			this.localizedGroups["Comment"] = GlossaryRes.Comments;
			this.localizedGroups["IndexOrganizationInfo"] = GlossaryRes.IndexOrganizationInfo;
			this.localizedGroups["IndexOrganizationStorage"] = GlossaryRes.IndexOrganizationInfo;
			this.localizedGroups["PartitionInfo"] = GlossaryRes.PartitionInfo;
			this.localizedGroups["PartitionColumn"] = GlossaryRes.PartitionInfo;
			this.localizedGroups["SubPartitionColumn"] = GlossaryRes.PartitionInfo;
			this.localizedGroups["Template"] = GlossaryRes.PartitionInfo;
			this.localizedGroups["Partition"] = GlossaryRes.PartitionInfo;
			this.localizedGroups["IlmPolicy"] = GlossaryRes.IlmPolicy;
		}

		private void LoadCheckTimestampDefaultState()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string rootKeyName = ServiceManager.Shell.GetRegistryRoot() + @"Session Manager\";
			RegistryKey rootKey = Registry.CurrentUser.OpenSubKey(rootKeyName);
			if (rootKey != null)
			{
				try
				{
					// A missing value reads as true. A value that cannot be parsed leaves the
					// field's initial true.
					this.AppendTimestamp = Convert.ToBoolean(rootKey.GetValue("AppendTimestamp", true));
				}
				catch (FormatException)
				{ }
				rootKey.Close();
			}
		}

		private bool CheckCompressionProperties()
		{
			if (!ServiceManager.Features.IsAvailable("SchemaExportCompression"))
				return true;
			// With compression available, a compressed and encrypted archive needs a password.
			if (Compression.Compress && Compression.Encryption != EncryptionAlgorithm.None && string.IsNullOrEmpty(Compression.Password))
			{
				ServiceManager.Messages.ShowError(Window, SR.ErrorPassword);
				return false;
			}
			return true;
		}

		private string GetLocalizedGroupName(string type)
		{
			// The local map wins; other types fall back to the resource lookup by type.
			if (localizedGroups[type] != null)
				return (string)localizedGroups[type];
			return SytaTorUtils.GetStringResourceByType(type, true);
		}

		private void UpdateFileName()
		{
			// Uses the name of the first base selected object, so at least one must be selected.
			// The file goes to the default folder with a ".sql" extension.
			string name = FileUtils.ValidateDocumentName(base.SelectedObjects[0].Name);
			FileName = System.IO.Path.Combine(GetDirFromRegistry(), name + ".sql");
		}

		private void InitializeCustomTemplates()
		{
			customTemplates = new MruList();
			// The list holds four entries, each stored under the item name "File". A missing key
			// leaves it empty.
			customTemplates.MaxCount = 4;
			customTemplates.ItemName = "File";
			string rootKeyName = ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + Name;
			RegistryKey rootKey = Registry.CurrentUser.OpenSubKey(rootKeyName);
			if (rootKey != null)
			{
				customTemplates.LoadFromRegistry(rootKey, "CustomTemplates");
				rootKey.Close();
			}
		}
		#endregion
		#region Execution completion and error handling
		private void CompleteWork(WizardExecutionDoneEventArgs e)
		{
			// Any recorded message, any export error or an abort sets the errors flag. A positive
			// warning count sets the warnings flag.
			if (!string.IsNullOrEmpty(errorMessage) || (this.SchemaExport.ErrorsCount > 0) || Aborted)
				wizardResult.State |= WizardResultState.ErrorsOccurred;
			if (this.SchemaExport != null && (this.SchemaExport.WarningsCount > 0))
				wizardResult.State |= WizardResultState.WarningsOccurred;

			OnExecutionDone(e);
		}

		void SchemaExport_Error(object sender, SchemaExportErrorEventArgs e)
		{
			// Every error is written to the output before deciding what to do.
			ServiceManager.Output.OutputString("General", SchemaExport.FormatErrorMessage(e, true), true);
			// If the export already chose Abort, only the message is recorded. A fatal error for
			// the connection records the message, shows it and forces Abort.
			if (e.DialogResult == ErrorAction.Abort)
			{
				errorMessage = e.Exception.Message;
			}
			else if (ConnectionSupport.IsFatalError(e.Exception))
			{
				errorMessage = e.Exception.Message;
				ServiceManager.Messages.ShowError(Window, e.Exception.Message);
				e.DialogResult = ErrorAction.Abort;
			}
			else
			{
				// ignoreAll is sticky: once true, every later non-fatal error continues silently.
				ignoreAll = ignoreAll || e.DialogResult == ErrorAction.Ignore;
				if (ignoreAll)
				{
					e.DialogResult = ErrorAction.Continue;
					return;
				}

				// Otherwise the user is asked. Retry is offered only when allowRetry is set and
				// the failing operation is not the data-read operation; Ignore switches ignoreAll
				// on for the rest of the run.
				e.DialogResult = AskQuestion(e.Exception.Message, null, SchemaExport.FormatErrorMessage(e, false),
					ignoreAll, e.Operation != "OperationDataBackupReadData" && allowRetry);

				if (e.DialogResult == ErrorAction.Abort)
				{
					errorMessage = e.Exception.Message;
				}
				else if (e.DialogResult == ErrorAction.Ignore)
				{
					ignoreAll = true;
				}
			}
		}

		private void OnAsyncExecutionComplete()
		{
			CompleteWork(new WizardExecutionDoneEventArgs());
		}

		private void OnAsyncExecutionFailed(Exception ex)
		{
			// Nested AggregateException wrappers are peeled off to reach the real cause.
			while (ex is AggregateException)
				ex = ex.InnerException;
			IErrorReportService errorReportService = ServiceManager.TryGetService<IErrorReportService>();
			// Exceptions that the report service does not treat as message exceptions are passed
			// on to HandleException.
			if (errorReportService != null && !errorReportService.IsMessageException(this, ex))
				ServiceManager.HandleException(this, ex);
			// A message recorded earlier, for example by SchemaExport_Error, is kept over the
			// exception's own message.
			if (string.IsNullOrEmpty(errorMessage))
				errorMessage = ex.Message;
			// A cancellation is turned into a MessageException carrying the recorded text, so the
			// finish page shows the real reason, such as an invalid file name.
			if (ex is OperationCanceledException && !string.IsNullOrEmpty(errorMessage))
				ex = new MessageException(errorMessage);
			CompleteWork(new WizardExecutionDoneEventArgs(ex, false));
		}

		private void StopOutputGroup()
		{
			// The handler is detached first, even when no output service is available.
			Subscribe(false);
			IOutputService outputService = ServiceManager.TryGetService<IOutputService>();
			if (outputService == null)
				return;

			if (!string.IsNullOrEmpty(optionGroupName))
			{
				optionGroupName = null;
			}

			if (!string.IsNullOrEmpty(errorMessage))
			{
				// A recorded error is written as a failure line before the totals.
				string messageString = string.Format("{0}{1}: {2}", Environment.NewLine, SR.BackupFinishPage_BackupFailMsg, errorMessage);
				outputService.OutputString("General", messageString, false);
			}

			// The totals line reports the processed object count and row count from the export.
			outputService.OutputString("General", string.Format(SR.DatabaseBackupResults,
				this.SchemaExport.TotalProcessedObjects, this.SchemaExport.TotalProcessedRows), false);

			EndOutputGroup(outputService);
		}
		#endregion
	}
}
