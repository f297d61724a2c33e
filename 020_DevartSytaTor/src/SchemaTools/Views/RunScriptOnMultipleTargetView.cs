/*
 * A WinForms view for choosing a connection, a script file and an execution mode, and for checking
 * target databases in a grid before execution. It keeps no data of its own: it reads and writes
 * the presenter's view model, and it passes refresh and connection-change events on to the
 * presenter. On load it fills the connection list, binds the grid to the view model's targets and
 * shapes the grid's columns. It also binds the file name and the execution mode to the view model.
 * BeginWait and EndWait must be called as a pair: together they bracket a grid data update and
 * show a wait overlay on the grid.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Devart.SytaTor.SchemaTools.Views
{
	public class RunScriptOnMultipleTargetView:ScalableControl, IRunScriptView
	{
		#region private fields
		/// <summary>
		/// Non-null only between BeginWait and EndWait; IsWaiting, OnResize and the filter handler
		/// all depend on this.
		/// </summary>
		private WaitControl waitControl;
		private IRunScriptViewPresenter presenter;
		private System.ComponentModel.IContainer components = null;
		private global::DevExpress.XtraEditors.LabelControl lblConnection;
		private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private global::DevExpress.XtraEditors.LabelControl lblFileName;
		private global::DevExpress.XtraEditors.ComboBoxEdit cbeConnection;
		private global::DevExpress.XtraEditors.LabelControl lblScriptExecutionMode;
		private global::DevExpress.XtraEditors.RadioGroup rgExecutionMode;
		private global::DevExpress.XtraEditors.CheckEdit cheHideSystemDatabases;
		private global::Devart.Shell.Controls.CustomGridControl customGridControl;
		private global::DevExpress.XtraEditors.ButtonEdit cbeFileName;
		private global::Devart.Shell.Controls.FilterControl filterControl;
		private global::Devart.Shell.Controls.CheckColumnGridView gridView;
		private global::DevExpress.XtraEditors.SimpleButton btnRefresh;
		private global::Devart.Shell.Controls.LineControl lineControl;
		private global::DevExpress.XtraEditors.SimpleButton btnExecute;
		private global::System.Windows.Forms.TableLayoutPanel tlpButtons;
		private global::DevExpress.XtraEditors.SimpleButton btnClose;
		private global::Devart.Shell.Controls.BorderControl gridBorder;
		#endregion
		
		#region constructors
		public RunScriptOnMultipleTargetView()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so the resource strings replace the designer's
			// literal texts.
			SetLocalizableText();
		}
		#endregion
		
		#region IRunScriptView implementation
		public IRunScriptViewPresenter Presenter
		{
			get { return presenter; }
			set { presenter = value; }
		}

		public bool IsWaiting
		{
			// True only while a wait control exists and is not disposed; EndWait disposes the
			// control and then sets the field to null.
			get { return !(waitControl == null || waitControl.IsDisposed); }
		}
		#endregion
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Presenter must be assigned before load; its ready call comes before the view model's
			// connections and targets are read below.
			Presenter.OnViewReady();

			ComboBoxItemCollection items = cbeConnection.Properties.Items;
			// The try/finally ensures EndUpdate runs even if enumerating the connections throws,
			// so the combo list is not left locked.
			items.BeginUpdate();
			try
			{
				foreach (IDataConnectionSupport connection in Presenter.ViewModel.AvailableConnections)
				{
					items.Add(connection);
				}
			}
			finally
			{
				items.EndUpdate();
			}
			cbeConnection.SelectedItem = Presenter.ViewModel.SelectedConnection;

			//grid
			customGridControl.DataSource = this.Presenter.ViewModel.Targets;
			// Columns are created only when none exist, so loading again does not add duplicates.
			if (gridView.Columns.Count == 0)
			{
				gridView.PopulateColumns();
			}

			// Columns are used by position: 0 is the check flag, 1 is the hidden id and 2 is the
			// target name. Changing the property order of a target breaks this setup.
			GridColumn checkColumn = gridView.Columns[0];
			checkColumn.OptionsColumn.AllowSize = false;
			// Scaled so the fixed 20-pixel check column keeps its size relative to the rest of the
			// grid at higher display scaling.
			checkColumn.Width = WinUtils.Scale(20);
			checkColumn.OptionsColumn.FixedWidth = true;
			checkColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
			checkColumn.OptionsFilter.AllowFilter = false;
			checkColumn.OptionsColumn.ShowCaption = false;
			checkColumn.ToolTip = SytaTor.CompareSR.ExcludeIncludeAll + Devart.Shell.GlossaryRes.Objects.ToLower();
			gridView.AddCheckColumn(checkColumn);

			//id column
			gridView.Columns[1].Visible = false;

			GridColumn nameColumn = gridView.Columns[2];
			nameColumn.Caption = Presenter.ViewModel.TargetName;
			nameColumn.OptionsColumn.AllowSize = true;
			nameColumn.OptionsColumn.AllowEdit = false;
			nameColumn.OptionsColumn.AllowFocus = true;
			nameColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
			nameColumn.OptionsFilter.AllowFilter = false;
			nameColumn.OptionsColumn.ReadOnly = true;

			cbeFileName.Properties.NullValuePrompt = Presenter.ViewModel.DocumentName;
			// Two-way binding: a file picked in the dialog reaches ScriptFileName through this
			// editor's Text.
			cbeFileName.DataBindings.Add("Text", Presenter.ViewModel, "ScriptFileName");

			rgExecutionMode.DataBindings.Add("EditValue", Presenter.ViewModel, "ExecutionMode");
		}

		#region view implementation

		public void BeginWait()
		{
			// Refresh, Execute and the connection list stay disabled until EndWait turns them back
			// on.
			var val = btnRefresh.Enabled = btnExecute.Enabled = cbeConnection.Enabled = false;
			// The clear runs inside its own data update. A second data update is then opened and
			// left open until EndWait, so the grid does not repaint while the targets are
			// refilled.
			gridView.BeginDataUpdate();
			Presenter.ViewModel.Targets.Clear();
			gridView.EndDataUpdate();
			gridView.BeginDataUpdate();
			waitControl = CreateWaitControl();

			customGridControl.SuspendLayout();
			waitControl.SuspendLayout();
			waitControl.Visible = true;
			customGridControl.Controls.Add(waitControl);
			waitControl.ResumeLayout();
			customGridControl.ResumeLayout();
			AlignWaitControl(waitControl);
		}

		public void EndWait()
		{
			// Must follow BeginWait: this method uses the wait control that BeginWait created and
			// closes the data update BeginWait left open.
			waitControl.Visible = false;
			customGridControl.Controls.Remove(waitControl);
			gridView.EndDataUpdate();
			waitControl.Dispose();
			waitControl = null;
			// Applies the current filter to the newly loaded targets.
			filterControl.UpdateFilter();
			cbeConnection.Enabled = btnRefresh.Enabled = true;
			// Execute is enabled only when at least one target is loaded and at least one target
			// is checked.
			btnExecute.Enabled = Presenter.ViewModel.Targets.Count > 0 && CheckSelectedTargets();
			customGridControl.Focus();
		}
		#endregion

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (IsWaiting)
			{
				AlignWaitControl(waitControl);
			}
		}

		private void InnerFilterControlFilter(object sender, ApplyFilterEventArgs e)
		{
			// Filter requests are ignored while targets are loading. FindFilterText sets the
			// grid's search text, and ActiveFilterString sets the row filter built from the same
			// text.
			if (!IsWaiting)
			{
				gridView.FindFilterText = e.Value;
				gridView.ActiveFilterString = GetFilterString(e.Value);
			}
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			Presenter.OnRefresh();
		}

		private async void cbeConnectionValue_SelectedValueChanged(object sender, EventArgs e)
		{
			// The selected connection is stored before awaiting, so the presenter sees the new
			// choice.
			Presenter.ViewModel.SelectedConnection = cbeConnection.EditValue as IDataConnectionSupport;
			await Presenter.OnConnectionChanged();
		}

		private WaitControl CreateWaitControl()
		{
			var control = new WaitControl();
			control.Active = false;
			control.AutoSize = true;
			control.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			control.Cursor = Cursors.WaitCursor;
			control.Description = SR.LoadingListOfDatabases;
			control.DrawBorder = false;
			control.Margin = new Padding(0);
			control.Name = "waitControl";
			control.Padding = new Padding(1);
			control.Size = new System.Drawing.Size(100, 57);
			control.TabIndex = 0;
			return control;
		}

		/// <summary>
		/// Centres the overlay on the grid. Example: a grid with Left 1 and Width 598 and an
		/// overlay 100 wide gives Left = 1 + 299 - 50 = 250.
		/// </summary>
		private void AlignWaitControl(WaitControl waitControl)
		{
			waitControl.Left = this.customGridControl.Left + this.customGridControl.Width / 2 -
				waitControl.Width / 2;
			waitControl.Top = this.customGridControl.Top + this.customGridControl.Height / 2 -
				waitControl.Height / 2;
		}

		private string GetFilterString(string quickFindString)
		{
			// With no targets there is nothing to filter, so an empty filter is returned.
			if (Presenter.ViewModel.Targets.Count > 0)
			{
				var sb = new StringBuilder();
				bool addSystemDb;
				// Example: with the box checked and the search text o'k, the result is "[IsSystem]
				// == false AND ([Name] Like '%o''k%')". With the box unchecked, only the Name
				// clause is built, with no AND in front of it.
				switch (addSystemDb = cheHideSystemDatabases.Checked)
				{
					case true:
						sb.Append("[IsSystem] == false");
						break;
				}
				if (!string.IsNullOrEmpty(quickFindString))
				{
					sb.AppendFormat((addSystemDb ? " AND " : string.Empty));
					// Single quotes are doubled so the search text stays inside the quoted
					// pattern.
					sb.AppendFormat("([Name] Like '%{0}%')", quickFindString.Replace("'", "''"));
				}
				return sb.ToString();
			}
			return string.Empty;
		}

		private bool CheckSelectedTargets()
		{
			// Returns at the first checked target; returns false when the list is empty.
			for (int i = 0; i < Presenter.ViewModel.Targets.Count; ++i)
			{
				if (Presenter.ViewModel.Targets[i].Checked)
				{
					return true;
				}
			}
			return false;
		}

		private void cheHideSystemDatabases_CheckedChanged(object sender, EventArgs e)
		{
			// Asks the filter control to reapply the filter; GetFilterString reads this check box
			// for the system-database condition.
			this.filterControl.UpdateFilter();
		}

		private void gridView_CheckChanged(object sender, CheckChangedEventArgs e)
		{
			// Checking any row is enough to allow execution, but an uncheck requires a scan to see
			// whether another row is still checked.
			if (e.CheckState == CheckState.Checked)
			{
				btnExecute.Enabled = true;
			}
			else
			{
				btnExecute.Enabled = CheckSelectedTargets();
			}
		}

		private void cbeFileName_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			var dlg = new OpenFileDialog();
			// The dialog opens on the current script file; FilterIndex is 1-based, so the SQL
			// filter is selected first.
			dlg.FileName = Presenter.ViewModel.ScriptFileName;
			dlg.Filter = DbStringsRes.SqlFileFilter + "|" + GlossaryRes.AnyFileFilter;
			dlg.FilterIndex = 1;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				// Setting Text updates ScriptFileName through the binding added in OnLoad.
				cbeFileName.Text = dlg.FileName;
			}
		}
		
		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit dispose; the base class
			// releases the rest.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblConnection = new DevExpress.XtraEditors.LabelControl();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.gridBorder = new Devart.Shell.Controls.BorderControl();
			this.customGridControl = new Devart.Shell.Controls.CustomGridControl();
			this.gridView = new Devart.Shell.Controls.CheckColumnGridView();
			this.lblFileName = new DevExpress.XtraEditors.LabelControl();
			this.cbeConnection = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lblScriptExecutionMode = new DevExpress.XtraEditors.LabelControl();
			this.rgExecutionMode = new DevExpress.XtraEditors.RadioGroup();
			this.cheHideSystemDatabases = new DevExpress.XtraEditors.CheckEdit();
			this.cbeFileName = new DevExpress.XtraEditors.ButtonEdit();
			this.filterControl = new Devart.Shell.Controls.FilterControl();
			this.btnRefresh = new DevExpress.XtraEditors.SimpleButton();
			this.lineControl = new Devart.Shell.Controls.LineControl();
			this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
			this.btnExecute = new DevExpress.XtraEditors.SimpleButton();
			this.btnClose = new DevExpress.XtraEditors.SimpleButton();
			this.tableLayoutPanel.SuspendLayout();
			this.gridBorder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.customGridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeConnection.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeConnection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rgExecutionMode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rgExecutionMode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cheHideSystemDatabases.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cheHideSystemDatabases)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeFileName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeFileName)).BeginInit();
			this.tlpButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblConnection
			// 
			this.lblConnection.Anchor = AnchorStyles.Left;
			this.lblConnection.Location = new System.Drawing.Point(0, 3);
			this.lblConnection.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lblConnection.Name = "lblConnection";
			this.lblConnection.Size = new System.Drawing.Size(58, 13);
			this.lblConnection.TabIndex = 0;
			this.lblConnection.Text = "&Connection:";
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.gridBorder, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.lblConnection, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.lblFileName, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.cbeConnection, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.lblScriptExecutionMode, 0, 5);
			this.tableLayoutPanel.Controls.Add(this.rgExecutionMode, 0, 6);
			this.tableLayoutPanel.Controls.Add(this.cheHideSystemDatabases, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.cbeFileName, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.filterControl, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.btnRefresh, 2, 4);
			this.tableLayoutPanel.Controls.Add(this.lineControl, 0, 7);
			this.tableLayoutPanel.Controls.Add(this.tlpButtons, 1, 8);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 9;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(600, 470);
			this.tableLayoutPanel.TabIndex = 1;
			// 
			// gridBorder
			// 
			this.tableLayoutPanel.SetColumnSpan(this.gridBorder, 3);
			this.gridBorder.Controls.Add(this.customGridControl);
			this.gridBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridBorder.Location = new System.Drawing.Point(0, 80);
			this.gridBorder.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.gridBorder.Name = "gridBorder";
			this.gridBorder.Padding = new System.Windows.Forms.Padding(1);
			this.gridBorder.Size = new System.Drawing.Size(600, 235);
			this.gridBorder.TabIndex = 5;
			// 
			// customGridControl
			// 
			this.customGridControl.CurrentPageOffset = 0;
			this.customGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.customGridControl.EditImmediatelly = false;
			this.customGridControl.Location = new System.Drawing.Point(1, 1);
			this.customGridControl.MainView = this.gridView;
			this.customGridControl.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.customGridControl.Name = "customGridControl";
			this.customGridControl.PopupMenu = null;
			this.customGridControl.Size = new System.Drawing.Size(598, 233);
			this.customGridControl.TabIndex = 4;
			this.customGridControl.UseDisabledStatePainter = false;
			this.customGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView });
			// 
			// gridView
			// 
			this.gridView.AllowEditorNullInput = false;
			this.gridView.AllowReorderingDuringCustomization = false;
			this.gridView.AlwaysShowHint = true;
			this.gridView.BestFitMaxColumnsCount = 0;
			this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.gridView.CustomizationHelpKeyword = "Devart.Shell.VisibleColumns";
			this.gridView.DoubleClickSupressesClick = false;
			this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			this.gridView.GridControl = this.customGridControl;
			this.gridView.KeepSelection = false;
			this.gridView.Name = "gridView";
			this.gridView.OptionsCustomization.AllowColumnMoving = false;
			this.gridView.OptionsCustomization.AllowGroup = false;
			this.gridView.OptionsMenu.EnableColumnMenu = false;
			this.gridView.OptionsMenu.EnableFooterMenu = false;
			this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView.OptionsView.RowAutoHeight = true;
			this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.OptionsView.ShowIndicator = false;
			this.gridView.SimulateMultiCheck = true;
			this.gridView.UseGdiPlusPainter = false;
			this.gridView.CheckChanged += new System.EventHandler<Devart.Shell.Controls.CheckChangedEventArgs>(this.gridView_CheckChanged);
			// 
			// lblFileName
			// 
			this.lblFileName.Anchor = AnchorStyles.Left;
			this.lblFileName.Location = new System.Drawing.Point(0, 31);
			this.lblFileName.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(50, 13);
			this.lblFileName.TabIndex = 1;
			this.lblFileName.Text = "&File Name:";
			// 
			// cbeConnection
			// 
			this.cbeConnection.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
			this.tableLayoutPanel.SetColumnSpan(this.cbeConnection, 2);
			this.cbeConnection.Location = new System.Drawing.Point(62, 0);
			this.cbeConnection.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.cbeConnection.Name = "cbeConnection";
			this.cbeConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
			this.cbeConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbeConnection.Size = new System.Drawing.Size(538, 20);
			this.cbeConnection.TabIndex = 1;
			this.cbeConnection.SelectedValueChanged += new System.EventHandler(this.cbeConnectionValue_SelectedValueChanged);
			// 
			// lblScriptExecutionMode
			// 
			this.tableLayoutPanel.SetColumnSpan(this.lblScriptExecutionMode, 2);
			this.lblScriptExecutionMode.Location = new System.Drawing.Point(0, 362);
			this.lblScriptExecutionMode.Margin = new System.Windows.Forms.Padding(0);
			this.lblScriptExecutionMode.Name = "lblScriptExecutionMode";
			this.lblScriptExecutionMode.Size = new System.Drawing.Size(106, 13);
			this.lblScriptExecutionMode.TabIndex = 4;
			this.lblScriptExecutionMode.Text = "Script Execution Mode";
			// 
			// rgExecutionMode
			// 
			this.tableLayoutPanel.SetColumnSpan(this.rgExecutionMode, 2);
			this.rgExecutionMode.Location = new System.Drawing.Point(8, 375);
			this.rgExecutionMode.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.rgExecutionMode.Name = "rgExecutionMode";
			this.rgExecutionMode.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.rgExecutionMode.Properties.Appearance.Options.UseBackColor = true;
			this.rgExecutionMode.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.rgExecutionMode.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] { new RadioGroupItem(RunScriptMode.Series, "Execute in &series"), new RadioGroupItem(RunScriptMode.Parallel, "Execute in &parallel") });
			this.rgExecutionMode.Size = new System.Drawing.Size(191, 58);
			this.rgExecutionMode.TabIndex = 7;
			// 
			// cheHideSystemDatabases
			// 
			this.tableLayoutPanel.SetColumnSpan(this.cheHideSystemDatabases, 2);
			this.cheHideSystemDatabases.Location = new System.Drawing.Point(3, 323);
			this.cheHideSystemDatabases.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.cheHideSystemDatabases.Name = "cheHideSystemDatabases";
			this.cheHideSystemDatabases.Properties.Caption = "&Hide system databases";
			this.cheHideSystemDatabases.Size = new System.Drawing.Size(175, 19);
			this.cheHideSystemDatabases.TabIndex = 5;
			this.cheHideSystemDatabases.CheckedChanged += new System.EventHandler(this.cheHideSystemDatabases_CheckedChanged);
			// 
			// cbeFileName
			// 
			this.cbeFileName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
			this.tableLayoutPanel.SetColumnSpan(this.cbeFileName, 2);
			this.cbeFileName.Location = new System.Drawing.Point(62, 28);
			this.cbeFileName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.cbeFileName.Name = "cbeFileName";
			this.cbeFileName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new EditorButton() });
			this.cbeFileName.Properties.NullValuePrompt = "<Current Script>";
			this.cbeFileName.Properties.NullValuePromptShowForEmptyValue = true;
			this.cbeFileName.Size = new System.Drawing.Size(538, 20);
			this.cbeFileName.TabIndex = 2;
			this.cbeFileName.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cbeFileName_ButtonClick);
			// 
			// filterControl
			// 
			this.filterControl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.filterControl.BarManager = null;
			this.tableLayoutPanel.SetColumnSpan(this.filterControl, 3);
			this.filterControl.EditorBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.filterControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.filterControl.Location = new System.Drawing.Point(357, 56);
			this.filterControl.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.filterControl.Name = "filterControl";
			this.filterControl.ReadOnly = false;
			this.filterControl.ScaleControls = true;
			this.filterControl.ShowCount = true;
			this.filterControl.ShowImage = true;
			this.filterControl.Size = new System.Drawing.Size(243, 20);
			this.filterControl.TabIndex = 3;
			this.filterControl.UseCustomActiveControlTracking = false;
			this.filterControl.ApplyFilter += new System.EventHandler<Devart.Shell.Controls.ApplyFilterEventArgs>(this.InnerFilterControlFilter);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnRefresh.Location = new System.Drawing.Point(525, 323);
			this.btnRefresh.Margin = new System.Windows.Forms.Padding(0, 0, 0, 16);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(75, 23);
			this.btnRefresh.TabIndex = 6;
			this.btnRefresh.Text = "&Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// lineControl
			// 
			this.lineControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
			this.lineControl.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.tableLayoutPanel.SetColumnSpan(this.lineControl, 3);
			this.lineControl.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
			this.lineControl.LineVisible = true;
			this.lineControl.Location = new System.Drawing.Point(0, 433);
			this.lineControl.Margin = new System.Windows.Forms.Padding(0);
			this.lineControl.Name = "lineControl";
			this.lineControl.Size = new System.Drawing.Size(600, 14);
			this.lineControl.TabIndex = 10;
			// 
			// tlpButtons
			// 
			this.tlpButtons.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)
                        | System.Windows.Forms.AnchorStyles.Right);
			this.tlpButtons.AutoSize = true;
			this.tlpButtons.ColumnCount = 2;
			this.tableLayoutPanel.SetColumnSpan(this.tlpButtons, 2);
			this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpButtons.Controls.Add(this.btnExecute, 0, 0);
			this.tlpButtons.Controls.Add(this.btnClose, 1, 0);
			this.tlpButtons.Location = new System.Drawing.Point(434, 447);
			this.tlpButtons.Margin = new System.Windows.Forms.Padding(0);
			this.tlpButtons.Name = "tlpButtons";
			this.tlpButtons.RowCount = 1;
			this.tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpButtons.Size = new System.Drawing.Size(166, 23);
			this.tlpButtons.TabIndex = 11;
			// 
			// btnExecute
			// 
			this.btnExecute.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExecute.Location = new System.Drawing.Point(8, 0);
			this.btnExecute.Margin = new System.Windows.Forms.Padding(0);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(75, 23);
			this.btnExecute.TabIndex = 8;
			this.btnExecute.Text = "&Execute";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(91, 0);
			this.btnClose.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 8;
			this.btnClose.Text = "&Close";
			// 
			// RunScriptOnMultipleTargetView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.tableLayoutPanel);
			this.MinimumSize = new System.Drawing.Size(370, 430);
			this.Name = "RunScriptOnMultipleTargetView";
			this.Size = new System.Drawing.Size(600, 470);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.gridBorder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.customGridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeConnection.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeConnection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rgExecutionMode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rgExecutionMode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cheHideSystemDatabases.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cheHideSystemDatabases)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeFileName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbeFileName)).EndInit();
			this.tlpButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Localization
		/// <summary>
		/// Replaces the designer's literal captions with resource strings; the radio group's item
		/// captions are left as set in the designer.
		/// </summary>
		private void SetLocalizableText()
		{
			this.lblConnection.Text = SytaTor.SchemaToolsRes.RunScriptOnMultipleTargetView_lblConnection_Text;
			this.lblFileName.Text = SytaTor.SchemaToolsRes.RunScriptOnMultipleTargetView_lblFileName_Text;
			this.lblScriptExecutionMode.Text = SytaTor.SchemaToolsRes.RunScriptOnMultipleTargetView_lblScriptExecutionMode_Text;
			this.cheHideSystemDatabases.Properties.Caption = SytaTor.SchemaToolsRes.RunScriptOnMultipleTargetView_cheHideSystemDatabases_Properties_Caption;
			this.btnRefresh.Text = SytaTor.SchemaToolsRes.RunScriptOnMultipleTargetView_btnRefresh_Text;
			this.btnExecute.Text = SytaTor.SchemaToolsRes.RunScriptOnMultipleTargetView_btnExecute_Text;
			this.btnClose.Text = SytaTor.SchemaToolsRes.RunScriptOnMultipleTargetView_btnClose_Text;
		}
		#endregion
	}
}
