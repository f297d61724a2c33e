/*
 * Lets the user pick what to import and where it goes, then writes those choices back to the
 * import wizard. For ODBC and DBF formats it lists source tables and views on a BackgroundWorker
 * and keeps the wizard buttons disabled until the list arrives. A 500 ms timer shows a wait
 * control only if loading takes longer than that. For other formats the source pane is hidden and
 * the target pane fills the page. An embedded destination control holds the connection, database,
 * schema and table, and SaveState reads them back into the wizard. The query and tableName fields
 * are shared by list selection, the custom query dialog and SaveState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.LanguageService;

namespace Devart.SytaTor.Wizards {
	internal partial class DataImportSourceTargetPage : WizardPage {
		/// <summary>
		/// Source query saved to DbImportOptions.Query: "SELECT * FROM x" for a list selection, the
		/// dialog text for a custom query, or empty when nothing is selected.
		/// </summary>
		private string query;
		/// <summary>
		/// Value of the selected list item with backticks trimmed, copied into
		/// DbImportOptions.SourceTableName.
		/// </summary>
		private string tableName;
		/// <summary>
		/// Becomes true once the destination reports a TableName change. After that, list selection
		/// no longer overwrites the target table name. It is reset on every reload.
		/// </summary>
		private bool selectionChanged;
		private DataImportWizard wizard;
		private int tableIndex;
		private int viewIndex;
		/// <summary>
		/// True for DBF and ODBC formats. It drives the help keyword and the two-pane layout.
		/// </summary>
		private bool exportToDbTargetSelected;
		/// <summary>
		/// While true, LbxSourceSelectedIndexChanged ignores events, so a restored query is not
		/// replaced while the list is being filled.
		/// </summary>
		private bool selectionIsLocked;

		/// <summary>
		/// Initializes a new instance of <see cref="DataImportSourceTargetPage"/>
		/// </summary>
		public DataImportSourceTargetPage(IWizard wizard)
			: base(wizard) {
			InitializeComponent();
			InitLocalizedComponent();

			this.wizard = (DataImportWizard)Wizard;
			// The provider factory is looked up by the wizard's current provider. The created
			// destination must be an IDestination, a Control and an ISupportInitialize, because
			// all three casts are used on it later.
			IDatabaseProviderObjectFactory providerFactory = (IDatabaseProviderObjectFactory)ServiceManager.GetService<IDatabaseProviderService>()[this.wizard.Provider].CreateObject("Factory");
			dbDestination = providerFactory.CreateObject("TableDestinationControl") as IDestination;
			dbDestination.SetProperty(DestinationProperty.Provider, this.wizard.Provider);
			dbDestination.SetProperty(DestinationProperty.ShowDatabases, true);
			pnTarget.SuspendLayout();
			Control dbDestinationControl = (Control)dbDestination;
			dbDestinationControl.Dock = DockStyle.Fill;
			dbDestination.PropertyChanged += OnDestinationPropertyChanged;
			// Row 0 of pnTarget is the percent-sized row, so the destination fills the space above
			// the Refresh button.
			pnTarget.Controls.Add(dbDestinationControl, 0, 0);
			pnTarget.ResumeLayout(false);
			pnTarget.PerformLayout();

			//Set WizardPage
			gbSource.Text = GlossaryRes.Source;
			gbTarget.Text = GlossaryRes.Target;
			lbSource.Text = DataExportImportSR.SelectSource;
			btSourceQuery.Text = DataExportImportSR.ButtonQuery;
			lbxSource.ImageList = ServiceManager.Images.ImageList;
			// The image repository is optional. Without it, tableIndex and viewIndex stay 0.
			IImageRepository imageRep = ServiceManager.TryGetService<IImageRepository>();
			if (imageRep != null) {
				tableIndex = imageRep.GetImageIndex(1009);
				viewIndex = imageRep.GetImageIndex(1019);
			}
		}

		public override string HelpKeyword {
			get {
				if (exportToDbTargetSelected) {
					return DbHelpKeywords.DataImportDestinationTableDbPage;
				}
				return base.HelpKeyword;
			}
		}

		/// <summary>
		/// A MessageException from reading the Table property is stored on the wizard instead of
		/// being thrown. In that case dbTable stays null and the target is cleared.
		/// </summary>
		public override void SaveState() {
			base.SaveState();

			IDbTable dbTable = null;
			try {
				dbTable = (IDbTable)dbDestination.GetProperty(DestinationProperty.Table);
				wizard.TableCreationException = null;
			} catch (MessageException e) {
				wizard.TableCreationException = e;
			}

			FileFormats fileFormat = wizard.DataImport.Format;
			// Only database formats carry a source query. OnSourceChanged is called only when the
			// query actually differs from the saved one.
			if (fileFormat == FileFormats.Odbc || fileFormat == FileFormats.Dbf) {
				DbImportOptions dbOptions = (DbImportOptions)wizard.DataImport.Options;
				dbOptions.SourceTableName = tableName;
				if (dbOptions.Query != query) {
					dbOptions.Query = query;
					wizard.OnSourceChanged();
				}
			}

			// Target didn't change
			if (wizard.Target != null && wizard.Target.Equals(dbTable) && dbTable.ObjectState != DbObjectState.NotExist) {
				// The target is unchanged and already exists, so the provider and database already
				// on the wizard are kept.
				return;
			}
			// When the chosen table does not exist yet, the DML mode is forced to Insert.
			if (dbTable != null && dbTable.ObjectState == DbObjectState.NotExist
				&& wizard.DataImport.Mode != DmlType.Insert) {
				wizard.DataImport.Mode = DmlType.Insert;
			}
			wizard.Target = dbTable;
			IDataConnection selectedConnection = (IDataConnection)dbDestination.GetProperty(DestinationProperty.Connection);
			if (selectedConnection != null) {
				wizard.Provider = selectedConnection.ConnectionSupport.Provider;
			}
			// Without a table the database comes from the destination control; with one it is the
			// table's owner.
			if (dbTable == null) {
				wizard.Database = (string)dbDestination.GetProperty(DestinationProperty.Database);
			} else {
				wizard.Database = dbTable.Owner;
			}
		}

		/// <summary>
		/// A reload rebuilds the layout and the source list. A non-reload only points the
		/// destination back at the wizard's target table.
		/// </summary>
		protected override void LoadStateInternal(bool reload) {
			base.LoadStateInternal(reload);
			if (reload) {
				FileFormats fileFormat = wizard.DataImport.Format;
				exportToDbTargetSelected = fileFormat == FileFormats.Dbf || fileFormat == FileFormats.Odbc;
				selectionChanged = false;

				bool isDbTarget = false;
				if (exportToDbTargetSelected) {
					// A new worker is created on each reload. It must be assigned before
					// UpdateButtons, which disables the buttons while the field is non-null.
					InitDataAdapterWorker();
					if (showProgressTimer == null) {
						InitShowProgressTimer();
					}
					isDbTarget = true;
					showProgressTimer.Enabled = true;
					UpdateButtons();
					loadDataAdapterInfoWorker.RunWorkerAsync();

					// Restoring a saved query locks selection until the worker fills the list, so
					// the restored query survives the list refill.
					query = string.Empty;
					DbImportOptions options = (DbImportOptions)wizard.DataImport.Options;
					if (!string.IsNullOrEmpty(options.Query)) {
						selectionIsLocked = true;
						SetQueryText(options.Query);
					}
					gbSource.Visible = true;
					// These widths are restored because a previous non-database pass may have
					// collapsed the source column to 0.
					tlpLayout.ColumnStyles[0].SizeType = SizeType.Percent;
					tlpLayout.ColumnStyles[0].Width = 50;
					tlpLayout.ColumnStyles[1].SizeType = SizeType.Percent;
					tlpLayout.ColumnStyles[1].Width = 50;
					gbTarget.ShowCaption = true;
					gbTarget.Margin = new Padding(4, 0, 0, 0);
					gbTarget.Padding = new Padding(8);
					gbTarget.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
					gbTarget.Visible = true;
				} else {
					// Collapsing column 0 and removing the target frame makes the destination
					// control take the whole page.
					gbSource.Visible = false;
					tlpLayout.ColumnStyles[0].Width = 0;
					gbTarget.ShowCaption = false;
					gbTarget.Margin = new Padding(0);
					gbTarget.Padding = new Padding(0);
					gbTarget.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
					tlpLayout.ColumnStyles[1].Width = 100;
					gbTarget.Visible = true;
				}

				LoadUi();
				if (!isDbTarget) {
					// For database formats SetFolderName runs later, once the worker has filled
					// the source list.
					SetFolderName();
				}
			} else {
				IDbTable dbObject = wizard.DataImport.TargetTable;
				if (dbObject == null) {
					dbDestination.SetProperty(DestinationProperty.Table, wizard.GetDbObjectNameFromFileName());
					return;
				}
				// A target that does not exist yet is not pushed back into the destination
				// control.
				if (dbObject.ObjectState != DbObjectState.NotExist) {
					dbDestination.SetProperty(DestinationProperty.Table, dbObject.Name);
				}
			}
		}

		

		/// <summary>
		/// While a load is running, Cancel, Help and Back are disabled. Otherwise all four buttons
		/// are enabled and the base class refines their state.
		/// </summary>
		protected override void UpdateButtons() {
			if (loadDataAdapterInfoWorker != null) {
				Wizard.SetButtonsState(WizardButtons.Cancel | WizardButtons.Help | WizardButtons.Back, false);
			} else {
				Wizard.SetButtonsState(WizardButtons.Cancel | WizardButtons.Back | WizardButtons.Help | WizardButtons.Next, true);
				base.UpdateButtons();
			}
		}

		/// <summary>
		/// Adds one item per dictionary entry, all sharing the given image index.
		/// </summary>
		private static void AddRange(IList<ImageListBoxItem> list, IDictionary<string, string> dictionary, int imageIndex) {
			foreach (KeyValuePair<string, string> element in dictionary) {
				list.Add(new ImageListBoxItem(element.Value, imageIndex, element.Key));
			}
		}

		private void InitDataAdapterWorker() {
			loadDataAdapterInfoWorker = new BackgroundWorker();
			loadDataAdapterInfoWorker.DoWork += LoadDataAdapterInfoWorkerDoWork;
			loadDataAdapterInfoWorker.RunWorkerCompleted += LoadDataAdapterInfoWorkerRunWorkerCompleted;
			loadDataAdapterInfoWorker.WorkerSupportsCancellation = true;
		}

		/// <summary>
		/// The timer only delays the wait control. Its Tick handler disables it, so it fires once
		/// per start.
		/// </summary>
		private void InitShowProgressTimer() {
			showProgressTimer = new Timer();
			showProgressTimer.Interval = 500;
			showProgressTimer.Enabled = false;
			showProgressTimer.Tick += ShowProgressTimerTick;
		}

		/// <summary>
		/// The handler is detached during ClearSelected because it would otherwise reset query to
		/// empty. The bold button font marks that a custom query is in effect.
		/// </summary>
		private void SetQueryText(string linkedTableName) {
			btSourceQuery.Font = VisualStyleConstants.FontUIBold;
			lbxSource.SelectedIndexChanged -= LbxSourceSelectedIndexChanged;
			lbxSource.ClearSelected();
			lbxSource.SelectedIndexChanged += LbxSourceSelectedIndexChanged;
			query = linkedTableName;
		}

		private ICodeEditorForm CreateCustomQueryForm() {
			ICodeEditorForm form = (ICodeEditorForm)ServiceManager.TextEditors.CreateEditor(TextEditorType.SQLEditor);
			form.Caption = DataExportImportSR.SourceQuery;
			form.CodeDescription = DataExportImportSR.SourceQueryMessage;
			form.HelpKeyword = DbHelpKeywords.DataImportCustomQueryDialog;
			IDataConnection selectedConnection = (IDataConnection)dbDestination.GetProperty(DestinationProperty.Connection);
			// A language service source is attached only when the selected connection has
			// ConnectionSupport.
			if (selectedConnection?.ConnectionSupport != null) {
				ILanguageService languageService = ServiceManager.GetService<ILanguageService>();
				form.Editor.Source = languageService.CreateSource();
				form.Editor.Source.Options = SourceOptions.None;
			}
			return form;
		}

		private void SetTextToEditor(ICodeEditorForm editor) {
			editor.Editor.Text = query;
		}

		/// <summary>
		/// For database formats with a selection, the target name is the selected item's text.
		/// Otherwise it is the wizard file name without its extension, e.g. "orders.csv" gives
		/// "orders".
		/// </summary>
		private void SetFolderName() {
			if (wizard.DataImport.Format == FileFormats.Odbc || wizard.DataImport.Format == FileFormats.Dbf) {
				if (lbxSource.SelectedItems.Count > 0) {
					dbDestination.SetProperty(DestinationProperty.TableName, ((ImageListBoxItem)lbxSource.SelectedItems[0]).Text);
					return;
				}
			}
			dbDestination.SetProperty(DestinationProperty.TableName, Path.GetFileNameWithoutExtension(((DataWizard)Wizard).FileName));
		}

		/// <summary>
		/// Runs on the worker thread. Cancellation is checked before and after each adapter call,
		/// and the thrown OperationCanceledException becomes e.Cancel in DoWork. Tables are listed
		/// before views.
		/// </summary>
		private IList<ImageListBoxItem> LoadDataAdapterInfo(BackgroundWorker worker) {
			if (worker.CancellationPending) {
				throw new OperationCanceledException();
			}
			List<ImageListBoxItem> list = new List<ImageListBoxItem>();

			SourceDataAdapter sourceDataAdapter = wizard.DataImport.DataAdapter;

			AddRange(list, sourceDataAdapter.GetTables(), tableIndex);
			if (worker.CancellationPending) {
				throw new OperationCanceledException();
			}

			AddRange(list, sourceDataAdapter.GetViews(), viewIndex);

			if (worker.CancellationPending) {
				throw new OperationCanceledException();
			}
			return list;
		}

		/// <summary>
		/// Nulling the field makes the pending completion fail its worker == field check, so that
		/// completion only unhooks its own handlers. The data adapter is reset as well.
		/// </summary>
		private void StopLoadInformation() {
			if (loadDataAdapterInfoWorker != null && loadDataAdapterInfoWorker.IsBusy) {
				loadDataAdapterInfoWorker.CancelAsync();
				loadDataAdapterInfoWorker = null;
				wizard.DataImport.DataAdapter.Reset();
			}
		}

		/// <summary>
		/// When the target does not exist, the connection is the wizard's connection. Failing that,
		/// it is the current connection, replaced by the provider's default connection if the
		/// providers differ. A stored target name that splits into 2 parts gives database and
		/// table; 3 parts give database, schema and table. Any other result falls back to the
		/// wizard database and the file-derived name.
		/// </summary>
		private void LoadUi() {
			IDbTable targetTable = wizard.DataImport.TargetTable;
			if (targetTable == null || targetTable.ObjectState == DbObjectState.NotExist) {
				IDataConnection selectedConnection = null;
				if (wizard.ConnectionSupport != null) {
					selectedConnection = wizard.ConnectionSupport.DataConnection;
				}

				if (selectedConnection == null) {
					selectedConnection = SytaTorUtils.GetCurrentConnection(true);

					if (selectedConnection != null) {
						if (selectedConnection.Provider != wizard.Provider) {
							selectedConnection = ServiceManager.GetService<IDataConnectionService>().GetDefaultConnection(wizard.Provider);
						}
					}
				}

				if (string.IsNullOrEmpty(wizard.DataImport.TargetInfo.TargetTable)) {
					SetupDefaultConnection(selectedConnection, wizard.Database, null, wizard.GetDbObjectNameFromFileName(), true);
				} else {
					string[] dbObjectNames = Devart.Shell.IocContainerExtentions.Resolve<ISchemaObjectNameConverter>(ServiceManager.GetContainer(selectedConnection.Provider)).Split(wizard.DataImport.TargetInfo.TargetTable);
					if (dbObjectNames != null && dbObjectNames.Length == 2) {
						SetupDefaultConnection(selectedConnection, dbObjectNames[0], null, dbObjectNames[1], true);
					} else if (dbObjectNames != null && dbObjectNames.Length == 3) {
						SetupDefaultConnection(selectedConnection, dbObjectNames[0], dbObjectNames[1], dbObjectNames[2], true);
					} else {
						SetupDefaultConnection(selectedConnection, wizard.Database, null, wizard.GetDbObjectNameFromFileName(), true);
					}
				}
			} else {
				SetupDefaultConnection(targetTable.ConnectionSupport.DataConnection, targetTable.Owner, targetTable.SchemaName, targetTable.Name);
			}
		}

		/// <summary>
		/// BeginInit/EndInit groups the property changes on the destination. With
		/// restoreCachedValues, Connection is set to null first, so the following assignment is a
		/// change even for the same connection. An empty database or schema, or a null item, leaves
		/// that value as it is.
		/// </summary>
		private void SetupDefaultConnection(IDataConnection connection, string database, string schema, object item, bool restoreCachedValues = true) {
			ISupportInitialize destinationInitialize = dbDestination as ISupportInitialize;
			destinationInitialize.BeginInit();
			try {
				if (restoreCachedValues) {
					dbDestination.SetProperty(DestinationProperty.Connection, null);
				}
				dbDestination.SetProperty(DestinationProperty.Connection, connection);
				if (!string.IsNullOrEmpty(database)) {
					dbDestination.SetProperty(DestinationProperty.Database, database);
				}
				if (!string.IsNullOrEmpty(schema)) {
					dbDestination.SetProperty(DestinationProperty.Schema, schema);
				}
				if (item != null) {
					dbDestination.SetProperty(DestinationProperty.Table, item);
				}
			} finally {
				destinationInitialize.EndInit();
			}
		}

		#region Events handling

		/// <summary>
		/// Centers the wait control in gbSource. For example, a 336x386 group with a 186x49 control
		/// puts it at (75, 168).
		/// </summary>
		private void OnResizeWait(object sender, EventArgs e) {
			if (waitControl != null) {
				waitControl.Location = new System.Drawing.Point((gbSource.Width - waitControl.Width) / 2,
			(gbSource.Height - waitControl.Height) / 2);
			}
		}

		private void OnBuildCustomQuery(object sender, EventArgs e) {
			ICodeEditorForm form = CreateCustomQueryForm();
			SetTextToEditor(form);
			// Only OK applies the edited text; cancelling keeps the current query and selection.
			if (((SizeableDialog)form).ShowDialog() == DialogResult.OK) {
				SetQueryText(form.Editor.Text);
			}
		}

		/// <summary>
		/// Completions from a worker that StopLoadInformation dropped are ignored, apart from
		/// unhooking their handlers. The field is cleared before UpdateButtons so that the buttons
		/// are re-enabled. selectionIsLocked is cleared even if SetValues throws.
		/// </summary>
		private void LoadDataAdapterInfoWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			BackgroundWorker worker = (BackgroundWorker)sender;
			if (worker == loadDataAdapterInfoWorker) {
				loadDataAdapterInfoWorker = null;
				UpdateButtons();
				if (e.Error == null && !e.Cancelled) {
					try {
						lbxSource.SetValues(e.Result as IList<ImageListBoxItem>);
					} finally {
						selectionIsLocked = false;
					}
					SetFolderName();
				}
				showProgressTimer.Enabled = false;
				waitControl.Visible = false;
				if (e.Error != null && !e.Cancelled) {
					// A DbException with an empty message is wrapped in a MessageException that
					// carries a readable text.
					if (e.Error is DbException && string.IsNullOrEmpty(e.Error.Message)) {
						ServiceManager.HandleException(this, new MessageException(DataExportImportSR.UnknownErrorOdbcRead, e.Error));
					} else {
						ServiceManager.HandleException(this, e.Error);
					}
				}
			}
			worker.DoWork -= LoadDataAdapterInfoWorkerDoWork;
			worker.RunWorkerCompleted -= LoadDataAdapterInfoWorkerRunWorkerCompleted;
		}

		/// <summary>
		/// Re-applies the destination's current values. If reading the table fails, it is treated
		/// as no table.
		/// </summary>
		private void OnRefreshInformationClicked(object sender, EventArgs e) {
			IDataConnection connection = (IDataConnection)dbDestination.GetProperty(DestinationProperty.Connection);
			string database = (string)dbDestination.GetProperty(DestinationProperty.Database);
			string schema = (string)dbDestination.GetProperty(DestinationProperty.Schema);
			object item = null;
			try {
				item = dbDestination.GetProperty(DestinationProperty.Table);
			} catch (MessageException) {
				item = null;
			}
			SetupDefaultConnection(connection, database, schema, item);
		}

		/// <summary>
		/// An ExpectedException is shown on the UI thread through SyncInvoke. Answer 0 (Abort)
		/// cancels the load. Any other answer rethrows the exception wrapped in an
		/// AggregateException, which the completion handler then reports.
		/// </summary>
		private void LoadDataAdapterInfoWorkerDoWork(object sender, DoWorkEventArgs e) {
			BackgroundWorker worker = (BackgroundWorker)sender;
			try {
				e.Result = LoadDataAdapterInfo(worker);
			}
			catch (OperationCanceledException) {
				e.Cancel = true;
			}
			catch (Devart.Shell.ExpectedException ex)
			{
				int dialogResult = 0;
				string messageText = wizard.DataImport.Format == FileFormats.Odbc ? string.Format(CultureInfo.CurrentCulture, DataExportImportSR.OdbcDriverError, ex.Message)
					: ex.Message;
				ServiceManager.SyncInvoke.Invoke((MethodInvoker)delegate()
				{
					dialogResult = ServiceManager.Messages.ShowMessage(this, messageText, null,
						new string[]{
						GlossaryRes.AbortButton, DbStringsRes.ReportThisProblemButton}, 1, 0, MessageIcon.Error);
				}, null);
				if (dialogResult == 0)
				{
					e.Cancel = true;
				}
				else
				{
					throw new AggregateException(ex);
				}
			}
		}

		private void LbxSourceSelectedIndexChanged(object sender, EventArgs e) {
			if (selectionIsLocked) {
				return;
			}
			btSourceQuery.Font = VisualStyleConstants.FontUI;
			if (lbxSource.SelectedItems.Count > 0) {
				ImageListBoxItem imageListBoxItem = (ImageListBoxItem)lbxSource.SelectedItems[0];
				// For example, Value "`orders`" gives tableName "orders" and query "SELECT * FROM
				// `orders`". The target name follows the selection only until the destination has
				// reported a TableName change.
				tableName = imageListBoxItem.Value.ToString().Trim(new char[] { '`' });
				query = string.Format(CultureInfo.InvariantCulture, "SELECT * FROM {0}", imageListBoxItem.Value);
				if (!selectionChanged) {
					dbDestination.SetProperty(DestinationProperty.TableName, imageListBoxItem.Text);
				}
			} else {
				tableName = query = string.Empty;
			}
		}

		private void OnDestinationPropertyChanged(object sender, PropertyChangedEventArgs<DestinationProperty> e) {
			if (e.PropertyId == DestinationProperty.TableName) {
				selectionChanged = true;
			}
		}

		/// <summary>
		/// Removing the page from its parent stops any load still in progress.
		/// </summary>
		private void DataImportSourceTargetPageParentChanged(object sender, EventArgs e) {
			if (Parent == null) {
				StopLoadInformation();
			}
		}

		/// <summary>
		/// One-shot: the wait control appears once the load has run for longer than the 500 ms
		/// interval.
		/// </summary>
		private void ShowProgressTimerTick(object sender, EventArgs e) {
			showProgressTimer.Enabled = false;
			waitControl.Visible = true;
			waitControl.BringToFront();
		}
		#endregion
	}
}
