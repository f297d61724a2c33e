/*
 * A wizard page where the user picks either an existing table in the export target or a new table
 * name. On its first load it reads the Access or ODBC format options from the DataExportWizard.
 * When the target can hold tables, it fetches their names on a BackgroundWorker. A 500 ms one-shot
 * timer shows the wait control only if loading takes longer than that. The completion handler
 * fills the list, preselects a table matching the name box, and sets the radio choice. SaveState
 * writes CreateTable and the table name back to the wizard, and MultipleResults disables every
 * choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.SytaTor;
using Devart.SytaTor.DataExport.Access;
using Devart.SytaTor.DataExport.Odbc;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;

namespace DataImportWizards
{
	internal class TargetTablePage : WizardPage
	{
		#region Fields

		private Devart.Shell.Controls.WaitControl waitControl;
		private BackgroundWorker backgroundWorker;
		private Timer timer;
		private CheckEdit rbTable;
		private CheckEdit rbNewTable;
		private ImageListBoxWithFilter lbxTables;
		private TextEdit edNewTableName;
		private DataExportWizard exportWizard;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tlpLayout;
		private int tableImageIndex = -1;


		#endregion


		#region Constructor

		public TargetTablePage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			SetTexts();

			// The wait control is placed over the table list; it stays hidden until timer_Tick
			// shows it.
			this.waitControl = Devart.Shell.Controls.WaitControl.PlaceStandardWaitControl(this.lbxTables, CommonServicesSR.PleaseWait);

			IImageRepository imageRepository = ServiceManager.TryGetService<IImageRepository>();
			if (imageRepository != null)
			{
				// Without an image repository, tableImageIndex stays -1 for every list item.
				this.tableImageIndex = imageRepository.GetImageIndex(1009 /*TableIcon*/);
				this.lbxTables.ImageList = ServiceManager.Images.ImageList;
			}

			// Throws InvalidCastException if the hosting wizard is not a DataExportWizard.
			this.exportWizard = (DataExportWizard)base.Wizard;
		}


		#endregion


		#region Overrides

		protected override void Dispose(bool disposing)
		{
			// Clearing the worker here makes a later completion skip all UI updates on this page.
			CancelAsyncWork();

			base.Dispose(disposing);
		}


		#endregion


		#region Methods

		/// <summary>
		/// If "existing table" is checked but nothing is selected, tableName stays null and
		/// newTable stays true.
		/// </summary>
		public override void SaveState()
		{
			base.SaveState();

			String tableName = null;
			Boolean newTable = true;
			if (this.rbTable.Checked)
			{
				Devart.Shell.Controls.ImageListBoxItem item = this.lbxTables.SelectedItem;
				if (item != null)
				{
					tableName = (String) item.Value;
					newTable = false;
				}
			}
			else
				tableName = this.edNewTableName.Text;

			Boolean optionsChanged = false;
			// Any format other than Access is treated as ODBC options.
			if (this.exportWizard.Export.ExportFormat == FileFormats.Access)
			{
				AccessOptions options = (AccessOptions) this.exportWizard.Export.FormatOptions;
				optionsChanged = options.CreateTable != newTable;
				options.CreateTable = newTable;
			}
			else
			{
				OdbcOptions options = (OdbcOptions) this.exportWizard.Export.FormatOptions;
				optionsChanged = options.CreateTable != newTable;
				options.CreateTable = newTable;
			}
			// The wizard is notified only when CreateTable actually flips, for example from true
			// to false.
			if (optionsChanged)
				this.exportWizard.OnTargetTableChanged();

			this.exportWizard.SetProperty("WizardPropertyTableName", tableName);
		}


		/// <summary>
		/// All work happens on the first load only; later visits keep the controls as the user left
		/// them.
		/// </summary>
		protected override void LoadStateInternal(Boolean firstTime)
		{
			base.LoadStateInternal(firstTime);

			if (firstTime)
			{
				if (!this.exportWizard.IsTableSelectionDone())
				{
					this.exportWizard.SetTableSelectionDone(true);
					UpdateButtons();
				}

				// The stored name fills the new-name box and is also matched against the loaded
				// table names to preselect one.
				this.edNewTableName.Text = this.exportWizard.GetProperty("WizardPropertyTableName") as String;

				this.lbxTables.Clear();
				Boolean exportingToFile = false;
				if (this.exportWizard.Export.ExportFormat == FileFormats.Access)
				{
					AccessOptions options = this.exportWizard.Export.FormatOptions as AccessOptions;
					// For Access, tables are listed only when Path names a file that exists;
					// otherwise "new table" is forced on.
					if (!String.IsNullOrEmpty(options.Path) && System.IO.File.Exists(options.Path))
						exportingToFile = true;

					this.rbNewTable.Checked = options.CreateTable || !exportingToFile;
				}
				else
				{
					// ODBC targets always load their table list.
					exportingToFile = true;
					this.rbNewTable.Checked = ((OdbcOptions) this.exportWizard.Export.FormatOptions).CreateTable;
				}
				if (exportingToFile)
				{
					this.rbTable.Enabled = this.lbxTables.Enabled = false;
					this.CreateBackgroungWorker();
					// The timer starts before the worker, so the wait control appears only if
					// loading outlasts the 500 ms interval.
					this.timer.Enabled = true;
					this.backgroundWorker.RunWorkerAsync();
				}
				else
				{
					this.rbTable.Enabled = this.lbxTables.Enabled = false;
				}
				if (this.exportWizard.MultipleResults)
				{
					this.lbxTables.Enabled = this.edNewTableName.Enabled = this.rbTable.Enabled = this.rbNewTable.Enabled = false;
				}
			}
		}

		/// <summary>
		/// A fresh worker is created on each call, so the completion handler can tell the current
		/// worker from older ones.
		/// </summary>
		private void CreateBackgroungWorker()
		{
			this.backgroundWorker = new BackgroundWorker();
			this.backgroundWorker.DoWork += new DoWorkEventHandler(this.LoadTableNames_DoWork);
			this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.LoadTableNames_RunWorkerCompleted);
			this.backgroundWorker.WorkerSupportsCancellation = true;
		}

		private void CancelAsyncWork()
		{
			// CancelAsync only requests cancellation; dropping the reference is what makes the
			// completion handler ignore this worker.
			if (this.backgroundWorker != null && this.backgroundWorker.IsBusy)
			{
				this.backgroundWorker.CancelAsync();
				this.backgroundWorker = null;
			}
		}

		private void UpdateState()
		{
			// Multiple results rule out choosing a single table, so every control is disabled.
			if (this.exportWizard.MultipleResults)
			{
				this.rbTable.Enabled = this.rbNewTable.Enabled = this.lbxTables.Enabled = this.edNewTableName.Enabled = false;
				return;
			}

			this.rbTable.Enabled = this.rbNewTable.Enabled = true;

			this.lbxTables.Enabled = this.rbTable.Checked;
			this.edNewTableName.Enabled = this.rbNewTable.Checked;
		}


		#endregion


		#region Methods: Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.rbTable = new CheckEdit();
			this.lbxTables = new ImageListBoxWithFilter();
			this.rbNewTable = new CheckEdit();
			this.edNewTableName = new TextEdit();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize) (this.rbTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.rbTable.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.rbNewTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.rbNewTable.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.edNewTableName)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.edNewTableName.Properties)).BeginInit();
			this.tlpLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbTable
			// 
			this.rbTable.EditValue = true;
			this.rbTable.Enabled = false;
			this.rbTable.Location = new System.Drawing.Point(0, 0);
			this.rbTable.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.rbTable.Name = "rbTable";
			this.rbTable.Properties.AutoWidth = true;
			this.rbTable.Properties.Caption = "E&xisting table";
			this.rbTable.Properties.CheckStyle = global::DevExpress.XtraEditors.Controls.CheckStyles.Standard;
			this.rbTable.Properties.RadioGroupIndex = 0;
			this.rbTable.Size = new System.Drawing.Size(86, 19);
			this.rbTable.TabIndex = 1;
			this.rbTable.CheckedChanged += new EventHandler(this.RadioButtons_CheckedChanged);
			// 
			// lbxTables
			// 
			this.lbxTables.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lbxTables.Enabled = false;
			this.lbxTables.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.lbxTables.ForceSelectionOnFocus = false;
			this.lbxTables.HorizontalScrollbar = true;
			this.lbxTables.ImageList = null;
			this.lbxTables.Location = new System.Drawing.Point(16, 23);
			this.lbxTables.Margin = new System.Windows.Forms.Padding(16, 0, 0, 8);
			this.lbxTables.MinimumSize = new System.Drawing.Size(50, 100);
			this.lbxTables.Name = "lbxTables";
			this.lbxTables.ScaleControls = true;
			this.lbxTables.SelectedIndex = -1;
			this.lbxTables.SelectionMode = System.Windows.Forms.SelectionMode.One;
			this.lbxTables.Size = new System.Drawing.Size(528, 291);
			this.lbxTables.TabIndex = 3;
			this.lbxTables.UseCustomActiveControlTracking = false;
			// 
			// rbNewTable
			// 
			this.rbNewTable.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.rbNewTable.Enabled = false;
			this.rbNewTable.Location = new System.Drawing.Point(0, 322);
			this.rbNewTable.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.rbNewTable.Name = "rbNewTable";
			this.rbNewTable.Properties.AutoWidth = true;
			this.rbNewTable.Properties.Caption = "New &table";
			this.rbNewTable.Properties.CheckStyle = global::DevExpress.XtraEditors.Controls.CheckStyles.Standard;
			this.rbNewTable.Properties.RadioGroupIndex = 0;
			this.rbNewTable.Size = new System.Drawing.Size(70, 19);
			this.rbNewTable.TabIndex = 2;
			this.rbNewTable.TabStop = false;
			this.rbNewTable.CheckedChanged += new EventHandler(this.RadioButtons_CheckedChanged);
			// 
			// edNewTableName
			// 
			this.edNewTableName.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.edNewTableName.Enabled = false;
			this.edNewTableName.Location = new System.Drawing.Point(16, 345);
			this.edNewTableName.Margin = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this.edNewTableName.Name = "edNewTableName";
			this.edNewTableName.Size = new System.Drawing.Size(528, 20);
			this.edNewTableName.TabIndex = 4;
			// 
			// timer
			// 
			this.timer.Interval = 500;
			this.timer.Tick += new EventHandler(this.timer_Tick);
			// 
			// tlpLayout
			// 
			this.tlpLayout.ColumnCount = 1;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.Controls.Add(this.rbTable, 0, 0);
			this.tlpLayout.Controls.Add(this.edNewTableName, 0, 3);
			this.tlpLayout.Controls.Add(this.rbNewTable, 0, 2);
			this.tlpLayout.Controls.Add(this.lbxTables, 0, 1);
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpLayout.Location = new System.Drawing.Point(8, 8);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 4;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.Size = new System.Drawing.Size(544, 365);
			this.tlpLayout.TabIndex = 5;
			// 
			// DataExportTargetTablePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpLayout);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "DataExportTargetTablePage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(560, 381);
			((System.ComponentModel.ISupportInitialize) (this.rbTable.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.rbTable)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.rbNewTable.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.rbNewTable)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.edNewTableName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.edNewTableName)).EndInit();
			this.tlpLayout.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void SetTexts()
		{
			this.rbTable.Properties.Caption = DataExportImportRes.DataExportTargetTablePage_rbTable_Properties_Caption;
			this.rbNewTable.Properties.Caption = DataExportImportRes.DataExportTargetTablePage_rbNewTable_Properties_Caption;
		}


		#endregion


		#region Event Handlers

		private void RadioButtons_CheckedChanged(Object sender, EventArgs args)
		{
			// The list is editable only under "existing table", and the name box only under "new
			// table".
			this.rbTable.Enabled = this.rbNewTable.Enabled = true;
			this.lbxTables.Enabled = this.rbTable.Checked;
			this.edNewTableName.Enabled = this.rbNewTable.Checked;
		}

		private void LoadTableNames_DoWork(Object sender, DoWorkEventArgs args)
		{
			try
			{
				// The result must be an IDictionary<String, String> for the completion handler to
				// use it. An OperationCanceledException is reported as a cancellation rather than
				// an error.
				args.Result = this.exportWizard.GetProviderAdapter().Tables;
			}
			catch (OperationCanceledException)
			{
				args.Cancel = true;
			}
		}

		private void LoadTableNames_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs args)
		{
			BackgroundWorker worker = (BackgroundWorker) sender;
			// Results from a worker that was cancelled or replaced are ignored.
			if (worker == this.backgroundWorker)
			{
				this.timer.Enabled = false;
				this.waitControl.Visible = false;

				// The controls are updated only if the user is still on this page.
				if (this.Wizard.CurrentPage == this)
				{
					if (args.Error == null && !args.Cancelled)
					{
						IDictionary<String, String> names = args.Result as IDictionary<String, String>;
						if (names != null)
						{
							this.lbxTables.BeginUpdate();
							try
							{
								Int32 selectedIndex = -1;
								IList<ImageListBoxItem> items = new List<ImageListBoxItem>();
								foreach (KeyValuePair<String, String> pair in names)
								{
									// Only the first match counts: if the name box holds "Orders"
									// and the second pair has key or value "Orders", selectedIndex
									// becomes 1.
									if (selectedIndex == -1)
									{
										if (String.CompareOrdinal(this.edNewTableName.Text, pair.Key) == 0 || String.CompareOrdinal(this.edNewTableName.Text, pair.Value) == 0)
											selectedIndex = items.Count;
									}
									items.Add(new ImageListBoxItem(pair.Value, this.tableImageIndex, pair.Key));
								}
								this.lbxTables.SetValues(items);
								if (this.lbxTables.ItemCount == 0)
								// no target tables
								{
									this.rbTable.Enabled = this.lbxTables.Enabled = false;
									this.rbNewTable.Checked = true;
								}
								else
								{
									this.rbTable.Enabled = this.lbxTables.Enabled = true;
									// With no match, the first table is highlighted but "new
									// table" stays checked.
									if (selectedIndex == -1)
									{
										this.lbxTables.SetSelected(0, true);
										this.rbNewTable.Checked = true;
									}
									else
									{
										this.lbxTables.SetSelected(selectedIndex, true);
										this.rbTable.Checked = true;
									}
								}
							}
							finally
							{
								this.lbxTables.EndUpdate();
							}
						}

						this.UpdateState();
					}
					else // worked complete, but table list is not loaded
						this.rbNewTable.Checked = true;

					// Failures are reported only when the work was not cancelled.
					if (args.Error != null && !args.Cancelled)
						ServiceManager.HandleException(this, args.Error);
				}
			}
			// Handlers are detached for every worker, including ignored ones.
			worker.DoWork -= new DoWorkEventHandler(this.LoadTableNames_DoWork);
			worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.LoadTableNames_RunWorkerCompleted);
		}

		private void timer_Tick(Object sender, EventArgs args)
		{
			// Disabling the timer on its first tick makes it one-shot.
			this.timer.Enabled = false;
			this.waitControl.Visible = true;
		}


		#endregion
	}
}
