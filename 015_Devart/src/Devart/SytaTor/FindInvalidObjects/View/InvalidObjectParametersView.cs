/*
 * Hosts the wizard page where the user picks a connection, with the databases view below it fed
 * from the same view model. SetViewModel binds the page, and the view model then turns the loading
 * indicator on and off through the IWizardDialogPage calls. When the user changes the connection,
 * OnConnectionChanging asks the view model to set up that connection's databases, then either
 * opens the databases flyout or puts the previous value back. The isUpdatingConnection flag is
 * shared by both paths so that values assigned from code never reach the view model.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.UI;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.ViewModel;

namespace Devart.SytaTor.FindInvalidObjects.View {
/// <summary>
/// Parameters panel: connection picker with tooltip, above the databases view.
/// </summary>
internal class InvalidObjectParametersView : ScalableControl, IWizardDialogPage
{
	private FindInvalidObjectsSearchParametersViewModel viewModel;

	private ComboBoxLoadingExtender connectionTracker;

	private bool isUpdatingConnection;

	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

	private DevExpress.Utils.ToolTipController toolTipController;

	private DevExpress.XtraEditors.LabelControl lbConnection;

	private Devart.SytaTor.Controls.ConnectionComboBox cbConnection;

	private DatabasesView databasesView;

	public InvalidObjectParametersView()
	{
		InitializeComponent();
		InitializeLocalization();
		// Must come after InitializeComponent, which creates the combo box this extender wraps.
		connectionTracker = new ComboBoxLoadingExtender(cbConnection);
	}

	/// <summary>
	/// isUpdatingConnection is set while the connection is assigned from code, so
	/// OnConnectionChanging does not send that value back to the view model.
	/// </summary>
	public void SetViewModel(FindInvalidObjectsSearchParametersViewModel model)
	{
		viewModel = model;
		viewModel.Wizard = this;
		// The databases view is bound to the nested ConnectionsViewModel, and DatabasesView keeps
		// only its first model, so later calls here reload its list without rebinding it.
		databasesView.SetViewModel(model.ConnectionsViewModel);
		cbConnection.Provider = viewModel.Container.Id;
		isUpdatingConnection = true;
		try
		{
			cbConnection.SetValue(viewModel.SelectedConnection);
		}
		finally
		{
			isUpdatingConnection = false;
		}
	}

	internal void StartConnectionTracking()
	{
		// The combo box shows its loading state until StopConnectionTracking or ResetState hides
		// it.
		connectionTracker.ShowLoading();
	}

	internal void StopConnectionTracking()
	{
		connectionTracker.HideLoading();
	}

	// The view model tells this page while the chosen connection opens and its databases load: the connection box
	// shows that it is opening meanwhile.
	void IWizardDialogPage.SetUpdatingState()
	{
		StartConnectionTracking();
	}

	void IWizardDialogPage.SetReadyState(object parameters)
	{
	}

	void IWizardDialogPage.ResetState()
	{
		StopConnectionTracking();
	}

	private void OnGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
	{
		// The tooltip controller may serve other controls; only the connection box gets connection
		// details.
		if (e.SelectedControl != cbConnection)
		{
			return;
		}
		IDataConnection connection = (IDataConnection)cbConnection.SelectedItem;
		if (connection != null)
		{
			// The connection is the tooltip's identity object, so the tooltip is rebuilt when the
			// selection changes; the display connection string is its text.
			e.Info = new ToolTipControlInfo(connection, connection.DisplayConnectionString);
			e.Info.Title = connection.Name;
			if (connection.Image != null)
			{
				e.Info.ToolTipImage = connection.Image;
			}
		}
	}

	/// <summary>
	/// async void: the change is not cancelled; instead, when the view model refuses the new
	/// connection, the old value is written back afterwards.
	/// </summary>
	private async void OnConnectionChanging(object sender, ChangingEventArgs e)
	{
		if (!isUpdatingConnection)
		{
			// Saved before the await so that a refused change restores the value the box held
			// before this edit.
			object oldValue = e.OldValue;
			// On acceptance the databases flyout opens at once, but only if a connection is now
			// selected.
			if (await viewModel.SetupDatabasesAsync((IDataConnection)e.NewValue, null))
			{
				if (viewModel.SelectedConnection != null)
				{
					databasesView.ShowBeakForm();
				}
				return;
			}
			// The flag stops this reverting assignment from re-entering the handler and asking the
			// view model again.
			isUpdatingConnection = true;
			try
			{
				cbConnection.EditValue = oldValue;
			}
			finally
			{
				isUpdatingConnection = false;
			}
		}
	}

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
		components = new System.ComponentModel.Container();
		tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
		lbConnection = new DevExpress.XtraEditors.LabelControl();
		cbConnection = new Devart.SytaTor.Controls.ConnectionComboBox();
		toolTipController = new DevExpress.Utils.ToolTipController(components);
		databasesView = new DatabasesView();
		tableLayoutPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)cbConnection).BeginInit();
		((System.ComponentModel.ISupportInitialize)cbConnection.Properties).BeginInit();
		SuspendLayout();
		tableLayoutPanel.AutoSize = true;
		tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		tableLayoutPanel.ColumnCount = 1;
		tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
		tableLayoutPanel.Controls.Add(lbConnection, 0, 0);
		tableLayoutPanel.Controls.Add(cbConnection, 0, 1);
		tableLayoutPanel.Controls.Add(databasesView, 0, 2);
		tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
		tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
		tableLayoutPanel.Name = "tableLayoutPanel";
		tableLayoutPanel.RowCount = 4;
		tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
		tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
		tableLayoutPanel.Size = new System.Drawing.Size(208, 203);
		tableLayoutPanel.TabIndex = 0;
		lbConnection.AllowHtmlString = true;
		lbConnection.Location = new System.Drawing.Point(10, 8);
		lbConnection.Margin = new System.Windows.Forms.Padding(10, 8, 8, 4);
		lbConnection.Name = "lbConnection";
		lbConnection.Size = new System.Drawing.Size(63, 13);
		lbConnection.TabIndex = 0;
		lbConnection.Text = "<b>Connection</b>";
		cbConnection.CanBeEmpty = false;
		cbConnection.ForceRefresh = true;
		cbConnection.Initialized = false;
		cbConnection.Location = new System.Drawing.Point(8, 25);
		cbConnection.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
		cbConnection.Name = "cbConnection";
		cbConnection.ObjectsGetter = null;
		cbConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
		{
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
		});
		cbConnection.Properties.Initialized = false;
		cbConnection.Size = new System.Drawing.Size(192, 20);
		cbConnection.TabIndex = 0;
		cbConnection.ToolTipController = toolTipController;
		cbConnection.EditValueChanging += OnConnectionChanging;
		toolTipController.GetActiveObjectInfo += OnGetActiveObjectInfo;
		databasesView.Dock = System.Windows.Forms.DockStyle.Fill;
		databasesView.Location = new System.Drawing.Point(0, 53);
		databasesView.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
		databasesView.Name = "databasesView";
		databasesView.ScaleControls = true;
		databasesView.Size = new System.Drawing.Size(208, 130);
		databasesView.TabIndex = 1;
		databasesView.UseCustomActiveControlTracking = false;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		base.Controls.Add(tableLayoutPanel);
		base.Margin = new System.Windows.Forms.Padding(0);
		base.Name = "InvalidObjectParametersView";
		base.Size = new System.Drawing.Size(208, 203);
		tableLayoutPanel.ResumeLayout(false);
		tableLayoutPanel.PerformLayout();
		((System.ComponentModel.ISupportInitialize)cbConnection.Properties).EndInit();
		((System.ComponentModel.ISupportInitialize)cbConnection).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}

	private void InitializeLocalization()
	{
		// Replaces the designer text of the label with the localized resource string.
		lbConnection.Text = FindInvalidObjectsRes.InvalidObjectParametersView_lbConnection_Text;
	}
}
}
