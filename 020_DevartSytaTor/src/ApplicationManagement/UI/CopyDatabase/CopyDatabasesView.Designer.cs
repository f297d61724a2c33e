namespace Devart.SytaTor.ApplicationManagement.UI.CopyDatabase
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Devart;
    using Devart.SytaTor;
    using Devart.SytaTor.Controls;
    using Devart.Shell;
    using Devart.Shell.Controls;
    using DevExpress.Data.Extensions;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraLayout;

    [ToolWindow(Id = "0A7C82A1-6407-4DDB-8F5C-CF70985BCB1E",
        ImageId = 4200, Name = "CopyDatabaseCaption",
        Resource = typeof(Devart.SytaTor.CommonServicesSR),
        Feature = "CopyDatabase")]
    class CopyDatabasesView : ToolWindowControl, ICopyDatabasesComponents
    {
        #region init

        private enum ViewState
        {
            Ready = 0,
            Finished = 1,
            Running = 2
        }

        private readonly ViewModel _viewModel = new ViewModel();

        public CopyDatabasesView()
        {
            InitializeComponent();
            InitLocalization();

            gridViewDatabaseMapping.DataController.ListChanged += DataController_ListChanged;
            gridViewDatabaseMapping.HeaderCheckToggled += gridViewDatabaseMapping_HeaderCheckToggled;
            lbSelectedDatabases.Text = lbSelectedDatabases.Text + "000000"; // 6 symbol with bold text - maximal text value
            lbSelectedDatabases.MinimumSize = lbSelectedDatabases.Size;

            RefreshProcessedDatabasesCount();

            riComboBoxStatus.Items.AddRange(new[]
            {
                new ImageComboBoxItem(string.Empty, ExecutionStatus.NotStarted, -1),
                new ImageComboBoxItem(SchemaToolsSR.CopyDatabaseStatusComplete, ExecutionStatus.Complete, 0),
                new ImageComboBoxItem(SchemaToolsSR.CopyDatabaseStatusCancelled, ExecutionStatus.Cancelled, 1),
                new ImageComboBoxItem(GlossaryRes.Error, ExecutionStatus.Failed, 2)
            });

            ((RepositoryItemTextEdit)cbSource.Properties).NullValuePrompt = UISR.CopyDatabasesSourceConnectionPrompt;
            ((RepositoryItemTextEdit)cbTarget.Properties).NullValuePrompt = UISR.CopyDatabasesTargetConnectionPrompt;

            InitImages();
            InitBindings();
            gridViewDatabaseMapping.SetFindFilterColumns(gridColumnTarget.FieldName, gridColumnSource.FieldName);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            gridViewDatabaseMapping.OptionsView.ColumnAutoWidth = false;
            try
            {
                gridColumnIncludeData.SetBestMinSize();
                gridColumnIncludeData.MaxWidth = gridColumnIncludeData.MinWidth;
                gridColumnDropIfExists.SetBestMinSize();
                gridColumnDropIfExists.MaxWidth = gridColumnDropIfExists.MinWidth;
                gridColumnTime.SetBestMinSize();
                gridColumnTime.MaxWidth = gridColumnTime.MinWidth;
            }
            finally
            {
                gridViewDatabaseMapping.OptionsView.ColumnAutoWidth = true;
            }
        }

        private void InitImages()
        {
            btnStartStop.Image = GetStartStopImage(true);
            btnSettings.Image = ServiceManager.Images.GetImage(18, 20, 20);
            btnRefresh.Image = ServiceManager.Images.GetImage(43, 20, 20);

            var statusImages = new ImageCollection();
            statusImages.AddImage(ServiceManager.Images.GetImage(70));
            statusImages.AddImage(ServiceManager.Images.GetImage(44));
            statusImages.AddImage(ServiceManager.Images.GetImage(20));
            riComboBoxStatus.SmallImages = statusImages;

            riSourceDatabase.ContextImageOptions.Image = ServiceManager.Images.GetImage(1006, SkinColors.Foreground);
        }

        private Image GetStartStopImage(bool start)
        {
            int imageId = start ? 837 : 1104;
            return ServiceManager.Images.GetImage(imageId, 28, 28);
        }

        private void InitBindings()
        {
            cbSource.SelectedValueChanged += cbSource_SelectedValueChanged;
            cbTarget.SelectedValueChanged += cbTarget_SelectedValueChanged;

            gridColumnInclude.FieldName = "Included";
            gridColumnSource.FieldName = "SourceDatabase";
            gridColumnIncludeData.FieldName = "IncludeData";
            gridColumnDropIfExists.FieldName = "DropIfExists";
            gridColumnTarget.FieldName = "TargetDatabase";
            gridColumnTime.FieldName = "ElapsedTime";

            gcDatabaseMapping.DataSource = _viewModel.AllItems;
            gridViewDatabaseMapping.AddCheckColumn(gridColumnInclude);
            _viewModel.AllItems.ListChanged += AllItems_ListChanged;

            progressBarGeneralProgress.Properties.Minimum = 0;
            progressBarGeneralProgress.Properties.Maximum = 550;
            progressBarGeneralProgress.DataBindings.Add("Position", _viewModel, "GeneralProgress");
        }

        private void ApplySourceConnection(IDataConnection connection)
        {
            cbSource.SetValue(connection);
            _viewModel.SourceConnection = connection;
            OnConnectionsChanged();
        }

        private void ApplyTargetConnection(IDataConnection connection)
        {
            cbTarget.SetValue(connection);
            _viewModel.TargetConnection = connection;
            OnConnectionsChanged();
        }

        private void OnConnectionsChanged()
        {
            if (_viewModel.SourceConnection == null || _viewModel.TargetConnection == null)
            {
                return;
            }
            riTargetDatabase.ContextImageOptions.Image = riSourceDatabase.ContextImageOptions.Image;
            gridViewDatabaseMapping.LayoutChanged();
            RefreshProcessedDatabasesCount();
        }

        private async void ExecuteStartStopSaving(object sender, EventArgs e)
        {
            if (_viewModel.IsStarted)
            {
                _viewModel.CancelActionAsync();
                return;
            }
            if (_viewModel.TargetConnection == null || _viewModel.AllItems.Where(item => item.Included).Count() == 0)
            {
                ServiceManager.Messages.ShowWarning(this, UISR.CopyDatabasesWarning);
                return;
            }

            SetViewState(ViewState.Running);
            try
            {
                await _viewModel.StartActionAsync();
            }
            finally
            {
                SetViewState(ViewState.Finished);
                progressTimer.Start();
            }
        }
        
        private void SetViewState(ViewState state)
        {
            switch (state)
            {
                case ViewState.Running:
                    cbSource.Enabled = cbTarget.Enabled = btnRefresh.Enabled = btnSettings.Enabled = false;
                    gridViewDatabaseMapping.OptionsBehavior.Editable = false;
                    btnStartStop.Image = GetStartStopImage(false);
                    btnStartStop.ToolTip = UISR.CopyDatabasesStopHint;
                    gridViewDatabaseMapping.SetAutoFilterValue(gridColumnInclude, true, AutoFilterCondition.Equals);
                    break;
                case ViewState.Finished:
                    btnStartStop.Enabled = false;
                    btnStartStop.Image = GetStartStopImage(true);
                    btnStartStop.ToolTip = SchemaToolsRes.CopyDatabasesView_btnStartStop_ToolTip;
                    ShowNotification();
                    break;
                case ViewState.Ready:
                    gridViewDatabaseMapping.ResetAutoFilterConditions();
                    var rowIndex = _viewModel.AllItems.FindIndex(itemVm => itemVm.Included);
                    if (rowIndex >= 0)
                    {
                        gridViewDatabaseMapping.MakeRowVisible(gridViewDatabaseMapping.GetRowHandle(rowIndex));
                    }
                    cbSource.Enabled = cbTarget.Enabled = btnRefresh.Enabled = btnSettings.Enabled = true;
                    gridViewDatabaseMapping.OptionsBehavior.Editable = true;
                    btnStartStop.Enabled = true;
                    _viewModel.GeneralProgress = 0;
                    break;
            }
        }

        private void ShowNotification()
        {
            var notificationsEnabled = (bool)ServiceManager.Options.GetValue("ExecutionNotificationsOptions", "EnableNotifications");
            var duration = (int)ServiceManager.Options.GetValue("ExecutionNotificationsOptions", "NotificationsMinTime");
            if (!notificationsEnabled || _viewModel.ExecutionDuration.TotalSeconds < duration)
            {
                return;
            }

            var includedItems = _viewModel.AllItems.Where(itemVm => itemVm.Included);
            var includedCount = includedItems.Count();
            var errorCount = includedItems.Count(itemVm => itemVm.Progress.Status == ExecutionStatus.Failed || itemVm.Progress.Status == ExecutionStatus.Cancelled);

            string title;
            Image image;
            if (errorCount > 0)
            {
                title = SchemaToolsSR.CopyDatabaseCopiedWithErrors;
                int imageIndex = errorCount == includedCount ? 20 : 21;

                image = ServiceManager.Images.GetImage(imageIndex, 48, 48, SkinColors.Foreground);
            }
            else
            {
                title = SchemaToolsSR.CopyDatabaseCopiedSuccessfully;
                image = ServiceManager.Images.GetImage(70, 48, 48, SkinColors.Foreground);
            }

            var notificationService = ServiceManager.GetService<INotificationService>();

            var notificationInfo = new NotificationInfo
            {
                AutoHideDelay = (int)ServiceManager.Options.GetValue("ExecutionNotificationsOptions", "NotificationsDuration") * 1000,
                Image = image,
                Caption = title,
                Text = String.Format(SchemaToolsSR.CopyDatabaseDatabasesTemplate, includedCount - errorCount, includedCount) + "\r\n" + String.Format(SchemaToolsSR.CopyDatabaseDurationTemplate, _viewModel.ExecutionDuration.ToString(@"hh\:mm\:ss")),
                ItemClick = id => ((IWindow)ServiceManager.Windows.FindToolWindow(CopyDatabaseConstants.ToolWindowId))?.Activate(),
            };

            notificationService.ShowNotivication(notificationInfo);
        }
        #endregion

        #region public

        public void SetSourceConnection(IDataConnection sourceConnection, IEnumerable<string> selectDatabases)
        {
            if (_viewModel.IsStarted || sourceConnection == null)
            {
                return;
            }
            ApplySourceConnection(sourceConnection);
            if (selectDatabases != null)
            {
                _viewModel.DatabasesToSelect = selectDatabases.Select(database => new DatabaseMapping { SourceDatabase = database });
            }
            var rowIndex = _viewModel.AllItems.FindIndex(itemVm => itemVm.Included);
            if (rowIndex >= 0)
            {
                gridViewDatabaseMapping.MakeRowVisible(gridViewDatabaseMapping.GetRowHandle(rowIndex));
            }
        }

        public void SetTargetConnection(IDataConnection targetConnection)
        {
            if (_viewModel.IsStarted || targetConnection == null)
            {
                return;
            }
            ApplyTargetConnection(targetConnection);
        }
        #endregion

        #region event
        private void DataController_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            RefreshProcessedDatabasesCount();
        }
        private void gridViewDatabaseMapping_HeaderCheckToggled(object sender, HeaderCheckToggledEventArgs e)
        {
            RefreshProcessedDatabasesCount();
        }
        private void AllItems_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (e.ListChangedType != System.ComponentModel.ListChangedType.ItemChanged || e.PropertyDescriptor.Name != "Progress")
            {
                return;
            }
            gridViewDatabaseMapping.RefreshRowCell(gridViewDatabaseMapping.GetRowHandle(e.NewIndex), gridColumnProgress);
        }

        private void cbSource_SelectedValueChanged(object sender, EventArgs e)
        {
            var connection = cbSource.SelectedItem as IDataConnection;
            Guard.ArgumentNotNull(connection, "Source connection");
            ApplySourceConnection(connection);
        }
        private void cbTarget_SelectedValueChanged(object sender, EventArgs e)
        {
            var connection = cbTarget.SelectedItem as IDataConnection;
            Guard.ArgumentNotNull(connection, "Source connection");
            ApplyTargetConnection(connection);
        }
        private void RefreshLoagleApplicationButton_Click(object sender, EventArgs e)
        {
            _viewModel.Refresh();
        }
        private void Settings_Click(object sender, EventArgs e)
        {
            _viewModel.ShowSettings(this);
        }
        private void gridViewDatabaseMapping_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if ((!(e.Column is GridColumn gridColumn)) || gridColumn != gridColumnProgress)
                return;
            if (e.CellValue is int)
            {
                e.RepositoryItem = progressRepozitoryItem;
                return;
            }
            e.RepositoryItem = riComboBoxStatus;
        }
        private void gridViewDatabaseMapping_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                return;
            }
            var progress = _viewModel.AllItems[e.ListSourceRowIndex].Progress;
            if (progress.Status == ExecutionStatus.Running)
            {
                e.Value = progress.Progress;
            }
            else
            {
                e.Value = progress.Status;
            }
        }

        private void gridViewDatabaseMapping_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column != gridColumnProgress || e.Value is ExecutionStatus)
            {
                return;
            }
            e.DisplayText = " " + String.Format(SchemaToolsSR.CopyDatabaseProcessingTextTemplate, e.Value);
        }

        private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.Info != null || e.SelectedControl != gcDatabaseMapping)
                return;
            var hi = gridViewDatabaseMapping.CalcHitInfo(e.ControlMousePosition);
            if (!hi.InRowCell || hi.Column != gridColumnProgress)
                return;
            var tooltip = new SuperToolTip();

            var executingDescriptor = _viewModel.AllItems[gridViewDatabaseMapping.GetDataSourceRowIndex(hi.RowHandle)];
            if (executingDescriptor.Errors.Count == 0)
                return;
            foreach (var error in executingDescriptor.Errors)
            {
                var item = new ToolTipItem();
                var imageIndex = error.Item1 == ErrorCategory.Warning ? 21 : 20;
                item.Image = ServiceManager.Images.GetImage(imageIndex);
                item.Text = error.Item2;
                tooltip.Items.Add(item);
            }
            e.Info = new ToolTipControlInfo(hi.Column.FieldName + hi.RowHandle.ToString(), string.Empty);
            e.Info.SuperTip = tooltip;
            e.Info.ToolTipType = ToolTipType.SuperTip;
        }
        private void RefreshProcessedDatabasesCount()
        {
            lbSelectedDatabases.Text = String.Format(SchemaToolsRes.CopyDatabasesView_lbSelectedDatabases_Text,
                 _viewModel.AllItems.Count(item => item.Included),
                gridViewDatabaseMapping.DataController.ListSourceRowCount);
        }
        private void progressTimer_Tick(object sender, EventArgs e)
        {
            progressTimer.Stop();
            SetViewState(ViewState.Ready);
        }
        #endregion

        #region filter
        private void filterControl1_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            FilterControlUtils.ApplyGridFilter(gridViewDatabaseMapping, e, false);
        }
        #endregion

        #region validating
        private void GridViewDatabaseMapping_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (gridViewDatabaseMapping.FocusedColumn != gridColumnInclude)
            {
                var itemVm = _viewModel.AllItems[gridViewDatabaseMapping.GetFocusedDataSourceRowIndex()];
                e.Cancel = !itemVm.Included || String.IsNullOrWhiteSpace(itemVm.TargetDatabase);
            }
        }
        #endregion

        #region designer

        private IContainer components;
        private LayoutControl lcMain;
        private LayoutControlGroup layoutControlGroupRoot;
        private CustomGridControl gcDatabaseMapping;
        private CheckColumnGridView gridViewDatabaseMapping;
        private LayoutControlItem lciDatabaseMapping;
        private GridColumn gridColumnInclude;
        private RepositoryItemCheckEdit riCheckEditInclude;
        private GridColumn gridColumnSource;
        private RepositoryItemTextEdit riSourceDatabase;
        private GridColumn gridColumnIncludeData;
        private RepositoryItemCheckEdit riCheckEditIncludeData;
        private GridColumn gridColumnDropIfExists;
        private RepositoryItemCheckEdit riCheckEditDropIfExists;
        private GridColumn gridColumnTarget;
        private RepositoryItemTextEdit riTargetDatabase;
        private GridColumn gridColumnTime;
        private ProgressBarControl progressBarGeneralProgress;
        private LayoutControlItem lciGeneralProgress;
        private TransparentButton btnStartStop;
        private LayoutControlItem lciStartStop;
        private ConnectionComboBox cbTarget;
        private ConnectionComboBox cbSource;
        private LayoutControlItem lciSource;
        private LayoutControlItem lciTarget;
        private TransparentButton btnSettings;
        private LayoutControlGroup lcgTopPanel;
        private LayoutControlItem lciSettings;
        private FilterControl filterControl;
        private LayoutControlItem lciFilter;
        private SimpleSeparator filterSeparator;
        private GridColumn gridColumnProgress;
        private RepositoryItemProgressBar progressRepozitoryItem;
        private RepositoryItemImageComboBox riComboBoxStatus;
        private ToolTipController toolTipController;
        private TransparentButton btnRefresh;
        private LayoutControlItem lciRefresh;
        private EmptySpaceItem emptySpaceItemRight;
        private LabelControl lbSelectedDatabases;
        private LayoutControlItem lciSelectedDatabases;
        private EmptySpaceItem emptySpaceItemLeft;
        private Timer progressTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            lcMain = new LayoutControl();
            lbSelectedDatabases = new LabelControl();
            btnRefresh = new TransparentButton();
            filterControl = new FilterControl();
            btnSettings = new TransparentButton();
            btnStartStop = new TransparentButton();
            toolTipController = new ToolTipController(components);
            progressBarGeneralProgress = new ProgressBarControl();
            gcDatabaseMapping = new CustomGridControl();
            gridViewDatabaseMapping = new CheckColumnGridView();
            gridColumnInclude = new GridColumn();
            riCheckEditInclude = new RepositoryItemCheckEdit();
            gridColumnSource = new GridColumn();
            riSourceDatabase = new RepositoryItemTextEdit();
            gridColumnIncludeData = new GridColumn();
            riCheckEditIncludeData = new RepositoryItemCheckEdit();
            gridColumnDropIfExists = new GridColumn();
            riCheckEditDropIfExists = new RepositoryItemCheckEdit();
            gridColumnTarget = new GridColumn();
            riTargetDatabase = new RepositoryItemTextEdit();
            gridColumnProgress = new GridColumn();
            riComboBoxStatus = new RepositoryItemImageComboBox();
            gridColumnTime = new GridColumn();
            progressRepozitoryItem = new RepositoryItemProgressBar();
            cbTarget = new ConnectionComboBox();
            cbSource = new ConnectionComboBox();
            layoutControlGroupRoot = new LayoutControlGroup();
            lciDatabaseMapping = new LayoutControlItem();
            lciGeneralProgress = new LayoutControlItem();
            lcgTopPanel = new LayoutControlGroup();
            lciSource = new LayoutControlItem();
            lciTarget = new LayoutControlItem();
            lciSettings = new LayoutControlItem();
            lciStartStop = new LayoutControlItem();
            lciFilter = new LayoutControlItem();
            filterSeparator = new SimpleSeparator();
            lciRefresh = new LayoutControlItem();
            emptySpaceItemRight = new EmptySpaceItem();
            emptySpaceItemLeft = new EmptySpaceItem();
            lciSelectedDatabases = new LayoutControlItem();
            progressTimer = new Timer(components);
            ((ISupportInitialize)lcMain).BeginInit();
            lcMain.SuspendLayout();
            ((ISupportInitialize)progressBarGeneralProgress).BeginInit();
            ((ISupportInitialize)progressBarGeneralProgress.Properties).BeginInit();
            ((ISupportInitialize)gcDatabaseMapping).BeginInit();
            ((ISupportInitialize)gridViewDatabaseMapping).BeginInit();
            ((ISupportInitialize)riCheckEditInclude).BeginInit();
            ((ISupportInitialize)riSourceDatabase).BeginInit();
            ((ISupportInitialize)riCheckEditIncludeData).BeginInit();
            ((ISupportInitialize)riCheckEditDropIfExists).BeginInit();
            ((ISupportInitialize)riTargetDatabase).BeginInit();
            ((ISupportInitialize)riComboBoxStatus).BeginInit();
            ((ISupportInitialize)progressRepozitoryItem).BeginInit();
            ((ISupportInitialize)cbTarget).BeginInit();
            ((ISupportInitialize)cbTarget.Properties).BeginInit();
            ((ISupportInitialize)cbSource).BeginInit();
            ((ISupportInitialize)cbSource.Properties).BeginInit();
            ((ISupportInitialize)layoutControlGroupRoot).BeginInit();
            ((ISupportInitialize)lciDatabaseMapping).BeginInit();
            ((ISupportInitialize)lciGeneralProgress).BeginInit();
            ((ISupportInitialize)lcgTopPanel).BeginInit();
            ((ISupportInitialize)lciSource).BeginInit();
            ((ISupportInitialize)lciTarget).BeginInit();
            ((ISupportInitialize)lciSettings).BeginInit();
            ((ISupportInitialize)lciStartStop).BeginInit();
            ((ISupportInitialize)lciFilter).BeginInit();
            ((ISupportInitialize)filterSeparator).BeginInit();
            ((ISupportInitialize)lciRefresh).BeginInit();
            ((ISupportInitialize)emptySpaceItemRight).BeginInit();
            ((ISupportInitialize)emptySpaceItemLeft).BeginInit();
            ((ISupportInitialize)lciSelectedDatabases).BeginInit();
            SuspendLayout();
            // 
            // lcMain
            // 
            lcMain.AllowCustomization = false;
            lcMain.Controls.Add(lbSelectedDatabases);
            lcMain.Controls.Add(btnRefresh);
            lcMain.Controls.Add(filterControl);
            lcMain.Controls.Add(btnSettings);
            lcMain.Controls.Add(btnStartStop);
            lcMain.Controls.Add(progressBarGeneralProgress);
            lcMain.Controls.Add(gcDatabaseMapping);
            lcMain.Controls.Add(cbTarget);
            lcMain.Controls.Add(cbSource);
            lcMain.Dock = DockStyle.Fill;
            lcMain.Location = new Point(0, 0);
            lcMain.Margin = new Padding(0);
            lcMain.Name = "lcMain";
            lcMain.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(291, 188, 962, 877);
            lcMain.Root = layoutControlGroupRoot;
            lcMain.Size = new Size(1024, 550);
            lcMain.TabIndex = 0;
            lcMain.Text = "layoutControl1";
            // 
            // lbSelectedDatabases
            // 
            lbSelectedDatabases.AllowHtmlString = true;
            lbSelectedDatabases.Location = new Point(11, 16);
            lbSelectedDatabases.Name = "lbSelectedDatabases";
            lbSelectedDatabases.Size = new Size(154, 13);
            lbSelectedDatabases.StyleController = lcMain;
            lbSelectedDatabases.TabIndex = 18;
            lbSelectedDatabases.Text = "<b>{0}</b> of <b>{1}</b> databases selected";
            // 
            // btnRefresh
            // 
            btnRefresh.AllowFocus = false;
            btnRefresh.ButtonType = (DevExpress.XtraEditors.ViewInfo.CalcButtonType)27;
            btnRefresh.ImageOptions.Location = (ImageLocation)2;
            btnRefresh.Kind = ButtonPredefines.Glyph;
            btnRefresh.Location = new Point(815, 9);
            btnRefresh.Margin = new Padding(0);
            btnRefresh.MaximumSize = new Size(24, 24);
            btnRefresh.MinimumSize = new Size(24, 24);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Pushed = false;
            btnRefresh.Size = new Size(24, 24);
            btnRefresh.StyleController = lcMain;
            btnRefresh.TabIndex = 17;
            btnRefresh.TabStop = false;
            btnRefresh.TextColor = Color.Empty;
            btnRefresh.ToolTip = "Refresh";
            btnRefresh.Transparent = true;
            btnRefresh.Click += RefreshLoagleApplicationButton_Click;
            // 
            // filterControl
            // 
            filterControl.BarManager = null;
            filterControl.EditorAutoHeight = true;
            filterControl.EditorBorderStyle = BorderStyles.Default;
            filterControl.Location = new Point(889, 11);
            filterControl.Margin = new Padding(0);
            filterControl.MaximumSize = new Size(200, 0);
            filterControl.MinimumSize = new Size(100, 0);
            filterControl.Name = "filterControl";
            filterControl.ReadOnly = false;
            filterControl.ScaleControls = true;
            filterControl.ShowCount = true;
            filterControl.ShowImage = false;
            filterControl.Size = new Size(124, 20);
            filterControl.TabIndex = 16;
            filterControl.ToolTip = "";
            filterControl.UseCustomActiveControlTracking = false;
            filterControl.ApplyFilter += filterControl1_ApplyFilter;
            // 
            // btnSettings
            // 
            btnSettings.AllowFocus = false;
            btnSettings.ButtonType = (DevExpress.XtraEditors.ViewInfo.CalcButtonType)27;
            btnSettings.ImageOptions.Location = (ImageLocation)2;
            btnSettings.Kind = ButtonPredefines.Glyph;
            btnSettings.Location = new Point(847, 9);
            btnSettings.Margin = new Padding(0);
            btnSettings.MaximumSize = new Size(24, 24);
            btnSettings.MinimumSize = new Size(24, 24);
            btnSettings.Name = "btnSettings";
            btnSettings.Pushed = false;
            btnSettings.Size = new Size(24, 24);
            btnSettings.StyleController = lcMain;
            btnSettings.TabIndex = 14;
            btnSettings.TabStop = false;
            btnSettings.TextColor = Color.Empty;
            btnSettings.ToolTip = "Settings";
            btnSettings.Transparent = true;
            btnSettings.Click += Settings_Click;
            // 
            // btnStartStop
            // 
            btnStartStop.AllowFocus = false;
            btnStartStop.ButtonType = (DevExpress.XtraEditors.ViewInfo.CalcButtonType)27;
            btnStartStop.ImageOptions.Location = (ImageLocation)2;
            btnStartStop.Kind = ButtonPredefines.Glyph;
            btnStartStop.Location = new Point(473, 5);
            btnStartStop.Margin = new Padding(0);
            btnStartStop.MaximumSize = new Size(34, 32);
            btnStartStop.MinimumSize = new Size(34, 32);
            btnStartStop.Name = "btnStartStop";
            btnStartStop.Pushed = false;
            btnStartStop.Size = new Size(34, 32);
            btnStartStop.StyleController = lcMain;
            btnStartStop.TabIndex = 5;
            btnStartStop.TabStop = false;
            btnStartStop.TextColor = Color.Empty;
            btnStartStop.ToolTip = "Start copying databases to the target server";
            btnStartStop.ToolTipController = toolTipController;
            btnStartStop.Transparent = true;
            btnStartStop.Visible = false;
            btnStartStop.Click += ExecuteStartStopSaving;
            // 
            // toolTipController
            // 
            toolTipController.ToolTipType = ToolTipType.SuperTip;
            toolTipController.GetActiveObjectInfo += toolTipController_GetActiveObjectInfo;
            // 
            // progressBarGeneralProgress
            // 
            progressBarGeneralProgress.Location = new Point(0, 42);
            progressBarGeneralProgress.Margin = new Padding(0);
            progressBarGeneralProgress.MaximumSize = new Size(0, 4);
            progressBarGeneralProgress.MinimumSize = new Size(0, 4);
            progressBarGeneralProgress.Name = "progressBarGeneralProgress";
            progressBarGeneralProgress.Properties.BorderStyle = BorderStyles.NoBorder;
            progressBarGeneralProgress.Properties.FlowAnimationEnabled = true;
            progressBarGeneralProgress.Properties.ProgressViewStyle = ProgressViewStyle.Solid;
            progressBarGeneralProgress.Size = new Size(1024, 4);
            progressBarGeneralProgress.StyleController = lcMain;
            progressBarGeneralProgress.TabIndex = 7;
            // 
            // gcDatabaseMapping
            // 
            gcDatabaseMapping.CurrentPageOffset = 0;
            gcDatabaseMapping.EditImmediatelly = false;
            gcDatabaseMapping.Location = new Point(0, 46);
            gcDatabaseMapping.MainView = gridViewDatabaseMapping;
            gcDatabaseMapping.Margin = new Padding(0);
            gcDatabaseMapping.Name = "gcDatabaseMapping";
            gcDatabaseMapping.PopupMenu = null;
            gcDatabaseMapping.RepositoryItems.AddRange(new RepositoryItem[] { riCheckEditInclude, riSourceDatabase, riTargetDatabase, riComboBoxStatus, riCheckEditIncludeData, riCheckEditDropIfExists, progressRepozitoryItem });
            gcDatabaseMapping.Size = new Size(1024, 504);
            gcDatabaseMapping.TabIndex = 6;
            gcDatabaseMapping.ToolTipController = toolTipController;
            gcDatabaseMapping.UseDisabledStatePainter = false;
            gcDatabaseMapping.ViewCollection.AddRange(new BaseView[] { gridViewDatabaseMapping });
            // 
            // gridViewDatabaseMapping
            // 
            gridViewDatabaseMapping.AllowEditorNullInput = false;
            gridViewDatabaseMapping.AllowReorderingDuringCustomization = false;
            gridViewDatabaseMapping.AlwaysShowHint = true;
            gridViewDatabaseMapping.BestFitMaxColumnsCount = 0;
            gridViewDatabaseMapping.Columns.AddRange(new GridColumn[] { gridColumnInclude, gridColumnSource, gridColumnIncludeData, gridColumnDropIfExists, gridColumnTarget, gridColumnProgress, gridColumnTime });
            gridViewDatabaseMapping.CustomizationHelpKeyword = "Devart.Shell.VisibleColumns";
            gridViewDatabaseMapping.DoubleClickSupressesClick = false;
            gridViewDatabaseMapping.GridControl = gcDatabaseMapping;
            gridViewDatabaseMapping.KeepSelection = false;
            gridViewDatabaseMapping.Name = "gvDatabaseMapping";
            gridViewDatabaseMapping.OptionsCustomization.AllowColumnMoving = false;
            gridViewDatabaseMapping.OptionsCustomization.AllowFilter = false;
            gridViewDatabaseMapping.OptionsCustomization.AllowGroup = false;
            gridViewDatabaseMapping.OptionsCustomization.AllowQuickHideColumns = false;
            gridViewDatabaseMapping.OptionsCustomization.AllowSort = false;
            gridViewDatabaseMapping.OptionsMenu.EnableGroupPanelMenu = false;
            gridViewDatabaseMapping.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            gridViewDatabaseMapping.OptionsView.ShowGroupExpandCollapseButtons = false;
            gridViewDatabaseMapping.OptionsView.ShowGroupPanel = false;
            gridViewDatabaseMapping.SimulateMultiCheck = true;
            gridViewDatabaseMapping.UseGdiPlusPainter = false;
            gridViewDatabaseMapping.CustomRowCellEdit += gridViewDatabaseMapping_CustomRowCellEdit;
            gridViewDatabaseMapping.ShowingEditor += GridViewDatabaseMapping_ShowingEditor;
            gridViewDatabaseMapping.CustomUnboundColumnData += gridViewDatabaseMapping_CustomUnboundColumnData;
            gridViewDatabaseMapping.CustomColumnDisplayText += gridViewDatabaseMapping_CustomColumnDisplayText;
            // 
            // gridColumnInclude
            // 
            gridColumnInclude.ColumnEdit = riCheckEditInclude;
            gridColumnInclude.MaxWidth = 20;
            gridColumnInclude.Name = "gridColumnInclude";
            gridColumnInclude.OptionsFilter.AllowFilter = false;
            gridColumnInclude.Visible = true;
            gridColumnInclude.VisibleIndex = 0;
            gridColumnInclude.Width = 20;
            // 
            // riCheckEditInclude
            // 
            riCheckEditInclude.AutoHeight = false;
            riCheckEditInclude.Caption = "Check";
            riCheckEditInclude.Name = "riCheckEditInclude";
            // 
            // gridColumnSource
            // 
            gridColumnSource.Caption = "Source";
            gridColumnSource.ColumnEdit = riSourceDatabase;
            gridColumnSource.MinWidth = 100;
            gridColumnSource.Name = "gridColumnSource";
            gridColumnSource.OptionsColumn.AllowEdit = false;
            gridColumnSource.Visible = true;
            gridColumnSource.VisibleIndex = 1;
            gridColumnSource.Width = 296;
            // 
            // riSourceDatabase
            // 
            riSourceDatabase.Name = "riSourceDatabase";
            // 
            // gridColumnIncludeData
            // 
            gridColumnIncludeData.Caption = "Include Data";
            gridColumnIncludeData.ColumnEdit = riCheckEditIncludeData;
            gridColumnIncludeData.MaxWidth = 70;
            gridColumnIncludeData.MinWidth = 70;
            gridColumnIncludeData.Name = "gridColumnIncludeData";
            gridColumnIncludeData.OptionsFilter.AllowFilter = false;
            gridColumnIncludeData.Visible = true;
            gridColumnIncludeData.VisibleIndex = 2;
            gridColumnIncludeData.Width = 70;
            // 
            // riCheckEditIncludeData
            // 
            riCheckEditIncludeData.AutoHeight = false;
            riCheckEditIncludeData.Caption = "Check";
            riCheckEditIncludeData.Name = "riCheckEditIncludeData";
            // 
            // gridColumnDropIfExists
            // 
            gridColumnDropIfExists.Caption = "Drop if exists on target";
            gridColumnDropIfExists.ColumnEdit = riCheckEditDropIfExists;
            gridColumnDropIfExists.MaxWidth = 120;
            gridColumnDropIfExists.MinWidth = 120;
            gridColumnDropIfExists.Name = "gridColumnDropIfExists";
            gridColumnDropIfExists.OptionsFilter.AllowFilter = false;
            gridColumnDropIfExists.Visible = true;
            gridColumnDropIfExists.VisibleIndex = 3;
            gridColumnDropIfExists.Width = 120;
            // 
            // riCheckEditDropIfExists
            // 
            riCheckEditDropIfExists.AutoHeight = false;
            riCheckEditDropIfExists.Caption = "Check";
            riCheckEditDropIfExists.Name = "riCheckEditDropIfExists";
            // 
            // gridColumnTarget
            // 
            gridColumnTarget.Caption = "Target";
            gridColumnTarget.ColumnEdit = riTargetDatabase;
            gridColumnTarget.MinWidth = 100;
            gridColumnTarget.Name = "gridColumnTarget";
            gridColumnTarget.Visible = true;
            gridColumnTarget.VisibleIndex = 4;
            gridColumnTarget.Width = 296;
            // 
            // riTargetDatabase
            // 
            riTargetDatabase.Name = "riTargetDatabase";
            // 
            // gridColumnProgress
            // 
            gridColumnProgress.AppearanceCell.Options.UseTextOptions = true;
            gridColumnProgress.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            gridColumnProgress.Caption = "Progress";
            gridColumnProgress.ColumnEdit = riComboBoxStatus;
            gridColumnProgress.FieldName = "gridColumnProgress";
            gridColumnProgress.MinWidth = 100;
            gridColumnProgress.Name = "gridColumnProgress";
            gridColumnProgress.OptionsColumn.AllowEdit = false;
            gridColumnProgress.OptionsColumn.AllowFocus = false;
            gridColumnProgress.OptionsFilter.AllowFilter = false;
            gridColumnProgress.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            gridColumnProgress.Visible = true;
            gridColumnProgress.VisibleIndex = 5;
            gridColumnProgress.Width = 297;
            // 
            // riComboBoxStatus
            // 
            riComboBoxStatus.AutoHeight = false;
            riComboBoxStatus.Name = "riComboBoxStatus";
            // 
            // gridColumnTime
            // 
            gridColumnTime.Caption = "Elapsed Time";
            gridColumnTime.MaxWidth = 80;
            gridColumnTime.MinWidth = 80;
            gridColumnTime.Name = "gridColumnTime";
            gridColumnTime.OptionsColumn.AllowEdit = false;
            gridColumnTime.OptionsColumn.AllowFocus = false;
            gridColumnTime.OptionsFilter.AllowFilter = false;
            gridColumnTime.Visible = true;
            gridColumnTime.VisibleIndex = 6;
            gridColumnTime.Width = 80;
            // 
            // progressRepozitoryItem
            // 
            progressRepozitoryItem.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            progressRepozitoryItem.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            progressRepozitoryItem.Name = "riProgressBar";
            progressRepozitoryItem.ProgressViewStyle = ProgressViewStyle.Solid;
            progressRepozitoryItem.ShowTitle = true;
            progressRepozitoryItem.Step = 1;
            // 
            // cbTarget
            // 
            cbTarget.CanBeEmpty = false;
            cbTarget.ForceRefresh = true;
            cbTarget.Initialized = false;
            cbTarget.Location = new Point(515, 11);
            cbTarget.Margin = new Padding(0);
            cbTarget.MaximumSize = new Size(300, 0);
            cbTarget.MinimumSize = new Size(150, 0);
            cbTarget.Name = "cbTarget";
            cbTarget.ObjectsGetter = null;
            cbTarget.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            cbTarget.Properties.Initialized = false;
            cbTarget.Properties.RemoveSelectedConnection = false;
            cbTarget.Size = new Size(200, 20);
            cbTarget.StyleController = lcMain;
            cbTarget.TabIndex = 5;
            // 
            // cbSource
            // 
            cbSource.CanBeEmpty = false;
            cbSource.ForceRefresh = true;
            cbSource.Initialized = false;
            cbSource.Location = new Point(265, 11);
            cbSource.Margin = new Padding(0);
            cbSource.MaximumSize = new Size(300, 0);
            cbSource.MinimumSize = new Size(150, 0);
            cbSource.Name = "cbSource";
            cbSource.ObjectsGetter = null;
            cbSource.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            cbSource.Properties.Initialized = false;
            cbSource.Properties.RemoveSelectedConnection = false;
            cbSource.Size = new Size(200, 20);
            cbSource.StyleController = lcMain;
            cbSource.TabIndex = 4;
            // 
            // layoutControlGroupRoot
            // 
            layoutControlGroupRoot.CustomizationFormText = "Root";
            layoutControlGroupRoot.EnableIndentsWithoutBorders = DefaultBoolean.True;
            layoutControlGroupRoot.GroupBordersVisible = false;
            layoutControlGroupRoot.Items.AddRange(new BaseLayoutItem[] { lciDatabaseMapping, lciGeneralProgress, lcgTopPanel });
            layoutControlGroupRoot.Location = new Point(0, 0);
            layoutControlGroupRoot.Name = "Root";
            layoutControlGroupRoot.OptionsItemText.TextToControlDistance = 4;
            layoutControlGroupRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlGroupRoot.Size = new Size(1024, 550);
            layoutControlGroupRoot.TextVisible = false;
            // 
            // lciDatabaseMapping
            // 
            lciDatabaseMapping.Control = gcDatabaseMapping;
            lciDatabaseMapping.CustomizationFormText = "Database Mapping:";
            lciDatabaseMapping.Location = new Point(0, 46);
            lciDatabaseMapping.Name = "lciDatabaseMapping";
            lciDatabaseMapping.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            lciDatabaseMapping.Size = new Size(1024, 504);
            lciDatabaseMapping.Text = "Database Mapping:";
            lciDatabaseMapping.TextLocation = (Locations)3;
            lciDatabaseMapping.TextSize = new Size(0, 0);
            lciDatabaseMapping.TextVisible = false;
            // 
            // lciGeneralProgress
            // 
            lciGeneralProgress.Control = progressBarGeneralProgress;
            lciGeneralProgress.CustomizationFormText = "lciGeneralProgress";
            lciGeneralProgress.Location = new Point(0, 42);
            lciGeneralProgress.MaxSize = new Size(0, 4);
            lciGeneralProgress.MinSize = new Size(50, 4);
            lciGeneralProgress.Name = "lciGeneralProgress";
            lciGeneralProgress.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            lciGeneralProgress.Size = new Size(1024, 4);
            lciGeneralProgress.SizeConstraintsType = SizeConstraintsType.Custom;
            lciGeneralProgress.TextAlignMode = (TextAlignModeItem)2;
            lciGeneralProgress.TextSize = new Size(0, 0);
            lciGeneralProgress.TextToControlDistance = 0;
            lciGeneralProgress.TextVisible = false;
            // 
            // lcgTopPanel
            // 
            lcgTopPanel.CaptionImagePadding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            lcgTopPanel.CustomizationFormText = "lcgTopPanel";
            lcgTopPanel.EnableIndentsWithoutBorders = DefaultBoolean.True;
            lcgTopPanel.Items.AddRange(new BaseLayoutItem[] { lciSource, lciTarget, lciSettings, lciStartStop, lciFilter, filterSeparator, lciRefresh, emptySpaceItemRight, emptySpaceItemLeft, lciSelectedDatabases });
            lcgTopPanel.Location = new Point(0, 0);
            lcgTopPanel.Name = "lcgTopPanel";
            lcgTopPanel.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 4, 4);
            lcgTopPanel.Size = new Size(1024, 42);
            lcgTopPanel.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            lcgTopPanel.TextVisible = false;
            // 
            // lciSource
            // 
            lciSource.Control = cbSource;
            lciSource.ControlAlignment = ContentAlignment.MiddleCenter;
            lciSource.CustomizationFormText = "Source Connection:";
            lciSource.Location = new Point(254, 0);
            lciSource.Name = "lciSource";
            lciSource.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 6, 6);
            lciSource.Size = new Size(200, 32);
            lciSource.TextSize = new Size(0, 0);
            lciSource.TextVisible = false;
            // 
            // lciTarget
            // 
            lciTarget.Control = cbTarget;
            lciTarget.ControlAlignment = ContentAlignment.MiddleCenter;
            lciTarget.CustomizationFormText = "Target Connection:";
            lciTarget.Location = new Point(504, 0);
            lciTarget.Name = "lciTarget";
            lciTarget.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 6, 6);
            lciTarget.Size = new Size(200, 32);
            lciTarget.TextSize = new Size(0, 0);
            lciTarget.TextVisible = false;
            // 
            // lciSettings
            // 
            lciSettings.Control = btnSettings;
            lciSettings.CustomizationFormText = "lciSettings";
            lciSettings.ImageAlignment = ContentAlignment.MiddleCenter;
            lciSettings.Location = new Point(828, 0);
            lciSettings.Name = "lciSettings";
            lciSettings.Padding = new DevExpress.XtraLayout.Utils.Padding(8, 0, 4, 4);
            lciSettings.Size = new Size(32, 32);
            lciSettings.TextSize = new Size(0, 0);
            lciSettings.TextVisible = false;
            // 
            // lciStartStop
            // 
            lciStartStop.Control = btnStartStop;
            lciStartStop.CustomizationFormText = "lciStartStop";
            lciStartStop.Location = new Point(454, 0);
            lciStartStop.Name = "lciStartStop";
            lciStartStop.Padding = new DevExpress.XtraLayout.Utils.Padding(8, 8, 0, 0);
            lciStartStop.Size = new Size(50, 32);
            lciStartStop.TextSize = new Size(0, 0);
            lciStartStop.TextVisible = false;
            // 
            // lciFilter
            // 
            lciFilter.Control = filterControl;
            lciFilter.CustomizationFormText = "lciFilter";
            lciFilter.Location = new Point(870, 0);
            lciFilter.Name = "lciFilter";
            lciFilter.Padding = new DevExpress.XtraLayout.Utils.Padding(8, 0, 6, 6);
            lciFilter.Size = new Size(132, 32);
            lciFilter.TextSize = new Size(0, 0);
            lciFilter.TextVisible = false;
            // 
            // filterSeparator
            // 
            filterSeparator.AllowHotTrack = false;
            filterSeparator.CustomizationFormText = "filterSeparator";
            filterSeparator.Location = new Point(860, 0);
            filterSeparator.Name = "filterSeparator";
            filterSeparator.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            filterSeparator.Size = new Size(10, 32);
            filterSeparator.Spacing = new DevExpress.XtraLayout.Utils.Padding(8, 0, 0, 0);
            // 
            // lciRefresh
            // 
            lciRefresh.Control = btnRefresh;
            lciRefresh.Location = new Point(804, 0);
            lciRefresh.Name = "lciRefresh";
            lciRefresh.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 4, 4);
            lciRefresh.Size = new Size(24, 32);
            lciRefresh.TextSize = new Size(0, 0);
            lciRefresh.TextVisible = false;
            // 
            // emptySpaceItemRight
            // 
            emptySpaceItemRight.AllowHotTrack = false;
            emptySpaceItemRight.Location = new Point(704, 0);
            emptySpaceItemRight.Name = "emptySpaceItemRight";
            emptySpaceItemRight.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            emptySpaceItemRight.Size = new Size(100, 32);
            emptySpaceItemRight.TextSize = new Size(0, 0);
            // 
            // emptySpaceItemLeft
            // 
            emptySpaceItemLeft.AllowHotTrack = false;
            emptySpaceItemLeft.Location = new Point(154, 0);
            emptySpaceItemLeft.Name = "emptySpaceItemLeft";
            emptySpaceItemLeft.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            emptySpaceItemLeft.Size = new Size(100, 32);
            emptySpaceItemLeft.TextSize = new Size(0, 0);
            // 
            // lciSelectedDatabases
            // 
            lciSelectedDatabases.Control = lbSelectedDatabases;
            lciSelectedDatabases.Location = new Point(0, 0);
            lciSelectedDatabases.Name = "lciSelectedDatabases";
            lciSelectedDatabases.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            lciSelectedDatabases.Size = new Size(154, 32);
            lciSelectedDatabases.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 11, 0);
            lciSelectedDatabases.TextSize = new Size(0, 0);
            lciSelectedDatabases.TextVisible = false;
            // 
            // progressTimer
            // 
            progressTimer.Interval = 2000;
            progressTimer.Tick += progressTimer_Tick;
            // 
            // CopyDatabasesView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lcMain);
            Name = "CopyDatabasesView";
            Size = new Size(1024, 550);
            ((ISupportInitialize)lcMain).EndInit();
            lcMain.ResumeLayout(false);
            ((ISupportInitialize)progressBarGeneralProgress.Properties).EndInit();
            ((ISupportInitialize)progressBarGeneralProgress).EndInit();
            ((ISupportInitialize)gcDatabaseMapping).EndInit();
            ((ISupportInitialize)gridViewDatabaseMapping).EndInit();
            ((ISupportInitialize)riCheckEditInclude).EndInit();
            ((ISupportInitialize)riSourceDatabase).EndInit();
            ((ISupportInitialize)riCheckEditIncludeData).EndInit();
            ((ISupportInitialize)riCheckEditDropIfExists).EndInit();
            ((ISupportInitialize)riTargetDatabase).EndInit();
            ((ISupportInitialize)riComboBoxStatus).EndInit();
            ((ISupportInitialize)progressRepozitoryItem).EndInit();
            ((ISupportInitialize)cbTarget.Properties).EndInit();
            ((ISupportInitialize)cbTarget).EndInit();
            ((ISupportInitialize)cbSource.Properties).EndInit();
            ((ISupportInitialize)cbSource).EndInit();
            ((ISupportInitialize)layoutControlGroupRoot).EndInit();
            ((ISupportInitialize)lciDatabaseMapping).EndInit();
            ((ISupportInitialize)lciGeneralProgress).EndInit();
            ((ISupportInitialize)lcgTopPanel).EndInit();
            ((ISupportInitialize)lciSource).EndInit();
            ((ISupportInitialize)lciTarget).EndInit();
            ((ISupportInitialize)lciSettings).EndInit();
            ((ISupportInitialize)lciStartStop).EndInit();
            ((ISupportInitialize)lciFilter).EndInit();
            ((ISupportInitialize)filterSeparator).EndInit();
            ((ISupportInitialize)lciRefresh).EndInit();
            ((ISupportInitialize)emptySpaceItemRight).EndInit();
            ((ISupportInitialize)emptySpaceItemLeft).EndInit();
            ((ISupportInitialize)lciSelectedDatabases).EndInit();
            ResumeLayout(false);
        }

        private void InitLocalization()
        {
            lcMain.Text = SchemaToolsRes.CopyDatabasesView_lcMain_Text;
            btnRefresh.ToolTip = SchemaToolsRes.CopyDatabasesView_btnRefresh_ToolTip;
            btnSettings.ToolTip = SchemaToolsRes.CopyDatabasesView_btnSettings_ToolTip;
            btnStartStop.ToolTip = SchemaToolsRes.CopyDatabasesView_btnStartStop_ToolTip;
            riCheckEditInclude.Caption = SchemaToolsRes.CopyDatabasesView_riCheckEditInclude_Caption;
            gridColumnSource.Caption = SchemaToolsRes.CopyDatabasesView_gridColumnSource_Caption;
            gridColumnIncludeData.Caption = SchemaToolsRes.CopyDatabasesView_gridColumnIncludeData_Caption;
            riCheckEditIncludeData.Caption = SchemaToolsRes.CopyDatabasesView_riCheckEditIncludeData_Caption;
            gridColumnDropIfExists.Caption = SchemaToolsRes.CopyDatabasesView_gridColumnDropIfExists_Caption;
            riCheckEditDropIfExists.Caption = SchemaToolsRes.CopyDatabasesView_riCheckEditDropIfExists_Caption;
            gridColumnTarget.Caption = SchemaToolsRes.CopyDatabasesView_gridColumnTarget_Caption;
            gridColumnProgress.Caption = SchemaToolsRes.CopyDatabasesView_gridColumnProgress_Caption;
            gridColumnTime.Caption = SchemaToolsRes.CopyDatabasesView_gridColumnTime_Caption;
            lciDatabaseMapping.Text = SchemaToolsRes.CopyDatabasesView_lciDatabaseMapping_Text;
            lbSelectedDatabases.Text = SchemaToolsRes.CopyDatabasesView_lbSelectedDatabases_Text;
        }

        #endregion
    }
}
