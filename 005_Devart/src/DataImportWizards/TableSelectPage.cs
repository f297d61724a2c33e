/*
 * A data export wizard page where the user picks source tables or views in a database tree and
 * sets destination file options below it. LoadStateInternal hides the tree when the wizard's
 * DataSource is a DataTable or a dictionary with a "Data" key; otherwise it fills the tree from
 * the wizard's data source, connection and provider. SaveState writes the chosen tables back as
 * the new DataSource, then lets the options control apply its settings. Events from the tree keep
 * the options, the expected result count and the stored database name in step with the user's
 * selection.
 */
namespace DataImportWizards
{
	using Devart.SytaTor;
	using Devart.SytaTor.DataExport;
	using Devart.SytaTor.Wizards;
	using Devart.Shell;
	using Devart.Shell.Wizards;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using Wintellect.PowerCollections;

	internal class TableSelectPage : WizardPage
	{
		private TableDestinationControl tableDestinationControl;

		private ExportDestinationOptionsControl destinationOptionsControl;

		private TableLayoutPanel tlpLayout;

		private PanelControl pnTableDestinationControl;

		private DataExportWizard exportWizard;

		/// <summary>
		/// Beyond the base check, the tree must be ready whenever a DataSource exists, and the
		/// destination file name must be valid unless the format is Google Sheets, for which the
		/// name is not checked.
		/// </summary>
		protected override bool CanContinue
		{
			get
			{
				bool result = base.CanContinue;
				if (result)
				{
					result &= exportWizard.DataSource == null || tableDestinationControl.IsReady;
				}
				if (result)
				{
					result &= (destinationOptionsControl.IsFileNameValid() || exportWizard.GetFormatItem().Format == FileFormats.GoogleSheets);
				}
				return result;
			}
		}

		public TableSelectPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			InitializeDestinationControl();
			tableDestinationControl.ListContentType = ListContentTypes.Table | ListContentTypes.View;
			tableDestinationControl.AllowCreation = false;
			exportWizard = (DataExportWizard)wizard;
			destinationOptionsControl.Initialize(exportWizard);
		}

		public override async Task BeforeLeavePageAsync(CancellationToken cancellationToken)
		{
			// For Google Sheets, spreadsheet information is fetched before leaving, and the base
			// leave handling does not run.
			if (exportWizard.GetFormatItem().Format == FileFormats.GoogleSheets)
			{
				await exportWizard.GetGoogleAdapter().GetSpreadsheetInfoAsync(cancellationToken);
			}
			else
			{
				await base.BeforeLeavePageAsync(cancellationToken);
			}
		}

		protected override void LoadStateInternal(bool firstLoad)
		{
			base.LoadStateInternal(firstLoad);
			// A DataTable, or a dictionary with a "Data" key, is not chosen from database objects,
			// so the tree is hidden and the options row takes all the height.
			bool flag = exportWizard.DataSource is DataTable;
			if (!flag)
			{
				IDictionary<string, IList<string>> dictionary = exportWizard.DataSource as IDictionary<string, IList<string>>;
				flag = (dictionary != null && dictionary.ContainsKey("Data"));
			}
			if (flag)
			{
				pnTableDestinationControl.Visible = false;
				tlpLayout.RowStyles[0].SizeType = SizeType.AutoSize;
				tlpLayout.RowStyles[1].SizeType = SizeType.Percent;
				tlpLayout.RowStyles[1].Height = 100f;
				tlpLayout.Padding = new Padding(32);
				destinationOptionsControl.RefreshFromWizard(firstLoad, null);
				return;
			}
			// Otherwise the tree row takes all spare height and the options row sizes to its
			// content.
			tlpLayout.RowStyles[0].SizeType = SizeType.Percent;
			tlpLayout.RowStyles[0].Height = 100f;
			tlpLayout.RowStyles[1].SizeType = SizeType.AutoSize;
			pnTableDestinationControl.Visible = true;
			LoadSelection(firstLoad);
			// Options are refreshed after LoadSelection so that they see the first object it
			// selected.
			destinationOptionsControl.RefreshFromWizard(firstLoad, tableDestinationControl.GetFirstSelectedObject());
		}

		private void InitializeDestinationControl()
		{
			pnTableDestinationControl.SuspendLayout();
			// Built in code after InitializeComponent, because the panel that receives it must
			// already exist; the constructor later widens ListContentType to tables and views.
			tableDestinationControl = new TableDestinationControl(true);
			tableDestinationControl.AllowChangeDatabase = true;
			tableDestinationControl.AutoHeight = false;
			tableDestinationControl.DbObjectsFilter = null;
			tableDestinationControl.Dock = DockStyle.Fill;
			tableDestinationControl.ListContentType = ListContentTypes.Table;
			tableDestinationControl.Name = "tableDestinationControl";
			tableDestinationControl.ShowConnections = true;
			tableDestinationControl.ShowServerVersion = false;
			tableDestinationControl.Size = new Size(485, 315);
			tableDestinationControl.TabIndex = 0;
			tableDestinationControl.ShowConnectionButtons = false;
			tableDestinationControl.ConnectionManagerShow += OnConnectionManagerShow;
			// PropertyChanged drives OnDestinationPropertyChanged, which ignores changes while the
			// page is loading.
			tableDestinationControl.PropertyChanged += OnDestinationPropertyChanged;
			pnTableDestinationControl.Controls.Add(tableDestinationControl);
			pnTableDestinationControl.ResumeLayout(performLayout: true);
		}

		private void LoadSelection(bool firstLoad)
		{
			// On the first load the whole tree state is set between BeginInit and EndInit; later
			// loads only reset the selection.
			if (firstLoad)
			{
				tableDestinationControl.BeginInit();
				try
				{
					IList<IDbTable> list = exportWizard.DataSource as IList<IDbTable>;
					// Without a table list, the connection comes from the wizard's
					// ConnectionSupport and then from its provider. If neither yields one, the
					// tree gets a provider instead, falling back to the first registered database
					// provider when the wizard's provider is Guid.Empty.
					if (list == null || list.Count == 0)
					{
						IDataConnection dataConnection = null;
						if (exportWizard.ConnectionSupport != null)
						{
							dataConnection = exportWizard.ConnectionSupport.DataConnection;
						}
						if (dataConnection == null)
						{
							dataConnection = DataExportWizard.GetConnectionForProvider(exportWizard.Provider);
						}
						tableDestinationControl.SetProperty(DestinationProperty.Connection, dataConnection);
						tableDestinationControl.SetProperty(DestinationProperty.ForcedConnectionSwitch, true);
						if (dataConnection == null)
						{
							Guid guid = exportWizard.Provider;
							if (guid == Guid.Empty)
							{
								guid = ServiceManager.GetService<IDatabaseProviderService>()[0].Guid;
							}
							tableDestinationControl.SetProperty(DestinationProperty.Provider, guid);
						}
						// For a dictionary source, the owner is the first part of the first name
						// in the first non-empty list, split by the provider's name converter; if
						// every list is empty, the owner is set to null.
						IDictionary<string, IList<string>> dictionary = exportWizard.DataSource as IDictionary<string, IList<string>>;
						if (dictionary != null)
						{
							string str = null;
							foreach (KeyValuePair<string, IList<string>> item in dictionary)
							{
								if (item.Value != null && item.Value.Count > 0)
								{
									str = ServiceManager.GetContainer((dataConnection != null) ? dataConnection.Provider : exportWizard.Provider).Resolve<ISchemaObjectNameConverter>().Split(item.Value[0], true, false)[0];
									break;
								}
							}
							tableDestinationControl.SetProperty(DestinationProperty.Owner, str);
							tableDestinationControl.SetProperty(DestinationProperty.SelectedObjects, dictionary);
						}
						else
						{
							// The database stored under "WizardPropertyDatabase" by
							// OnDestinationPropertyChanged becomes the owner, and the selection is
							// derived from the destination file name.
							string text = exportWizard.GetProperty("WizardPropertyDatabase") as string;
							if (!string.IsNullOrEmpty(text))
							{
								tableDestinationControl.SetProperty(DestinationProperty.Owner, text);
							}
							tableDestinationControl.SetProperty(DestinationProperty.SelectedObjects, exportWizard.GetDbObjectNameFromFileName());
						}
					}
					else
					{
						// The first table's connection and owner are used for the whole list.
						tableDestinationControl.SetProperty(DestinationProperty.Connection, list[0].ConnectionSupport.DataConnection);
						tableDestinationControl.SetProperty(DestinationProperty.Owner, list[0].Owner);
						tableDestinationControl.SetProperty(DestinationProperty.SelectedObjects, list);
					}
				}
				finally
				{
					// Runs even if setting a property throws, so the tree always leaves init mode
					// and scrolls to the selection.
					tableDestinationControl.EndInit();
					tableDestinationControl.MakeSelectedVisible();
				}
				return;
			}
			IList<IDbTable> sourceTables = exportWizard.DataSource as IList<IDbTable>;
			if (sourceTables == null || sourceTables.Count == 0)
			{
				tableDestinationControl.SetProperty(DestinationProperty.SelectedObjects, exportWizard.GetDbObjectNameFromFileName());
			}
			else
			{
				tableDestinationControl.SetProperty(DestinationProperty.SelectedObjects, sourceTables);
			}
			tableDestinationControl.MakeSelectedVisible();
		}

		public override void SaveState()
		{
			// The selection is stored before the options are applied to the wizard, and the base
			// save runs last.
			StoreSelection();
			destinationOptionsControl.ApplyToWizard();
			base.SaveState();
		}

		private void StoreSelection()
		{
			// Skipped when the tree is hidden, so DataTable and "Data" sources are kept as they
			// are.
			if (tableDestinationControl.Visible)
			{
				IList<IDbTable> selectedTables = new List<IDbTable>(Algorithms.Convert((IList<IDbObject>)tableDestinationControl.GetProperty(DestinationProperty.SelectedObjects), (IDbObject t) => (IDbTable)t));
				IList<IDbTable> sourceTables = exportWizard.DataSource as IList<IDbTable>;
				// Nothing changes when the selection equals a DataSource that is already a table
				// list.
				if (sourceTables == null || selectedTables == null || !Algorithms.EqualCollections(selectedTables, sourceTables))
				{
					if (!ServiceManager.Features.IsAvailable("DataExportLimitedRows"))
					{
						// If the current dictionary source matches the selection by
						// Export.AreDataSourcesEqual, only the DataSource object is replaced.
						// Existing mappings are copied before the assignment and put back after
						// it, mapping state becomes Preserve, and ChangeSequence is not called.
						IDictionary<string, IList<string>> dictionary = exportWizard.DataSource as IDictionary<string, IList<string>>;
						if (dictionary != null && Export.AreDataSourcesEqual(selectedTables, dictionary))
						{
							DataExportMap dataExportMap = null;
							if (exportWizard.Export.IsMappingsCreated)
							{
								dataExportMap = new DataExportMap();
								dataExportMap.AddRange(exportWizard.Export.Mappings);
							}
							exportWizard.DataSource = selectedTables;
							if (dataExportMap != null)
							{
								exportWizard.Export.Mappings.Clear();
								exportWizard.Export.Mappings.AddRange(dataExportMap);
								exportWizard.SetMappingState(ColumnLoadMode.Preserve);
							}
							return;
						}
					}
					// Otherwise the wizard's connection follows the first selected table, and
					// ChangeSequence is called once the new DataSource is set.
					if (selectedTables != null && selectedTables.Count > 0)
					{
						exportWizard.ConnectionSupport = selectedTables[0].ConnectionSupport;
					}
					exportWizard.DataSource = selectedTables;
					exportWizard.ChangeSequence();
				}
			}
		}

		private void OnDestinationPropertyChanged(object sender, PropertyChangedEventArgs<DestinationProperty> e)
		{
			// Changes made by LoadSelection during loading are ignored, so they are not echoed
			// back into the wizard.
			if (!base.IsLoading)
			{
				if (e.PropertyId == DestinationProperty.SelectedObjects)
				{
					// A selection change refreshes the options for the first selected object and
					// the count, sets the wizard's forced result count to that count, and turns on
					// file name checking.
					destinationOptionsControl.RefreshOptionsForObject(tableDestinationControl.GetFirstSelectedObject(), tableDestinationControl.SelectedCount);
					exportWizard.SetForcedResultCount(tableDestinationControl.SelectedCount);
					exportWizard.CheckFileName = true;
				}
				else if (e.PropertyId == DestinationProperty.Owner)
				{
					// The owner is saved under "WizardPropertyDatabase", which the next first load
					// reads back.
					exportWizard.SetProperty("WizardPropertyDatabase", tableDestinationControl.GetProperty(DestinationProperty.Owner));
				}
			}
		}

		private void OnConnectionManagerShow(object sender, Devart.Shell.EventArgs<bool> e)
		{
			// Connection tracking is suspended while Value is true, meaning the connection manager
			// is showing, and resumed when Value is false.
			if (e.Value)
			{
				exportWizard.SuppressConnectionTracking();
			}
			else
			{
				exportWizard.ResumeConnectionTracking();
			}
		}

		/// <summary>
		/// Two rows: row 0 holds the tree panel and row 1 the options control; LoadStateInternal
		/// later changes which row stretches.
		/// </summary>
		private void InitializeComponent()
		{
			tlpLayout = new TableLayoutPanel();
			destinationOptionsControl = new ExportDestinationOptionsControl();
			pnTableDestinationControl = new PanelControl();
			tlpLayout.SuspendLayout();
			this.SuspendLayout();
			tlpLayout.ColumnCount = 1;
			tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tlpLayout.Controls.Add(destinationOptionsControl, 0, 1);
			tlpLayout.Controls.Add(pnTableDestinationControl, 0, 0);
			tlpLayout.Dock = DockStyle.Fill;
			tlpLayout.Location = new Point(8, 8);
			tlpLayout.Name = "tlpLayout";
			tlpLayout.RowCount = 2;
			tlpLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tlpLayout.RowStyles.Add(new RowStyle());
			tlpLayout.Size = new Size(484, 362);
			tlpLayout.TabIndex = 2;
			destinationOptionsControl.AutoSize = true;
			destinationOptionsControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			destinationOptionsControl.Dock = DockStyle.Fill;
			destinationOptionsControl.Location = new Point(0, 295);
			destinationOptionsControl.Margin = new Padding(0);
			destinationOptionsControl.Name = "destinationOptionsControl";
			destinationOptionsControl.ScaleControls = true;
			destinationOptionsControl.Size = new Size(484, 67);
			destinationOptionsControl.TabIndex = 1;
			destinationOptionsControl.UseCustomActiveControlTracking = false;
			pnTableDestinationControl.BorderStyle = BorderStyles.NoBorder;
			pnTableDestinationControl.Dock = DockStyle.Fill;
			pnTableDestinationControl.Location = new Point(0, 0);
			pnTableDestinationControl.Margin = new Padding(0, 0, 0, 8);
			pnTableDestinationControl.Name = "pnTableDestinationControl";
			pnTableDestinationControl.Size = new Size(484, 287);
			pnTableDestinationControl.TabIndex = 2;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.Controls.Add(tlpLayout);
			base.Location = new Point(0, 0);
			base.Name = "TableSelectPage";
			base.Padding = new Padding(8);
			base.Size = new Size(500, 378);
			tlpLayout.ResumeLayout(false);
			tlpLayout.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
