/*
 * Runs a wizard page where the user picks the import target table through a destination control
 * created by the database provider. For ODBC or Google Sheets formats, the user also picks a
 * source table, view or custom query. On forward entry with such a source, the page shows both
 * panes and starts a BackgroundWorker that lists the source's tables and views. A 500 ms timer
 * shows a wait overlay if loading is slow, and the wizard buttons stay disabled until the worker
 * completes. SaveState writes the chosen source, query, target table, connection and database back
 * to the wizard. LoadStateInternal pushes the wizard's state into the destination control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.LanguageService;

namespace DataImportWizards
{
	internal class SourceTargetPage : Devart.Shell.Wizards.WizardPage
	{
		private DevExpress.XtraEditors.GroupControl gbTarget;
		private DevExpress.XtraEditors.GroupControl gbSource;
		private DevExpress.XtraEditors.LabelControl lbSource;
		private ImageListBoxWithFilter lbxSource;
		private DevExpress.XtraEditors.SimpleButton btSourceQuery;
		/// <summary>
		/// Created from the provider factory in the constructor; it is also cast to Control and to
		/// ISupportInitialize, so the created object must implement both.
		/// </summary>
		private IDestination targetControl;
		private WaitControl waitControl;
		private BackgroundWorker bgSourceWorker;

		/// <summary>
		/// Enabled together with the worker; if it ticks before the worker completes, the wait
		/// overlay appears. Completion disables it.
		/// </summary>
		private System.Windows.Forms.Timer tmStartBgSourceWorker;
		/// <summary>
		/// Current source query, typed in the editor or built as "SELECT * FROM x" from a list
		/// selection; empty means nothing chosen.
		/// </summary>
		private string _query;
		private string _sourceTable;
		/// <summary>
		/// Becomes true once the destination control reports a TableName change; after that, list
		/// selections no longer overwrite the target name.
		/// </summary>
		private bool _inputTargetName;
		private DataImportWizard2 _wizard;
		private int _tableImageIndex;
		private int _viewImageIndex;
		private bool _isDbSource;
		/// <summary>
		/// True while a saved query is being restored, so that filling the source list does not
		/// replace it; cleared once the list values are set.
		/// </summary>
		private bool _autoTarget;


        private System.Windows.Forms.TableLayoutPanel tlpLayout;
		private System.Windows.Forms.TableLayoutPanel pnSource;
		private System.Windows.Forms.TableLayoutPanel pnTarget;
		private DevExpress.XtraEditors.SimpleButton btnRefresh;

		public SourceTargetPage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			InitializeResources();
			this._wizard = (DataImportWizard2)base.Wizard;

			var dataConnectionService = ServiceManager.GetService<IDatabaseProviderService>();
			IDatabaseProviderObjectFactory databaseProvider = (IDatabaseProviderObjectFactory)dataConnectionService[this._wizard.GetProviderId()].CreateObject("Factory");
			this.targetControl = databaseProvider.CreateObject("TableDestinationControl") as IDestination;
			this.targetControl.SetProperty(DestinationProperty.Provider, this._wizard.GetProviderId());
			this.targetControl.SetProperty(DestinationProperty.ShowDatabaseObjectList, true);
			pnTarget.SuspendLayout();
			Control targetControlAsControl = (Control)this.targetControl;
			targetControlAsControl.Dock = DockStyle.Fill;

			// Subscribed before the control is placed, so every later TableName change reaches
			// TargetControl_PropertyChanged.
			this.targetControl.PropertyChanged += this.TargetControl_PropertyChanged;
			pnTarget.Controls.Add(targetControlAsControl, 0, 0);
			pnTarget.ResumeLayout(false);
			pnTarget.PerformLayout();

			this.gbSource.Text = GlossaryRes.Source;
			this.gbTarget.Text = GlossaryRes.Target;

			this.lbSource.Text = DataExportImportSR.SelectSource;
			this.btSourceQuery.Text = DataExportImportSR.ButtonQuery;

            // imeges list for items listbox
            lbxSource.ImageList = ServiceManager.Images.ImageList;
            // When no image repository is registered, both indices stay 0.
            IImageRepository imageRepository = ServiceManager.TryGetService<IImageRepository>();
            if (imageRepository != null)
            {
                _tableImageIndex = imageRepository.GetImageIndex(Images16x16.Table);
                _viewImageIndex = imageRepository.GetImageIndex(Images16x16.View);
            }
		}

		#region Dispose
		
		protected override void Dispose(bool disposing)
		{
			// Cancels a running source load before the page is torn down.
			StopBackgroundWorker();
			base.Dispose(disposing);
		}

		#endregion

		#region Methods

		public override string HelpKeyword {
			get {
                return _isDbSource ? DbHelpKeywords.DataImportDestinationTableDbPage : base.HelpKeyword;
			}
		}
		
		public override void SaveState()
		{
			base.SaveState();
            IDbTable targetTable = null;
		    try
            {
                // Reading the table can throw MessageException; the exception is stored on the
                // wizard and targetTable stays null.
                targetTable = (IDbTable)this.targetControl.GetProperty(DestinationProperty.Table);
                this._wizard.SetLastException(null);
            }
            catch (MessageException e)
            {
                this._wizard.SetLastException(e);
            }
            if (this._wizard.DataImport.Format == FileFormats.Odbc || this._wizard.DataImport.Format == FileFormats.GoogleSheets)
			{
				var options = (DbImportOptions)this._wizard.DataImport.Options;
				options.SourceTableName = this._sourceTable;

				// The mapping is reset only when the query actually changed, so leaving and
				// re-entering the page without edits keeps the existing mapping.
				if (options.Query != this._query)
				{
					options.Query = this._query;
					this._wizard.ResetMapping();
				}
			}
            
			// Nothing more to store when the wizard already holds an equal table whose state is
			// not Unknown.
			if (this._wizard.GetTargetTable() != null
				&& this._wizard.GetTargetTable().Equals(targetTable)
				&& targetTable.ObjectState != DbObjectState.Unknown)
				return;

			// A table in Unknown state forces the import mode to Insert.
			if (targetTable != null
				&& targetTable.ObjectState == DbObjectState.Unknown
				&& this._wizard.DataImport.Mode != DmlType.Insert)
			{
				this._wizard.DataImport.Mode = DmlType.Insert;
			}

			this._wizard.SetTargetTable(targetTable);
			var dataConnection = (IDataConnection)this.targetControl.GetProperty(DestinationProperty.Connection);
			if (dataConnection != null)
				this._wizard.SetProviderId(dataConnection.ConnectionSupport.Provider);

			// Without a table, the database comes straight from the control; otherwise it is the
			// table's owner.
			if (targetTable == null)
			{
				this._wizard.Database = (string)this.targetControl.GetProperty(DestinationProperty.Database);
			}
			else
			{
				this._wizard.Database = targetTable.Owner;
			}
		}

		protected override void LoadStateInternal(bool isForward)
		{
			base.LoadStateInternal(isForward);
			if (isForward)
			{
                FileFormats format = this._wizard.DataImport.Format;
				this._isDbSource = format == FileFormats.Odbc || format == FileFormats.GoogleSheets;

				this._inputTargetName = false;
				bool targetLoaded = false;

				// Order matters: the worker is created first so that UpdateButtons sees it and
				// disables the buttons, then the timer is armed, then loading starts.
				if (this._isDbSource)
				{
					this.InitializeBackgroundWorker();
					if (this.tmStartBgSourceWorker == null)
						this.InitializeStartGetSourcesInfoTimer();

					targetLoaded = true;

					this.tmStartBgSourceWorker.Enabled = true;

					this.UpdateButtons();

					this.bgSourceWorker.RunWorkerAsync();

					this._query = string.Empty;
					var options = (DbImportOptions)this._wizard.DataImport.Options;
					// A previously saved query is restored with _autoTarget set, so the list load
					// does not overwrite it with a table selection.
					if (!string.IsNullOrEmpty(options.Query))
					{
						this._autoTarget = true;
						this.UpdateSource(options.Query);
					}

                    this.gbSource.Visible = true;
					tlpLayout.ColumnStyles[0].SizeType = SizeType.Percent;
					tlpLayout.ColumnStyles[0].Width = 50.0F;
					tlpLayout.ColumnStyles[1].SizeType = SizeType.Percent;
					tlpLayout.ColumnStyles[1].Width = 50.0F;

					// gbTarget
					this.gbTarget.ShowCaption = true;
					this.gbTarget.Margin = new Padding(4, 0, 0, 0);
					this.gbTarget.Padding = new Padding(8);
					this.gbTarget.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;

					this.gbTarget.Visible = true;
				}
				else
				{
					// File sources hide the source pane and give the target pane the full width,
					// without caption or border.
					this.gbSource.Visible = false;
					this.tlpLayout.ColumnStyles[0].Width = 0.0F;

					// gbTarget
					this.gbTarget.ShowCaption = false;
					this.gbTarget.Margin = new Padding(0);
					this.gbTarget.Padding = new Padding(0);
					this.gbTarget.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

					this.tlpLayout.ColumnStyles[1].Width = 100.0F;

					// gbTarget
					this.gbTarget.Visible = true;
				}
                InitializeTargetControl();
                // For database sources, SetTargetTable runs later, when the worker completes and
                // the list is filled.
                if (!targetLoaded)
					this.SetTargetTable();
			}
			else
			{
				// Going back: a missing target gets a name derived from the file name; an existing
				// table (state not Unknown) is reselected by name.
				IDbTable targetTable = this._wizard.DataImport.TargetTable;
				if (targetTable == null)
				{
                    this.targetControl.SetProperty(DestinationProperty.Table, this._wizard.GetDbObjectNameFromFileName());
				}
				else if (targetTable.ObjectState != DbObjectState.Unknown)
					this.targetControl.SetProperty(DestinationProperty.Table, targetTable.Name);
			}
		}

		/// <summary>
		/// While a worker exists, every button except Cancel is disabled; the completion handler
		/// clears the field before calling this again, which re-enables all buttons.
		/// </summary>
		protected override void UpdateButtons()
		{
			if (bgSourceWorker != null)
				base.Wizard.SetButtonsState(WizardButtons.All & ~WizardButtons.Cancel, false);
			else
			{
				base.Wizard.SetButtonsState(WizardButtons.All, true);
				base.UpdateButtons();
			}
		}
        #endregion

        #region Private methods

        /// <summary>
        /// Without an existing target table, the connection is the wizard's own, else the current
        /// one, else the provider's default connection when the current one belongs to another
        /// provider. A stored target name is split by the provider's name converter: two parts map
        /// to database and table, three to database, schema and table. Any other count falls back
        /// to the file-derived name.
        /// </summary>
        private void InitializeTargetControl()
        {
            IDbTable targetTable = this._wizard.DataImport.TargetTable;
            if (targetTable == null || targetTable.ObjectState == DbObjectState.Unknown)
            {
                IDataConnection connection = null;

                if (this._wizard.ConnectionSupport != null)
                    connection = this._wizard.ConnectionSupport.DataConnection;
                if (connection == null)
                {
                    connection = SytaTorUtils.GetCurrentConnection(true);
                    if ((connection != null) && (connection.Provider != this._wizard.GetProviderId()))
                        connection = ServiceManager.GetService<IDataConnectionService>().GetDefaultConnection(this._wizard.GetProviderId());
                }

                string[] targetNameParts;

                if (String.IsNullOrEmpty(this._wizard.DataImport.TargetInfo.TargetTable))
                {
                    SetConnectionDatabaseTableSchema(connection, this._wizard.Database, null, this._wizard.GetDbObjectNameFromFileName());
                    return;
                }

                // connection can be null at this point if no current or default connection was
                // found; the wizard provider is used then.
                var nameConverter = ServiceManager.GetContainer(connection != null ? connection.Provider : this._wizard.GetProviderId()).Resolve<ISchemaObjectNameConverter>();
                targetNameParts = nameConverter.Split(this._wizard.DataImport.TargetInfo.TargetTable);
                if (targetNameParts != null && targetNameParts.Length == 2)
                    SetConnectionDatabaseTableSchema(connection, targetNameParts[0], null, targetNameParts[1]);
                else
                if (targetNameParts != null && targetNameParts.Length == 3)
                    SetConnectionDatabaseTableSchema(connection, targetNameParts[0], targetNameParts[1], targetNameParts[2]);
                else
                    SetConnectionDatabaseTableSchema(connection, this._wizard.Database, null, this._wizard.GetDbObjectNameFromFileName());
                return;
            }
            // An existing table supplies its own connection, with its owner used as the database.
            SetConnectionDatabaseTableSchema(targetTable.ConnectionSupport.DataConnection, targetTable.Owner, targetTable.SchemaName, targetTable.Name);
        }

		/// <summary>
		/// All property changes happen inside BeginInit/EndInit. When setConnection is true, the
		/// connection is first cleared, so the assignment always goes from null to the given
		/// connection. An empty database or schema, or a null table, leaves that property
		/// unchanged.
		/// </summary>
		private void SetConnectionDatabaseTableSchema(IDataConnection connection, string database, string schema, object table, bool setConnection = true)
		{
			ISupportInitialize supportInitialize = (ISupportInitialize)this.targetControl;
			supportInitialize.BeginInit();
			try
            {
                if (setConnection) this.targetControl.SetProperty(DestinationProperty.Connection, null);
				this.targetControl.SetProperty(DestinationProperty.Connection, connection);

				if (!String.IsNullOrEmpty(database))
					this.targetControl.SetProperty(DestinationProperty.Database, database);
				if (!String.IsNullOrEmpty(schema))
					this.targetControl.SetProperty(DestinationProperty.Schema, schema);
				if (table != null)
					this.targetControl.SetProperty(DestinationProperty.Table, table);
			}
			finally
			{
				supportInitialize.EndInit();
			}
        }

        #region Worker

		/// <summary>
		/// A new worker is created on each forward entry; cancellation support lets
		/// StopBackgroundWorker call CancelAsync.
		/// </summary>
		private void InitializeBackgroundWorker()
		{
            bgSourceWorker = new BackgroundWorker();
			bgSourceWorker.DoWork += new DoWorkEventHandler(BgSourceWorkerDoWork);
			bgSourceWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BgSourceWorkerRunWorkerCompleted);
			bgSourceWorker.WorkerSupportsCancellation = true;
		}

		private void InitializeStartGetSourcesInfoTimer()
		{
			this.tmStartBgSourceWorker = new System.Windows.Forms.Timer();
			this.tmStartBgSourceWorker.Interval = 500;
			this.tmStartBgSourceWorker.Enabled = false;
			this.tmStartBgSourceWorker.Tick += new EventHandler(TmStartBgSourceWorkerTick);
		}

		/// <summary>
		/// The bold font marks the custom query as the active source. The selection handler is
		/// detached while the list is cleared, so clearing does not reset _query and _sourceTable
		/// to empty.
		/// </summary>
		private void UpdateSource(string query)
		{
			this.btSourceQuery.Font = VisualStyleConstants.FontUIBold;

			this.lbxSource.SelectedIndexChanged -= new EventHandler(LbxSourceSelectedIndexChanged);
			this.lbxSource.ClearSelected();
			this.lbxSource.SelectedIndexChanged += new EventHandler(LbxSourceSelectedIndexChanged);
			this._query = query;
		}

		private ICodeEditorForm CreateEditor()
		{
			ICodeEditorForm editor = (ICodeEditorForm)ServiceManager.TextEditors.CreateEditor(TextEditorType.Sql);
			editor.Caption = DataExportImportSR.SourceQuery;
			editor.CodeDescription = DataExportImportSR.SourceQueryMessage;
			editor.HelpKeyword = DbHelpKeywords.DataImportCustomQueryDialog;

			// source options
			IDataConnection dataConnection = (IDataConnection)this.targetControl.GetProperty(DestinationProperty.Connection);
			// A language-service source is attached only when the target connection has
			// ConnectionSupport.
			if (dataConnection?.ConnectionSupport != null)
			{
				Devart.SytaTor.ILanguageService languageService = ServiceManager.GetService<Devart.SytaTor.ILanguageService>();
				editor.Editor.Source = languageService.CreateSource();

				editor.Editor.Source.Options = SourceOptions.None;
			}
			return editor;
		}

		private void SetEditorText(ICodeEditorForm editor)
		{
			editor.Editor.Text = this._query;
        }

        /// <summary>
        /// For database formats with a selected item, the item text becomes the target name.
        /// Otherwise the file name without its extension is used, e.g. "C:\data\orders.csv" gives
        /// "orders".
        /// </summary>
        private void SetTargetTable()
        {
            if ((this._wizard.DataImport.Format == FileFormats.Odbc || this._wizard.DataImport.Format == FileFormats.GoogleSheets)
                && lbxSource.SelectedItems.Count > 0)
            {
                this.targetControl.SetProperty(DestinationProperty.TableName, ((ImageListBoxItem)this.lbxSource.SelectedItems[0]).Text);
                return;
            }
            this.targetControl.SetProperty(DestinationProperty.TableName, Path.GetFileNameWithoutExtension(((DataWizard)base.Wizard).FileName));
		}

		#region DoWork
		/// <summary>
		/// Runs on the worker thread and adds tables first, then views. Cancellation is checked
		/// before and after each step and surfaces as OperationCanceledException, which
		/// BgSourceWorkerDoWork turns into e.Cancel.
		/// </summary>
		private IList<ImageListBoxItem> GetItems(BackgroundWorker worker)
		{
			if (worker.CancellationPending)
				throw new OperationCanceledException();
			List<ImageListBoxItem> items = new List<ImageListBoxItem>();
            DataImportAdapter adapter = this._wizard.DataImport.GetDataSource();
			AddItems(items, adapter.GetTables(), this._tableImageIndex);
			if (worker.CancellationPending)
				throw new OperationCanceledException();
			AddItems(items, adapter.GetViews(), this._viewImageIndex);
			if (worker.CancellationPending)
				throw new OperationCanceledException();
			return items;
		}

		/// <summary>
		/// Each key becomes the item value (later used in the SELECT text) and each value becomes
		/// the displayed text.
		/// </summary>
		private static void AddItems(IList<ImageListBoxItem> items, IDictionary<string, string> sourceItems, int imageIndex)
		{
			foreach (KeyValuePair<string, string> item in sourceItems)
				items.Add(new ImageListBoxItem(item.Value, imageIndex, item.Key));
		}
		#endregion

		#region StopWorker
		/// <summary>
		/// Acts only while the worker is busy. Clearing the field makes the completion handler skip
		/// all UI updates, since the sender no longer matches, though it still detaches its
		/// handlers. The data source is then reset.
		/// </summary>
		private void StopBackgroundWorker()
		{
			if (this.bgSourceWorker != null && this.bgSourceWorker.IsBusy)
			{
				this.bgSourceWorker.CancelAsync();
				this.bgSourceWorker = null;
				this._wizard.DataImport.GetDataSource().Reset();
			}
        }
        #endregion

        #endregion

        #endregion

		#region InitializeComponent / Resources
		private void InitializeComponent()
		{
			this.gbTarget = new DevExpress.XtraEditors.GroupControl();
			this.pnTarget = new System.Windows.Forms.TableLayoutPanel();
			this.btnRefresh = new DevExpress.XtraEditors.SimpleButton();
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			this.gbSource = new DevExpress.XtraEditors.GroupControl();
			this.pnSource = new System.Windows.Forms.TableLayoutPanel();
			this.btSourceQuery = new DevExpress.XtraEditors.SimpleButton();
			this.lbxSource = new Devart.Shell.Controls.ImageListBoxWithFilter();
			this.lbSource = new DevExpress.XtraEditors.LabelControl();
			this.waitControl = new Devart.Shell.Controls.WaitControl();
			((System.ComponentModel.ISupportInitialize)(this.gbTarget)).BeginInit();
			this.gbTarget.SuspendLayout();
			this.pnTarget.SuspendLayout();
			this.tlpLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbSource)).BeginInit();
			this.gbSource.SuspendLayout();
			this.pnSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbTarget
			// 
			this.gbTarget.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                    | System.Windows.Forms.AnchorStyles.Left)
                                    | System.Windows.Forms.AnchorStyles.Right);
			this.gbTarget.Controls.Add(this.pnTarget);
			this.gbTarget.Location = new System.Drawing.Point(344, 0);
			this.gbTarget.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.gbTarget.Name = "gbTarget";
			this.gbTarget.Padding = new System.Windows.Forms.Padding(8);
			this.gbTarget.Size = new System.Drawing.Size(336, 386);
			this.gbTarget.TabIndex = 1;
			// 
			// pnTarget
			// 
			this.pnTarget.ColumnCount = 1;
			this.pnTarget.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.pnTarget.Controls.Add(this.btnRefresh, 0, 1);
			this.pnTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnTarget.Location = new System.Drawing.Point(10, 28);
			this.pnTarget.Name = "pnTarget";
			this.pnTarget.RowCount = 2;
			this.pnTarget.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.pnTarget.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.pnTarget.Size = new System.Drawing.Size(316, 348);
			this.pnTarget.TabIndex = 0;
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(12, 321);
			this.btnRefresh.Margin = new System.Windows.Forms.Padding(12, 8, 4, 4);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(75, 23);
			this.btnRefresh.TabIndex = 0;
			this.btnRefresh.Text = "&Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.GetTableImportSources);
			// 
			// tlpLayout
			// 
			this.tlpLayout.ColumnCount = 2;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpLayout.Controls.Add(this.gbSource, 0, 0);
			this.tlpLayout.Controls.Add(this.gbTarget, 1, 0);
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpLayout.Location = new System.Drawing.Point(8, 8);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 1;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpLayout.Size = new System.Drawing.Size(680, 386);
			this.tlpLayout.TabIndex = 2;
			// 
			// gbSource
			// 
			this.gbSource.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                    | System.Windows.Forms.AnchorStyles.Left)
                                    | System.Windows.Forms.AnchorStyles.Right);
			this.gbSource.Controls.Add(this.pnSource);
			this.gbSource.Controls.Add(this.waitControl);
			this.gbSource.Location = new System.Drawing.Point(0, 0);
			this.gbSource.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.gbSource.Name = "gbSource";
			this.gbSource.Padding = new System.Windows.Forms.Padding(8);
			this.gbSource.Size = new System.Drawing.Size(336, 386);
			this.gbSource.TabIndex = 0;
			this.gbSource.Resize += new EventHandler(this.GbSourceResize);
			// 
			// pnSource
			// 
			this.pnSource.ColumnCount = 1;
			this.pnSource.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.pnSource.Controls.Add(this.btSourceQuery, 0, 2);
			this.pnSource.Controls.Add(this.lbxSource, 0, 1);
			this.pnSource.Controls.Add(this.lbSource, 0, 0);
			this.pnSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnSource.Location = new System.Drawing.Point(10, 28);
			this.pnSource.Name = "pnSource";
			this.pnSource.RowCount = 3;
			this.pnSource.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.pnSource.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.pnSource.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.pnSource.Size = new System.Drawing.Size(316, 348);
			this.pnSource.TabIndex = 0;
			// 
			// btSourceQuery
			// 
			this.btSourceQuery.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btSourceQuery.Location = new System.Drawing.Point(174, 323);
			this.btSourceQuery.Margin = new System.Windows.Forms.Padding(0);
			this.btSourceQuery.Name = "btSourceQuery";
			this.btSourceQuery.Size = new System.Drawing.Size(142, 25);
			this.btSourceQuery.TabIndex = 2;
			this.btSourceQuery.Click += new System.EventHandler(this.BtSourceQueryClick);
			// 
			// lbxSource
			// 
			this.lbxSource.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                    | System.Windows.Forms.AnchorStyles.Left)
                                    | System.Windows.Forms.AnchorStyles.Right);
			this.lbxSource.ForceSelectionOnFocus = false;
			this.lbxSource.HorizontalScrollbar = true;
			this.lbxSource.ImageList = null;
			this.lbxSource.Location = new System.Drawing.Point(0, 17);
			this.lbxSource.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.lbxSource.MinimumSize = new System.Drawing.Size(50, 100);
			this.lbxSource.Name = "lbxSource";
			this.lbxSource.ScaleControls = true;
			this.lbxSource.SelectedIndex = -1;
			this.lbxSource.SelectionMode = SelectionMode.One;
			this.lbxSource.Size = new System.Drawing.Size(316, 298);
			this.lbxSource.TabIndex = 1;
			this.lbxSource.UseCustomActiveControlTracking = false;
			this.lbxSource.ShowImage = true;
			this.lbxSource.SelectedIndexChanged += new EventHandler(this.LbxSourceSelectedIndexChanged);
			// 
			// lbSource
			// 
			this.lbSource.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                    | System.Windows.Forms.AnchorStyles.Right);
			this.lbSource.Location = new System.Drawing.Point(3, 0);
			this.lbSource.Margin = new System.Windows.Forms.Padding(3, 0, 0, 4);
			this.lbSource.Name = "lbSource";
			this.lbSource.Size = new System.Drawing.Size(0, 13);
			this.lbSource.TabIndex = 0;
			// 
			// waitControl
			// 
			this.waitControl.Active = false;
			this.waitControl.AutoSize = true;
			this.waitControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.waitControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.waitControl.Description = "Getting objects list...";
			this.waitControl.DrawBorder = true;
			this.waitControl.Location = new System.Drawing.Point(51, 91);
			this.waitControl.Margin = new System.Windows.Forms.Padding(0);
			this.waitControl.Name = "waitControl";
			this.waitControl.Padding = new System.Windows.Forms.Padding(1);
			this.waitControl.Size = new System.Drawing.Size(186, 49);
			this.waitControl.SkinBackColor = Devart.Shell.SkinColors.InfoBackground;
			this.waitControl.SkinForeColor = Devart.Shell.SkinColors.InfoForeground;
			this.waitControl.TabIndex = 3;
			this.waitControl.Visible = false;
			// 
			// SourceTargetPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpLayout);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "DataImportSourceTargetPage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(696, 402);
			this.ParentChanged += new System.EventHandler(this.Wizard_ParentChanged);
			((System.ComponentModel.ISupportInitialize)(this.gbTarget)).EndInit();
			this.gbTarget.ResumeLayout(false);
			this.pnTarget.ResumeLayout(false);
			this.tlpLayout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbSource)).EndInit();
			this.gbSource.ResumeLayout(false);
			this.gbSource.PerformLayout();
			this.pnSource.ResumeLayout(false);
			this.pnSource.PerformLayout();
			this.ResumeLayout(false);
		}

		private void InitializeResources()
		{
			this.waitControl.Description = DataExportImportRes.DataImportSourceTargetPage_waitControl_Description;
			this.btnRefresh.Text = DataExportImportRes.DataImportSourceTargetPage_btnRefresh_Text;
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// An ExpectedException is shown on the UI thread through SyncInvoke with two buttons:
		/// index 0 (Abort) cancels the load; any other result rethrows the exception wrapped in
		/// AggregateException, so it reaches the completion handler as e.Error. For ODBC the
		/// message is wrapped in the driver-error text.
		/// </summary>
		private void BgSourceWorkerDoWork(object sender, DoWorkEventArgs e)
		{
		    BackgroundWorker backgroundWorker = (BackgroundWorker)sender;

			try
			{
			    e.Result = GetItems(backgroundWorker);
			}
			catch (OperationCanceledException)
			{
				e.Cancel = true;
			}
			catch (ExpectedException ex)
			{
				int result = 0;
				String details = _wizard.DataImport.Format == FileFormats.Odbc ? String.Format(CultureInfo.CurrentCulture, DataExportImportSR.OdbcDriverError, ex.Message) : ex.Message;
				ServiceManager.SyncInvoke.Invoke(new MethodInvoker(delegate ()
				{
					result = ServiceManager.Messages.ShowMessage(this, details, null,
						new string[] {GlossaryRes.AbortButton, DbStringsRes.ReportThisProblemButton},
						1, 0, MessageIcon.Error);
				}), null);

				if (result == 0)
					e.Cancel = true;
				else
				{
					throw new AggregateException(ex);
				}
			}
        }

        /// <summary>
        /// Only the current worker's completion is handled. The field is cleared before
        /// UpdateButtons so that the buttons re-enable. On success, the list is filled, _autoTarget
        /// is cleared even if SetValues throws, and the target name is proposed.
        /// </summary>
        private void BgSourceWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			BackgroundWorker backgroundWorker = (BackgroundWorker)sender;
			if (backgroundWorker == this.bgSourceWorker)
			{
				this.bgSourceWorker = null;

                UpdateButtons();

				if ((e.Error == null) && !e.Cancelled)
				{
					try
					{
						this.lbxSource.SetValues(e.Result as IList<ImageListBoxItem>);
					}
					finally
					{
						this._autoTarget = false;
					}
                    this.SetTargetTable();
				}

				this.tmStartBgSourceWorker.Enabled = false;
				this.waitControl.Visible = false;

                if (e.Error != null && !e.Cancelled)
                {
                    // A DbException with an empty message is replaced by a generic read error that
                    // keeps the original as its inner exception.
                    if (e.Error is System.Data.Common.DbException && String.IsNullOrEmpty(e.Error.Message))
                        ServiceManager.HandleException(this, new MessageException(DataExportImportSR.UnknownErrorOdbcRead, e.Error));
                    else
                        ServiceManager.HandleException(this, e.Error);
                }
					
			}
            // Handlers are detached in every case, including for a worker that
            // StopBackgroundWorker already dropped.
            backgroundWorker.DoWork -= new DoWorkEventHandler(BgSourceWorkerDoWork);
            backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(BgSourceWorkerRunWorkerCompleted);
        }

        /// <summary>
        /// Refresh re-applies the control's current connection, database, schema and table, which
        /// clears and resets its connection. If reading the table throws MessageException, only the
        /// connection, database and schema are re-applied.
        /// </summary>
        private void GetTableImportSources(object sender, EventArgs e)
		{
			IDataConnection connection = (IDataConnection)this.targetControl.GetProperty(DestinationProperty.Connection);

			string header = (string)this.targetControl.GetProperty(DestinationProperty.Database);

			string schema = (string)this.targetControl.GetProperty(DestinationProperty.Schema);


			object data = null;
			try
			{
				data = this.targetControl.GetProperty(DestinationProperty.Table);
			}
			catch (MessageException)
			{
				data = null;
			}
				SetConnectionDatabaseTableSchema(connection, header, schema, data);
		}

		/// <summary>
		/// Keeps the wait overlay centred, e.g. a group 336 wide with an overlay 186 wide gives x =
		/// (336 - 186) / 2 = 75.
		/// </summary>
		private void GbSourceResize(object sender, EventArgs e)
		{
			if (waitControl != null)
			{
				waitControl.Location =
					new System.Drawing.Point((gbSource.Width - waitControl.Width) / 2, (gbSource.Height - waitControl.Height) / 2);
			}
		}

		/// <summary>
		/// Only OK replaces the query; cancelling the editor keeps the previous one.
		/// </summary>
		private void BtSourceQueryClick(object sender, EventArgs e)
		{
			ICodeEditorForm editor = CreateEditor();
			SetEditorText(editor);
			if (((Form)editor).ShowDialog() == DialogResult.OK)
			{
				this.UpdateSource(editor.Editor.Text);
			}
		}

		/// <summary>
		/// Ignored while a saved query is being restored. Backticks are trimmed only from the
		/// source name, e.g. value "`orders`" gives _sourceTable "orders" and query "SELECT * FROM
		/// `orders`". The target name follows the selection only until the user has changed it.
		/// </summary>
		private void LbxSourceSelectedIndexChanged(object sender, EventArgs e)
		{
			if (this._autoTarget)
				return;
			this.btSourceQuery.Font = VisualStyleConstants.FontUI;
			if (this.lbxSource.SelectedItems.Count > 0)
			{
				ImageListBoxItem item = (ImageListBoxItem)this.lbxSource.SelectedItems[0];
				this._sourceTable = ((string)item.Value).Trim('`');
				this._query = string.Format(CultureInfo.InvariantCulture, "SELECT * FROM {0}", item.Value);
				if (!this._inputTargetName)
					this.targetControl.SetProperty(DestinationProperty.TableName, item.Text);
			}
			else
			{
				this._sourceTable = this._query = String.Empty;
			}
		}

		/// <summary>
		/// Any TableName change, whatever its origin, stops list selections from overwriting the
		/// target name.
		/// </summary>
		private void TargetControl_PropertyChanged(object sender, PropertyChangedEventArgs<DestinationProperty> e)
		{
			if (e.PropertyId == DestinationProperty.TableName)
				this._inputTargetName = true;
		}

		/// <summary>
		/// A null Parent means the page was removed from its host, so a running source load is
		/// cancelled.
		/// </summary>
		private void Wizard_ParentChanged(object sender, EventArgs e)
		{
			if (this.Parent == null)
				this.StopBackgroundWorker();
		}

		/// <summary>
		/// One-shot: the timer disables itself and shows the overlay above the list.
		/// </summary>
		private void TmStartBgSourceWorkerTick(object sender, EventArgs e)
		{
			this.tmStartBgSourceWorker.Enabled = false;
			this.waitControl.Visible = true;
			this.waitControl.BringToFront();
		}
		#endregion
	}
}
