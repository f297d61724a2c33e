/*
 * A wizard page where the user picks the source tables for a data export and sets options that
 * depend on the export format. The constructor builds the layout, creates the table destination
 * control in code and binds the options control to the wizard. LoadStateInternal picks one of two
 * layouts. When the wizard's data source is a DataTable or a name dictionary with a "Data" key,
 * only the options are shown; otherwise the table control is filled from the data source or a
 * connection. SaveState writes the checked tables back to the wizard before the options control
 * saves, and the control's events keep the options, the selected count and the remembered database
 * in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Devart.Common;

using Devart.SytaTor.DataExport;
using Devart.Shell;
using Devart.Shell.Wizards;
using Devart.Shell.UI;

using Wintellect.PowerCollections;

namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// Page for selection of the grid, database, and other options which 
    /// depend on export destination type.
    /// </summary>
    internal class TableSelectPage : Devart.Shell.Wizards.WizardPage
    {
        public TableSelectPage(IWizard wizard) 
            : base(wizard)
        {
            InitializeComponent();
            InitializeTableDestinationControl();

            // This overrides the Current value set in InitializeTableDestinationControl, so the
            // control lists both current and selected objects.
            tableDestinationControl1.ListContentType = ListContentTypes.Current | ListContentTypes.Selected;
            tableDestinationControl1.AllowCreation = false;

            // A wizard that is not a DataExportWizard throws InvalidCastException here. The field
            // must be set before Init and before any state is loaded, since every later member
            // reads it.
            _wizard = (DataExportWizard)wizard;

            this.destinationOptionsControl.Init(_wizard);
        }

        protected override bool CanContinue
        {
            get
            {
                bool retVal = base.CanContinue;

                if (retVal)
                {
                    // Table readiness matters only when the wizard has a data source; with a null
                    // DataSource this check passes.
                    retVal &= _wizard.DataSource == null || this.tableDestinationControl1.IsReady;
                }

                if (retVal)
                {
                    // For Google Sheets the options control's own check is skipped, so the page
                    // can continue whatever that control reports.
                    retVal &= this.destinationOptionsControl.CanContinue || _wizard.FormatItem.Format == FileFormats.GoogleSheets;
                }

                return retVal;
            }
        }

        /// <summary>
        /// For Google Sheets the base leave logic is replaced by awaiting the adapter's spreadsheet
        /// info. Cancellation and any exception from that call pass out of this method.
        /// </summary>
        public override async Task BeforeLeavePageAsync(CancellationToken cancellationToken)
        {
            if (_wizard.FormatItem.Format == FileFormats.GoogleSheets)
            {
                var info = await _wizard.GoogleAdapter.GetSpreadsheetInfoAsync(cancellationToken);
            }
            else
            {
                await base.BeforeLeavePageAsync(cancellationToken);
            }
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);

            // A dictionary qualifies only if it contains the "Data" key; any other dictionary
            // takes the table-selection layout.
            if (_wizard.DataSource is DataTable || 
                _wizard.DataSource is IDictionary<string, IList<string>> dictionary
                  && dictionary.ContainsKey("Data"))
            {
                pnTableDestinationControl.Visible = false;
                // Row 0 holds the now hidden panel, so it auto-sizes and the options row takes
                // 100% of the height, with 32 pixels of padding on every side.
                tlpLayout.RowStyles[0].SizeType = SizeType.AutoSize;
                tlpLayout.RowStyles[1].SizeType = SizeType.Percent;
                tlpLayout.RowStyles[1].Height = 100;
                tlpLayout.Padding = new Padding(32);
                // No table is selected in this layout, so the options control gets null as the
                // selected object.
                this.destinationOptionsControl.LoadToControls(reload, null);
            }
            else
            {
                // Restores the designer layout, in which the table row fills the page and the
                // options row auto-sizes.
                tlpLayout.RowStyles[0].SizeType = SizeType.Percent;
                tlpLayout.RowStyles[0].Height = 100;
                tlpLayout.RowStyles[1].SizeType = SizeType.AutoSize;
                pnTableDestinationControl.Visible = true;
                // The table control must be filled first, because the next line reads its first
                // selected object.
                SetGridDestinationControl(reload);
                this.destinationOptionsControl.LoadToControls(reload, tableDestinationControl1.GetFirstSelectedObject());
            }
        }

        /// <summary>
        /// The panel's layout is suspended while the control is configured and added, then resumed
        /// with an immediate layout pass. Both event handlers are attached here, once, for the
        /// page's lifetime.
        /// </summary>
        private void InitializeTableDestinationControl()
        {
            this.pnTableDestinationControl.SuspendLayout();
            this.tableDestinationControl1 = new TableDestinationControl(true);
            this.tableDestinationControl1.AllowChangeDatabase = true;
            this.tableDestinationControl1.AutoHeight = false;
            this.tableDestinationControl1.DbObjectsFilter = null;
            this.tableDestinationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableDestinationControl1.ListContentType = Devart.SytaTor.Controls.ListContentTypes.Current;
            this.tableDestinationControl1.Name = "tableDestinationControl";
            this.tableDestinationControl1.ShowConnections = true;
            this.tableDestinationControl1.ShowServerVersion = false;
            this.tableDestinationControl1.Size = new System.Drawing.Size(485, 315);
            this.tableDestinationControl1.TabIndex = 0;
            this.tableDestinationControl1.ShowConnectionButtons = false;
            this.tableDestinationControl1.ConnectionManagerShow += new EventHandler<EventArgs<bool>>(tableDestinationControl1_ConnectionManagerShow);
            this.tableDestinationControl1.PropertyChanged += new EventHandler<PropertyChangedEventArgs<DestinationProperty>>(tableDestinationControl1_PropertyChanged);
            this.pnTableDestinationControl.Controls.Add(this.tableDestinationControl1);
            this.pnTableDestinationControl.ResumeLayout(true);
        }

        /// <summary>
        /// On reload the control is rebuilt inside BeginInit/EndInit; otherwise only its object
        /// selection is refreshed. A non-empty table list supplies the connection, database and
        /// tables. Any other source falls back to the wizard's connection, then to one derived from
        /// its provider.
        /// </summary>
        private void SetGridDestinationControl(bool reload)
        {
            if (reload)
            {
                this.tableDestinationControl1.BeginInit();
                try
                {
                    IList<IDbTable> tables = this._wizard.DataSource as IList<IDbTable>;
                    if (tables == null || tables.Count == 0)
                    {
                        IDataConnection dataConnection = null;
                        if (_wizard.ConnectionSupport != null)
                        {
                            dataConnection = _wizard.ConnectionSupport.DataConnection;
                        }

                        if (dataConnection == null)
                        {
                            dataConnection = DataExportWizard.GetDataConnection(this._wizard.Provider);
                        }

                        tableDestinationControl1.SetProperty(DestinationProperty.DataConnection, dataConnection);
                        // Reached only on the fallback path, so multi-table import is enabled only
                        // when the data source is not a non-empty table list.
                        tableDestinationControl1.SetProperty(DestinationProperty.ImportToMultiTable, true);
                        
                        // Without a connection the control still needs a provider. An empty wizard
                        // provider GUID falls back to the first registered database provider
                        // service.
                        if (dataConnection == null)
                        {
                            Guid provider = _wizard.Provider;
                            if (provider == Guid.Empty)
                            {
                                provider = ServiceManager.GetService<IDatabaseProviderService>()[0].Guid;
                            }

                            tableDestinationControl1.SetProperty(DestinationProperty.WorkingProvider, provider);
                        }

                        // The database comes from the first dictionary entry whose list is
                        // non-empty: that list's first name is split by the provider's name
                        // converter and the first part is kept. If no entry has names, null is
                        // still set as the database.
                        if (this._wizard.DataSource is IDictionary<string, IList<string>> dataSource)
                        {
                            string database = null;
                            foreach (var pair in dataSource)
                            {
                                if (pair.Value != null && pair.Value.Count > 0)
                                {
                                    database = ServiceManager.GetContainer(dataConnection != null ? dataConnection.Provider : _wizard.Provider)
                                        .Resolve<ISchemaObjectNameConverter>()
                                        .Split(pair.Value[0], true)[0];
                                    break;
                                }
                            }
                            tableDestinationControl1.SetProperty(DestinationProperty.Database, database);
                            tableDestinationControl1.SetProperty(DestinationProperty.DbObject, dataSource);
                        }
                        else
                        {
                            // This value is the one stored by
                            // tableDestinationControl1_PropertyChanged, so a reload restores the
                            // database the user last picked.
                            string database = this._wizard.GetProperty("WizardPropertyDatabase") as string;
                            if (!string.IsNullOrEmpty(database))
                            {
                                tableDestinationControl1.SetProperty(DestinationProperty.Database, database);
                            }

                            tableDestinationControl1.SetProperty(DestinationProperty.DbObject, this._wizard.GetDbObjectNameFromFileName());
                        }

                        // Returning inside try still runs the finally block, so EndInit and
                        // MakeSelectedVisible run on every reload path.
                        return;
                    }

                    // All tables are taken to share the first table's connection, and its Owner is
                    // used as the database.
                    tableDestinationControl1.SetProperty(DestinationProperty.DataConnection, tables[0].ConnectionSupport.DataConnection);
                    tableDestinationControl1.SetProperty(DestinationProperty.Database, tables[0].Owner);
                    tableDestinationControl1.SetProperty(DestinationProperty.DbObject, tables);
                }
                finally
                {
                    tableDestinationControl1.EndInit();
                    tableDestinationControl1.MakeSelectedVisible();
                }

                return;
            }

            {
                // On the non-reload path only the selection is refreshed, falling back to the
                // object name derived from the file name.
                IList<IDbTable> tables = this._wizard.DataSource as IList<IDbTable>;
                if (tables == null || tables.Count == 0)
                {
                    tableDestinationControl1.SetProperty(DestinationProperty.DbObject, this._wizard.GetDbObjectNameFromFileName());
                }
                else
                {
                    tableDestinationControl1.SetProperty(DestinationProperty.DbObject, tables);
                }

                tableDestinationControl1.MakeSelectedVisible();
            }
        }

        public override void SaveState()
        {
            // The checked tables must reach the wizard before the options control and the base
            // page save their state.
            TablesSelectionChanged();
            destinationOptionsControl.SaveState();
            base.SaveState();
        }

        private void TablesSelectionChanged()
        {
            // Control.Visible is false while its parent panel is hidden, so in the options-only
            // layout nothing is written back.
            if (this.tableDestinationControl1.Visible)
            {
                // Each checked object is cast to IDbTable; an object that is not a table throws
                // InvalidCastException.
                IList<IDbTable> checkedTables = new List<IDbTable>(
                    Algorithms.Convert((IList<IDbObject>)this.tableDestinationControl1.GetProperty(DestinationProperty.DbObject), delegate(IDbObject t)
                    {
                        return (IDbTable)t;
                    }));

                IList<IDbTable> selectedTables = _wizard.DataSource as IList<IDbTable>;
                // An unchanged selection leaves the data source, mappings and sequence untouched.
                if (selectedTables != null && checkedTables != null &&
                    Algorithms.EqualCollections(checkedTables, selectedTables))
                {
                    return;
                }

                if (!ServiceManager.Features.IsAvailable("DataExportLimitedRows"))
                {
                    // When a name dictionary describes the same tables as the checked list, the
                    // dictionary is swapped for the table list. Mappings copied before the swap
                    // are written back after it, a mapping check is requested and ChangeSequence
                    // is not called.
                    if (_wizard.DataSource is IDictionary<string, IList<string>> TableNames &&
                        Export.AreDataSourcesEqual(checkedTables, TableNames))
                    {
                        DataExportMap map = null;
                        if (_wizard.Export.IsMappingsCreated)
                        {
                            map = new DataExportMap();
                            map.AddRange(_wizard.Export.Mappings);
                        }

                        _wizard.DataSource = checkedTables;

                        if (map != null)
                        {
                            _wizard.Export.Mappings.Clear();
                            _wizard.Export.Mappings.AddRange(map);
                            _wizard.TableActionsRequired = TableActions.CheckMapping;
                        }
                        return;
                    }
                }

                if (checkedTables != null && checkedTables.Count > 0)
                {
                    // The wizard's connection follows the first checked table; an empty selection
                    // keeps the previous connection.
                    _wizard.ConnectionSupport = checkedTables[0].ConnectionSupport;
                }
                _wizard.DataSource = checkedTables;
                // ChangeSequence runs after DataSource is replaced, so the wizard's later steps
                // see the new tables.
                _wizard.ChangeSequence();
            }
        }

        private void tableDestinationControl1_PropertyChanged(object sender, PropertyChangedEventArgs<DestinationProperty> args)
        {
            // Events that arrive while IsLoading is true are ignored.
            if (!IsLoading)
            {
                if (args.PropertyId == DestinationProperty.DbObject)
                {
                    // A selection change refreshes the options for the first selected object,
                    // updates the wizard's table count and sets CheckFileName.
                    destinationOptionsControl.RenewControls(tableDestinationControl1.GetFirstSelectedObject(), tableDestinationControl1.SelectedCount);
                    _wizard.UpdateSelectedTableCount(tableDestinationControl1.SelectedCount);
                    _wizard.CheckFileName = true;
                }
                else if (args.PropertyId == DestinationProperty.Database)
                {
                    // Remembered under the same key that SetGridDestinationControl reads on
                    // reload.
                    _wizard.SetProperty("WizardPropertyDatabase", tableDestinationControl1.GetProperty(DestinationProperty.Database));
                }
            }
        }

        private void tableDestinationControl1_ConnectionManagerShow(object sender, EventArgs<bool> args)
        {
            // True suspends the wizard's connection tracking and false resumes it, so calls arrive
            // in pairs around the connection manager.
            if (args.Value)
            {
                this._wizard.SuppressConnectionTracking();
            }
            else
            {
                this._wizard.ResumeConnectionTracking();
            }
        }

        private void InitializeComponent()
        {
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.destinationOptionsControl = new ExportDestinationOptionsControl();
            this.pnTableDestinationControl = new DevExpress.XtraEditors.PanelControl();
            this.tlpLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 1;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.Controls.Add(this.destinationOptionsControl, 0, 1);
            this.tlpLayout.Controls.Add(this.pnTableDestinationControl, 0, 0);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(8, 8);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 2;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.Size = new System.Drawing.Size(484, 362);
            this.tlpLayout.TabIndex = 2;
            // 
            // destinationOptionsControl
            // 
            this.destinationOptionsControl.AutoSize = true;
            this.destinationOptionsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.destinationOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.destinationOptionsControl.Location = new System.Drawing.Point(0, 295);
            this.destinationOptionsControl.Margin = new System.Windows.Forms.Padding(0);
            this.destinationOptionsControl.Name = "destinationOptionsControl";
            this.destinationOptionsControl.ScaleControls = true;
            this.destinationOptionsControl.Size = new System.Drawing.Size(484, 67);
            this.destinationOptionsControl.TabIndex = 1;
            this.destinationOptionsControl.UseCustomActiveControlTracking = false;
            // 
            // pnTableDestinationControl
            // 
            this.pnTableDestinationControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnTableDestinationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnTableDestinationControl.Location = new System.Drawing.Point(0, 0);
            this.pnTableDestinationControl.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.pnTableDestinationControl.Name = "pnTableDestinationControl";
            this.pnTableDestinationControl.Size = new System.Drawing.Size(484, 287);
            this.pnTableDestinationControl.TabIndex = 2;
            // 
            // TableSelectPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tlpLayout);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "TableSelectPage";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(500, 378);
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
            this.ResumeLayout(false);
        }

        private TableLayoutPanel tlpLayout;
        /// <summary>
        /// Created in InitializeTableDestinationControl rather than InitializeComponent, so the
        /// constructor must call that method before any member uses this field.
        /// </summary>
        private TableDestinationControl tableDestinationControl1;
        private ExportDestinationOptionsControl destinationOptionsControl;
        private PanelControl pnTableDestinationControl;
        private DataExportWizard _wizard;
    }
}
