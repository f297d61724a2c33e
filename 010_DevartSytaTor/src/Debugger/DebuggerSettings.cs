/*
 * Options page for the debugger's general settings, plus an empty user-settings provider for the
 * Debugger feature. The page edits the "Debugger" option group. LoadToControls opens an edit
 * session and fills the controls, ApplyChanges writes them back and commits the session, and
 * DiscardChanges ends the session without saving, so LoadToControls must run before either. Two
 * stored flags select one of three radio buttons for what happens after edits made while
 * debugging, and a spin editor holds the timeout in seconds, from 30 to 9999.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Devart.Shell.Common;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor.Debugger
{
	#region StepOptionsInfoPage

	[DebuggerOptionPageCategory]
	[OptionPage(Id = "Debugger",
		Resource = typeof(GlossaryRes),
		Category = "Debugger",
		Name = "General",
		Feature = "Debugger")]
	internal class DebuggingGeneralOptions : BaseOptionsControl
	{
		private System.ComponentModel.IContainer components;
		protected LabelControl lbSettingsPan;
		private TableLayoutPanel tlpEditDebug;
		private CheckEdit rbWarnChanges;
		private CheckEdit rbAlwaysContinue;
		private CheckEdit rbAlwaysRestart;
		private SpinEdit edTimeout;
		private LabelControl lbTimeout;
		private LabelControl lbSec;
		private TableLayoutPanel tlpTimeout;
		private TableLayoutPanel tableLayoutPanel;
		protected LabelControl lbEditAndContinue;

		/// <summary>
		/// Group handle returned by StartEditGroup; it is null until LoadToControls runs, and
		/// ApplyChanges writes through it.
		/// </summary>
		IOptionGroup _options;

		public DebuggingGeneralOptions()
		{
			InitializeComponent();
			SetupControls();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();

			base.Dispose(disposing);
		}

		#region IOptionsToControlsBinder Members

		public override bool CanResetPageDefaults
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Shown in a Visual Studio shell; elsewhere, only when the SSMSDebugger feature is
		/// available.
		/// </summary>
		public override bool IsPageAvailable
		{
			get
			{
				return ServiceManager.Shell.IdeType == IdeType.VisualStudio
				|| ServiceManager.Features.IsAvailable("SSMSDebugger");
			}
		}

		public override string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.OptionsDebuggingGeneral;
			}
		}

		public override string NotificationText
		{
			get
			{
				return ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.TeamComputingMessage1);
			}
		}

		string[] _pageOptions;
		public override string OptionGroupId
		{
			get
			{
				return "Debugger";
			}
		}

		/// <summary>
		/// Built on first read and cached; lists the three option keys this page binds.
		/// </summary>
		public override IEnumerable<string> PageOptions
		{
			get
			{
				return _pageOptions
					?? (_pageOptions = new string[]
					{
						"DebugContinueWithoutSaving",
						"DebugSaveAndRestart",
						"DebugTimeout"
					});
			}
		}

		/// <summary>
		/// Loading options to UI control.
		/// </summary>
		public override void LoadToControls()
		{
			this._options = ServiceManager.Options.StartEditGroup("Debugger");
			this.UpdateFromGroup(this._options);
		}

		/// <summary>
		/// Perform reloading options from option group.
		/// </summary>
		/// <param name="group">Option group.</param>
		public override void UpdateFromGroup(IOptionGroup group)
		{
			// Continue wins over restart when both flags are set; with neither set, the warn
			// button is chosen.
			if ((bool)group.GetValue("DebugContinueWithoutSaving"))
				rbAlwaysContinue.Checked = true;
			else
				if ((bool)group.GetValue("DebugSaveAndRestart"))
				rbAlwaysRestart.Checked = true;
			else
				rbWarnChanges.Checked = true;
			// The stored value is unboxed straight to int, so it must be stored as an int.
			edTimeout.Value = (int)group.GetValue("DebugTimeout");
		}

		/// <summary>
		/// Performs saving options from controls to option group.
		/// </summary>
		public override void ApplyChanges()
		{
			// The three buttons share radio group 0, so at most one is checked; the warn choice is
			// stored as both flags false.
			this._options.SetValue("DebugContinueWithoutSaving", rbAlwaysContinue.Checked);
			this._options.SetValue("DebugSaveAndRestart", rbAlwaysRestart.Checked);
			int value;
			// Reads the editor's text rather than its Value; text that doesn't parse leaves the
			// stored timeout unchanged.
			if (int.TryParse(this.edTimeout.Text, out value))
				this._options.SetValue("DebugTimeout", value);
			// Passing true commits the edit session opened in LoadToControls.
			ServiceManager.Options.FinishEditGroup("Debugger", true);
		}

		/// <summary>
		/// Sets this options info page to its initial state.
		/// </summary>
		public override void DiscardChanges()
		{
			base.DiscardChanges();

			// Passing false ends the session without saving the values set in it.
			ServiceManager.Options.FinishEditGroup("Debugger", false);
		}
		#endregion

		/// <summary>
		/// Builds a four-row table: the Settings header, the timeout row, the Edit and Continue
		/// header, then the three radio buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettingsPan = new LabelControl();
			this.tlpEditDebug = new TableLayoutPanel();
			this.rbWarnChanges = new CheckEdit();
			this.rbAlwaysRestart = new CheckEdit();
			this.rbAlwaysContinue = new CheckEdit();
			this.edTimeout = new SpinEdit();
			this.lbTimeout = new LabelControl();
			this.lbSec = new LabelControl();
			this.tlpTimeout = new TableLayoutPanel();
			this.tableLayoutPanel = new TableLayoutPanel();
			this.lbEditAndContinue = new LabelControl();
			this.tlpEditDebug.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.rbWarnChanges)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbWarnChanges.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysRestart)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysRestart.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysContinue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysContinue.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edTimeout.Properties)).BeginInit();
			this.tlpTimeout.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbSettingsPan.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
			this.lbSettingsPan.Appearance.Options.UseFont = true;
			this.lbSettingsPan.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.lbSettingsPan.LineLocation = LineLocation.Center;
			this.lbSettingsPan.LineVisible = true;
			this.lbSettingsPan.Location = new Point(0, 0);
			this.lbSettingsPan.Margin = new Padding(0, 0, 0, 8);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new Size(619, 13);
			this.lbSettingsPan.TabIndex = 0;
			this.lbSettingsPan.Text = "Settings";
			// 
			// tlpEditDebug
			// 
			this.tlpEditDebug.AutoSize = true;
			this.tlpEditDebug.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tlpEditDebug.ColumnCount = 1;
			this.tlpEditDebug.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tlpEditDebug.Controls.Add(this.rbWarnChanges, 0, 0);
			this.tlpEditDebug.Controls.Add(this.rbAlwaysRestart, 0, 1);
			this.tlpEditDebug.Controls.Add(this.rbAlwaysContinue, 0, 2);
			this.tlpEditDebug.Location = new Point(8, 78);
			this.tlpEditDebug.Margin = new Padding(8, 0, 0, 0);
			this.tlpEditDebug.Name = "tlpEditDebug";
			this.tlpEditDebug.RowCount = 3;
			this.tlpEditDebug.RowStyles.Add(new RowStyle());
			this.tlpEditDebug.RowStyles.Add(new RowStyle());
			this.tlpEditDebug.RowStyles.Add(new RowStyle());
			this.tlpEditDebug.Size = new Size(250, 65);
			this.tlpEditDebug.TabIndex = 0;
			// 
			// rbWarnChanges
			// 
			this.rbWarnChanges.Location = new Point(0, 0);
			this.rbWarnChanges.Margin = new Padding(0, 0, 0, 4);
			this.rbWarnChanges.Name = "rbWarnChanges";
			this.rbWarnChanges.Properties.AutoWidth = true;
			this.rbWarnChanges.Properties.Caption = "&Warn me if I make changes";
			this.rbWarnChanges.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbWarnChanges.Properties.RadioGroupIndex = 0;
			this.rbWarnChanges.Size = new Size(152, 19);
			this.rbWarnChanges.TabIndex = 0;
			this.rbWarnChanges.TabStop = false;
			// 
			// rbAlwaysRestart
			// 
			this.rbAlwaysRestart.Location = new Point(0, 23);
			this.rbAlwaysRestart.Margin = new Padding(0, 0, 0, 4);
			this.rbAlwaysRestart.Name = "rbAlwaysRestart";
			this.rbAlwaysRestart.Properties.AutoWidth = true;
			this.rbAlwaysRestart.Properties.Caption = "Always &restart debugging after I make changes";
			this.rbAlwaysRestart.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbAlwaysRestart.Properties.RadioGroupIndex = 0;
			this.rbAlwaysRestart.Size = new Size(250, 19);
			this.rbAlwaysRestart.TabIndex = 1;
			this.rbAlwaysRestart.TabStop = false;
			// 
			// rbAlwaysContinue
			// 
			this.rbAlwaysContinue.Location = new Point(0, 46);
			this.rbAlwaysContinue.Margin = new Padding(0);
			this.rbAlwaysContinue.Name = "rbAlwaysContinue";
			this.rbAlwaysContinue.Properties.AutoWidth = true;
			this.rbAlwaysContinue.Properties.Caption = "Always &ignore changes and continue debugging";
			this.rbAlwaysContinue.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbAlwaysContinue.Properties.RadioGroupIndex = 0;
			this.rbAlwaysContinue.Size = new Size(250, 19);
			this.rbAlwaysContinue.TabIndex = 2;
			this.rbAlwaysContinue.TabStop = false;
			// 
			// edTimeout
			// 
			this.edTimeout.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.edTimeout.Location = new Point(46, 0);
			this.edTimeout.Margin = new Padding(4, 0, 4, 0);
			this.edTimeout.Name = "edTimeout";
			this.edTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edTimeout.Properties.Mask.EditMask = "###0;";
			this.edTimeout.Properties.Mask.ShowPlaceHolders = false;
			this.edTimeout.Properties.MaxValue = new decimal(new int[] { 9999, 0, 0, 0 });
			this.edTimeout.Properties.MinValue = new decimal(new int[] { 30, 0, 0, 0 });
			this.edTimeout.Properties.ValidateOnEnterKey = true;
			this.edTimeout.Size = new Size(60, 20);
			this.edTimeout.TabIndex = 23;
			// 
			// lbTimeout
			// 
			this.lbTimeout.Anchor = AnchorStyles.Left;
			this.lbTimeout.AutoSizeMode = LabelAutoSizeMode.Horizontal;
			this.lbTimeout.Location = new Point(0, 3);
			this.lbTimeout.Margin = new Padding(0, 0, 4, 0);
			this.lbTimeout.Name = "lbTimeout";
			this.lbTimeout.Size = new Size(38, 13);
			this.lbTimeout.TabIndex = 22;
			this.lbTimeout.Text = "&Timeout";
			// 
			// lbSec
			// 
			this.lbSec.Anchor = AnchorStyles.Left;
			this.lbSec.AutoSizeMode = LabelAutoSizeMode.Horizontal;
			this.lbSec.Location = new Point(114, 3);
			this.lbSec.Margin = new Padding(4, 0, 4, 0);
			this.lbSec.Name = "lbSec";
			this.lbSec.Size = new Size(16, 13);
			this.lbSec.TabIndex = 100;
			this.lbSec.Text = "sec";
			// 
			// tlpTimeout
			// 
			this.tlpTimeout.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tlpTimeout.AutoSize = true;
			this.tlpTimeout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tlpTimeout.ColumnCount = 3;
			this.tlpTimeout.ColumnStyles.Add(new ColumnStyle());
			this.tlpTimeout.ColumnStyles.Add(new ColumnStyle());
			this.tlpTimeout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tlpTimeout.Controls.Add(this.lbTimeout, 0, 0);
			this.tlpTimeout.Controls.Add(this.edTimeout, 1, 0);
			this.tlpTimeout.Controls.Add(this.lbSec, 2, 0);
			this.tlpTimeout.Location = new Point(8, 21);
			this.tlpTimeout.Margin = new Padding(8, 0, 0, 0);
			this.tlpTimeout.Name = "tlpTimeout";
			this.tlpTimeout.RowCount = 1;
			this.tlpTimeout.RowStyles.Add(new RowStyle());
			this.tlpTimeout.Size = new Size(611, 20);
			this.tlpTimeout.TabIndex = 21;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.tlpEditDebug, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.lbSettingsPan, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.tlpTimeout, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.lbEditAndContinue, 0, 2);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Margin = new Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 4;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel.Size = new Size(619, 298);
			this.tableLayoutPanel.TabIndex = 4;
			// 
			// lbEditAndContinue
			// 
			this.lbEditAndContinue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbEditAndContinue.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
			this.lbEditAndContinue.Appearance.Options.UseFont = true;
			this.lbEditAndContinue.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.lbEditAndContinue.LineLocation = LineLocation.Center;
			this.lbEditAndContinue.LineVisible = true;
			this.lbEditAndContinue.Location = new Point(0, 57);
			this.lbEditAndContinue.Margin = new Padding(0, 16, 0, 8);
			this.lbEditAndContinue.Name = "lbEditAndContinue";
			this.lbEditAndContinue.Size = new Size(619, 13);
			this.lbEditAndContinue.TabIndex = 0;
			this.lbEditAndContinue.Text = "Edit and Continue";
			// 
			// DebuggingGeneralOptions
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "DebuggingGeneralOptions";
			this.Size = new Size(619, 298);
			this.tlpEditDebug.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.rbWarnChanges.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbWarnChanges)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysRestart.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysRestart)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysContinue.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAlwaysContinue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edTimeout.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edTimeout)).EndInit();
			this.tlpTimeout.ResumeLayout(false);
			this.tlpTimeout.PerformLayout();
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Replaces the designer's fixed captions with resource strings, so it must run after
		/// InitializeComponent.
		/// </summary>
		void SetupControls()
		{
			lbSettingsPan.Text = DebuggerRes.DebuggingGeneralOptions_lbSettingsPan_Text;
			rbWarnChanges.Properties.Caption = DebuggerRes.DebuggingGeneralOptions_rbWarnChanges_Properties_Caption;
			rbAlwaysRestart.Properties.Caption = DebuggerRes.DebuggingGeneralOptions_rbAlwaysRestart_Properties_Caption;
			rbAlwaysContinue.Properties.Caption = DebuggerRes.DebuggingGeneralOptions_rbAlwaysContinue_Properties_Caption;
			lbTimeout.Text = DebuggerRes.DebuggingGeneralOptions_lbTimeout_Text;
			lbSec.Text = DebuggerRes.DebuggingGeneralOptions_lbSec_Text;
			lbEditAndContinue.Text = DebuggerRes.DebuggingGeneralOptions_lbEditAndContinue_Text;
		}
	}
	#endregion

	/// <summary>
	/// Registers the Debugger entry among user settings at order 150; the class adds nothing to its
	/// base.
	/// </summary>
	[OptionsUserSettingsCategory]
	[UserSettingsOptionAttribute("Debugger",
		Category = "Options",
		Name = "UserSettings_DebuggerCaption",
		Description = "UserSettings_DebuggerDescription",
		Order = 150,
		Resource = typeof(DebuggerSR))]
	[UserSettingsProviderAttribute(Feature = "Debugger")]
	internal class DebuggerSettingsProvider: UserSettingsProvider
	{

	}
}
