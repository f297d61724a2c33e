/*
 * Builds the data viewer's views at run time. Each compare view stores its view model and lays out
 * a status bar. It then hosts a read-only compare control from the text compare service, binds
 * both status captions to the model and follows its ViewWhiteSpaces. ShowDifferences and
 * HideDifferences fill or empty both sides. The hex view hosts a hex editor bound to the model's
 * Value and StatusText, and the error view shows a centered message. Search members pass through
 * to the hosted control.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using Devart.Common;
using Devart.SytaTor.Data;
using Devart.Shell;

namespace Devart.SytaTor
{
	#region /HexDiffLobView.cs
	partial class HexDiffLobView
	{
		/// <summary>
		/// The compare control is created and hosted after InitializeComponent has built the status
		/// bar, and the bindings come last.
		/// </summary>
		public HexDiffLobView(Devart.SytaTor.DiffHexLobViewModel dataFilter)
		{
			dataFilter_ = dataFilter;

			InitializeComponent();
			ITextCompareService textCompare = ServiceManager.GetService<ITextCompareService>();
			ITextCompareEngine engine = textCompare.GetEngine(TextCompareEngineType.StringSyntaxHighlighting);
			impl_ = textCompare.CreateControl(engine.Id, null);
			impl_.ReadOnly = true;
			impl_.Create(this);

			this.BackColor = System.Drawing.SystemColors.Control;
			// With OnPropertyChanged updates, the caption follows each StatusCaption change of the
			// model.
			statusCaption_.DataBindings.Add("Caption", dataFilter, "StatusCaption", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			statusCaptionDiff_.DataBindings.Add("Caption", dataFilter, "StatusCaptionDiff", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

			dataFilter_.PropertyChanged += dataFilter_PropertyChanged;
		}

		public Devart.Shell.TextCompareControlType ActiveEditorType { get { return impl_.ActiveEditorType; } }
		
		public void HideDifferences() {
			impl_.ShowDifferences = false;
			// Both sides are emptied, so nothing from the last comparison stays shown.
			impl_.SetTexts(string.Empty, string.Empty, null);
		}

		public void ShowDifferences() {
			impl_.ShowDifferences = true;
			// Reads the model's Value1 and Value2 at call time; later changes to them are not
			// shown until this is called again.
			impl_.SetTexts(dataFilter_.Value1, dataFilter_.Value2, null);
		}

		void dataFilter_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Only ViewWhiteSpaces is mirrored, and only when it changes; its value at
			// construction is not copied.
			if (e.PropertyName == "ViewWhiteSpaces")
				impl_.ShowWhiteSpaces = dataFilter_.ViewWhiteSpaces;
		}
		
		// Interface ITextSearchProvider
		public int ItemCount {
			// A hosted control without ITextSearchProvider gives 0 items and null targets.
			get { return ((impl_ as ITextSearchProvider) == null ? 0 : (impl_ as ITextSearchProvider).ItemCount); }
		}
		
		public ITextSearchProvider NextTarget {
			get { return (impl_ as ITextSearchProvider) == null ? null : (impl_ as ITextSearchProvider).NextTarget; }
		}

		public ITextSearchProvider SearchTarget {
			get { return (impl_ as ITextSearchProvider) == null ? null : (impl_ as ITextSearchProvider).SearchTarget; }
		}
		
		protected override void Dispose(bool disposing) {
			// components_ holds the bar manager created in InitializeComponent.
			if (disposing && components_ != null) components_.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Builds a bottom status bar with two spring-sized captions, ids 0 and 1, so MaxItemId is
		/// 2.
		/// </summary>
		void InitializeComponent() {
			components_ = new System.ComponentModel.Container();
			barManager_ = new DevExpress.XtraBars.BarManager(components_);
			statusBar_ = new DevExpress.XtraBars.Bar();
			statusCaption_ = new DevExpress.XtraBars.BarStaticItem();
			statusCaptionDiff_ = new DevExpress.XtraBars.BarStaticItem();
			barDockControlTop_ = new DevExpress.XtraBars.BarDockControl();
			barDockControlBottom_ = new DevExpress.XtraBars.BarDockControl();
			barDockControlLeft_ = new DevExpress.XtraBars.BarDockControl();
			barDockControlRight_ = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(barManager_)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager_
			// 
			this.barManager_.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				statusBar_});
			this.barManager_.DockControls.Add(this.barDockControlTop_);
			this.barManager_.DockControls.Add(this.barDockControlBottom_);
			this.barManager_.DockControls.Add(this.barDockControlLeft_);
			this.barManager_.DockControls.Add(this.barDockControlRight_);
			this.barManager_.Form = this;
			this.barManager_.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.statusCaption_,
				this.statusCaptionDiff_});
			this.barManager_.MaxItemId = 2;
			this.barManager_.StatusBar = this.statusBar_;
			// 
			// statusBar_
			// 
			this.statusBar_.BarName = "statusBar";
			this.statusBar_.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.statusBar_.DockCol = 0;
			this.statusBar_.DockRow = 0;
			this.statusBar_.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.statusBar_.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.statusCaption_),
				new DevExpress.XtraBars.LinkPersistInfo(this.statusCaptionDiff_)});
			this.statusBar_.OptionsBar.AllowQuickCustomization = false;
			this.statusBar_.OptionsBar.DrawDragBorder = false;
			this.statusBar_.OptionsBar.UseWholeRow = true;
			// 
			// statusCaption_
			// 
			this.statusCaption_.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
			this.statusCaption_.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.statusCaption_.Id = 0;
			this.statusCaption_.Name = "lbStatus";
			// 
			// statusCaptionDiff_
			// 
			this.statusCaptionDiff_.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
			this.statusCaptionDiff_.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.statusCaptionDiff_.Id = 1;
			this.statusCaptionDiff_.Name = "lbStatusDiff";
			this.statusCaptionDiff_.TextAlignment = System.Drawing.StringAlignment.Far;
			// 
			// barDockControlTop_
			// 
			this.barDockControlTop_.CausesValidation = false;
			this.barDockControlTop_.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop_.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop_.Manager = this.barManager_;
			this.barDockControlTop_.Size = new System.Drawing.Size(150, 0);
			// 
			// barDockControlBottom_
			// 
			this.barDockControlBottom_.CausesValidation = false;
			this.barDockControlBottom_.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom_.Location = new System.Drawing.Point(0, 125);
			this.barDockControlBottom_.Manager = this.barManager_;
			this.barDockControlBottom_.Size = new System.Drawing.Size(150, 25);
			// 
			// barDockControlLeft_
			// 
			this.barDockControlLeft_.CausesValidation = false;
			this.barDockControlLeft_.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft_.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft_.Manager = this.barManager_;
			this.barDockControlLeft_.Size = new System.Drawing.Size(0, 125);
			// 
			// barDockControlRight_
			// 
			this.barDockControlRight_.CausesValidation = false;
			this.barDockControlRight_.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight_.Location = new System.Drawing.Point(150, 0);
			this.barDockControlRight_.Manager = this.barManager_;
			this.barDockControlRight_.Size = new System.Drawing.Size(0, 125);
			// 
			// HexDiffLobView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.barDockControlLeft_);
			this.Controls.Add(this.barDockControlRight_);
			this.Controls.Add(this.barDockControlBottom_);
			this.Controls.Add(this.barDockControlTop_);
			this.Name = "HexDiffLobView";
			((System.ComponentModel.ISupportInitialize)(barManager_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
	#endregion /HexDiffLobView.cs

	#region /TextDiffLobView.cs
	partial class TextDiffLobView
	{
		/// <summary>
		/// Same setup as HexDiffLobView, driven by a Devart.SytaTor.DiffTextLobViewModel.
		/// </summary>
		public TextDiffLobView(Devart.SytaTor.DiffTextLobViewModel dataFilter)
		{
			dataFilter_ = dataFilter;

			InitializeComponent();
			ITextCompareService textCompare = ServiceManager.GetService<ITextCompareService>();
			ITextCompareEngine engine = textCompare.GetEngine(TextCompareEngineType.StringSyntaxHighlighting);
			impl_ = textCompare.CreateControl(engine.Id, null);
			impl_.ReadOnly = true;
			// Read-only, so neither side's text can be edited in the view.
			impl_.Create(this);

			this.BackColor = System.Drawing.SystemColors.Control;
			statusCaption_.DataBindings.Add("Caption", dataFilter, "StatusCaption", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			statusCaptionDiff_.DataBindings.Add("Caption", dataFilter, "StatusCaptionDiff", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

			dataFilter_.PropertyChanged += dataFilter_PropertyChanged;
		}
		
		public Devart.Shell.TextCompareControlType ActiveEditorType { get { return impl_.ActiveEditorType; } }
		
		public void HideDifferences() {
			impl_.ShowDifferences = false;
			impl_.SetTexts(string.Empty, string.Empty, null);
		}

		public void ShowDifferences() {
			impl_.ShowDifferences = true;
			impl_.SetTexts(dataFilter_.Value1, dataFilter_.Value2, null);
		}

		void dataFilter_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "ViewWhiteSpaces")
				impl_.ShowWhiteSpaces = dataFilter_.ViewWhiteSpaces;
		}
		
		// Interface ITextSearchProvider
		public int ItemCount {
			get { return ((impl_ as ITextSearchProvider) == null ? 0 : (impl_ as ITextSearchProvider).ItemCount); }
		}

		public ITextSearchProvider NextTarget {
			get { return (impl_ as ITextSearchProvider) == null ? null : (impl_ as ITextSearchProvider).NextTarget; }
		}

		public ITextSearchProvider SearchTarget {
			get { return (impl_ as ITextSearchProvider) == null ? null : (impl_ as ITextSearchProvider).SearchTarget; }
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components_ != null) components_.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		void InitializeComponent() {
			components_ = new System.ComponentModel.Container();
			barManager_ = new DevExpress.XtraBars.BarManager(components_);
			statusBar_ = new DevExpress.XtraBars.Bar();
			statusCaption_ = new DevExpress.XtraBars.BarStaticItem();
			statusCaptionDiff_ = new DevExpress.XtraBars.BarStaticItem();
			barDockControlTop_ = new DevExpress.XtraBars.BarDockControl();
			barDockControlBottom_ = new DevExpress.XtraBars.BarDockControl();
			barDockControlLeft_ = new DevExpress.XtraBars.BarDockControl();
			barDockControlRight_ = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(barManager_)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager_
			// 
			this.barManager_.Bars.AddRange(new DevExpress.XtraBars.Bar[] { statusBar_});
			this.barManager_.DockControls.Add(this.barDockControlTop_);
			this.barManager_.DockControls.Add(this.barDockControlBottom_);
			this.barManager_.DockControls.Add(this.barDockControlLeft_);
			this.barManager_.DockControls.Add(this.barDockControlRight_);
			this.barManager_.Form = this;
			this.barManager_.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				statusCaption_,
				statusCaptionDiff_});
			this.barManager_.MaxItemId = 2;
			this.barManager_.StatusBar = this.statusBar_;
			// 
			// statusBar_
			// 
			this.statusBar_.BarName = "statusBar";
			this.statusBar_.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.statusBar_.DockCol = 0;
			this.statusBar_.DockRow = 0;
			this.statusBar_.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.statusBar_.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.statusCaption_)
				,new DevExpress.XtraBars.LinkPersistInfo(this.statusCaptionDiff_)
			});
			this.statusBar_.OptionsBar.AllowQuickCustomization = false;
			this.statusBar_.OptionsBar.DrawDragBorder = false;
			this.statusBar_.OptionsBar.UseWholeRow = true;
			// 
			// statusCaption_
			// 
			this.statusCaption_.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
			this.statusCaption_.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.statusCaption_.Id = 0;
			this.statusCaption_.Name = "lbStatus";
			// 
			// statusCaptionDiff_
			// 
			this.statusCaptionDiff_.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
			this.statusCaptionDiff_.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.statusCaptionDiff_.Id = 1;
			this.statusCaptionDiff_.Name = "lbStatusDiff";
			this.statusCaptionDiff_.TextAlignment = System.Drawing.StringAlignment.Far;
			// 
			// barDockControlTop_
			// 
			this.barDockControlTop_.CausesValidation = false;
			this.barDockControlTop_.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop_.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop_.Manager = this.barManager_;
			this.barDockControlTop_.Size = new System.Drawing.Size(150, 0);
			// 
			// barDockControlBottom_
			// 
			this.barDockControlBottom_.CausesValidation = false;
			this.barDockControlBottom_.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom_.Location = new System.Drawing.Point(0, 125);
			this.barDockControlBottom_.Manager = this.barManager_;
			this.barDockControlBottom_.Size = new System.Drawing.Size(150, 25);
			// 
			// barDockControlLeft_
			// 
			this.barDockControlLeft_.CausesValidation = false;
			this.barDockControlLeft_.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft_.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft_.Manager = this.barManager_;
			this.barDockControlLeft_.Size = new System.Drawing.Size(0, 125);
			// 
			// barDockControlRight_
			// 
			this.barDockControlRight_.CausesValidation = false;
			this.barDockControlRight_.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight_.Location = new System.Drawing.Point(150, 0);
			this.barDockControlRight_.Manager = this.barManager_;
			this.barDockControlRight_.Size = new System.Drawing.Size(0, 125);
			// 
			// TextDiffLobView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.barDockControlLeft_);
			this.Controls.Add(this.barDockControlRight_);
			this.Controls.Add(this.barDockControlBottom_);
			this.Controls.Add(this.barDockControlTop_);
			this.Name = "TextDiffLobView";
			((System.ComponentModel.ISupportInitialize)(barManager_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
	#endregion /TextDiffLobView.cs

	#region /ErrorLobView.cs
	partial class ErrorLobView
	{
		public ErrorLobView()
		{
			InitializeComponent();

			// Localize runs after InitializeComponent and replaces the designer's fixed message
			// with the resource text.
			Localize();
		}

		void Localize() {
			lbError_.Text = Devart.SytaTor.DataEditorRes.ErrorLobView_lbError_Text;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components_ != null) components_.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// A 3 by 3 table whose outer rows and columns each take 50% puts the auto-sized label in
		/// the center cell (1,1).
		/// </summary>
		void InitializeComponent() {
			this.tlpMain_ = new System.Windows.Forms.TableLayoutPanel();
			this.lbError_ = new DevExpress.XtraEditors.LabelControl();
			this.tlpMain_.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpMain_
			// 
			this.tlpMain_.ColumnCount = 3;
			this.tlpMain_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpMain_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpMain_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpMain_.Controls.Add(this.lbError_, 1, 1);
			this.tlpMain_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpMain_.Location = new System.Drawing.Point(0, 0);
			this.tlpMain_.Name = "tlpMain";
			this.tlpMain_.RowCount = 3;
			this.tlpMain_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpMain_.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpMain_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpMain_.Size = new System.Drawing.Size(431, 295);
			this.tlpMain_.TabIndex = 0;
			// 
			// lbError_
			// 
			this.lbError_.AutoSize = true;
			this.lbError_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbError_.Location = new System.Drawing.Point(215, 141);
			this.lbError_.Name = "lbError";
			this.lbError_.Size = new System.Drawing.Size(1, 13);
			this.lbError_.TabIndex = 0;
			this.lbError_.Text = "The data cannot be converted into this format.";
			// 
			// ErrorLobView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpMain_);
			this.Name = "ErrorLobView";
			this.Size = new System.Drawing.Size(431, 295);
			this.tlpMain_.ResumeLayout(false);
			this.tlpMain_.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
	#endregion /ErrorLobView.cs

	#region /HexLobView.cs
	partial class HexLobView
	{
		public HexLobView(Devart.SytaTor.HexLobViewModel dataFilter)
		{
			dataFilter_ = dataFilter;

			InitializeComponent();
			// The editor from TextEditors is cast to IHexEditor here and to Control below, so it
			// must be both.
			impl_ = (Devart.Shell.IHexEditor)Devart.Shell.ServiceManager.TextEditors.CreateEditor(TextEditorType.HexEditor);
			if ((impl_ as Devart.Shell.IPropertyProvider) != null) {
				// Inplaced is set only when the editor reports that it supports it.
				if ((impl_ as Devart.Shell.IPropertyProvider).IsPropertySupported("Inplaced")) {
					(impl_ as Devart.Shell.IPropertyProvider).SetProperty("Inplaced", true);
				}
			}
			Control control = (Control)impl_;
			statusText_.DataBindings.Add("Caption", dataFilter, "StatusText", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
			// Binds the editor's Data property to the model's Value, updated on each change of it.
			control.DataBindings.Add("Data", dataFilter, "Value", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

			this.SuspendLayout();
			control.Dock = DockStyle.Fill;
			this.Controls.Add(control);
			this.ResumeLayout();

		}

		// Interface ITextSearchProvider
		public int ItemCount { get { return ((Devart.Shell.ITextSearchProvider)impl_).ItemCount; } }
		
		/// <summary>
		/// Unlike the compare views, these cast directly, so the editor must implement
		/// ITextSearchProvider.
		/// </summary>
		public ITextSearchProvider NextTarget { get { return ((Devart.Shell.ITextSearchProvider)impl_).NextTarget; } }

		public ITextSearchProvider SearchTarget { get { return ((Devart.Shell.ITextSearchProvider)impl_).SearchTarget; } }

		protected override void Dispose(bool disposing) {
			if (disposing && components_ != null) components_.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Like the compare views but with one status item, id 0, so MaxItemId is 1.
		/// </summary>
		void InitializeComponent() {
			this.components_ = new System.ComponentModel.Container();
			this.barManager_ = new DevExpress.XtraBars.BarManager(this.components_);
			this.statusBar_ = new DevExpress.XtraBars.Bar();
			this.statusText_ = new DevExpress.XtraBars.BarStaticItem();
			this.barDockControlTop_ = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom_ = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft_ = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight_ = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(this.barManager_)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager_
			// 
			this.barManager_.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			this.statusBar_});
			this.barManager_.DockControls.Add(this.barDockControlTop_);
			this.barManager_.DockControls.Add(this.barDockControlBottom_);
			this.barManager_.DockControls.Add(this.barDockControlLeft_);
			this.barManager_.DockControls.Add(this.barDockControlRight_);
			this.barManager_.Form = this;
			this.barManager_.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.statusText_});
			this.barManager_.MaxItemId = 1;
			this.barManager_.StatusBar = this.statusBar_;
			// 
			// statusBar_
			// 
			this.statusBar_.BarName = "statusBar";
			this.statusBar_.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.statusBar_.DockCol = 0;
			this.statusBar_.DockRow = 0;
			this.statusBar_.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.statusBar_.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.statusText_)});
			this.statusBar_.OptionsBar.AllowQuickCustomization = false;
			this.statusBar_.OptionsBar.DrawDragBorder = false;
			this.statusBar_.OptionsBar.UseWholeRow = true;
			// 
			// statusText_
			// 
			this.statusText_.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
			this.statusText_.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.statusText_.Id = 0;
			this.statusText_.Name = "lbStatus";
			// 
			// barDockControlTop_
			// 
			this.barDockControlTop_.CausesValidation = false;
			this.barDockControlTop_.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop_.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop_.Manager = this.barManager_;
			this.barDockControlTop_.Size = new System.Drawing.Size(150, 0);
			// 
			// barDockControlBottom_
			// 
			this.barDockControlBottom_.CausesValidation = false;
			this.barDockControlBottom_.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom_.Location = new System.Drawing.Point(0, 125);
			this.barDockControlBottom_.Manager = this.barManager_;
			this.barDockControlBottom_.Size = new System.Drawing.Size(150, 25);
			// 
			// barDockControlLeft_
			// 
			this.barDockControlLeft_.CausesValidation = false;
			this.barDockControlLeft_.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft_.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft_.Manager = this.barManager_;
			this.barDockControlLeft_.Size = new System.Drawing.Size(0, 125);
			// 
			// barDockControlRight_
			// 
			this.barDockControlRight_.CausesValidation = false;
			this.barDockControlRight_.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight_.Location = new System.Drawing.Point(150, 0);
			this.barDockControlRight_.Manager = this.barManager_;
			this.barDockControlRight_.Size = new System.Drawing.Size(0, 125);
			// 
			// HexLobView
			// 
			this.Appearance.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Appearance.Options.UseForeColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.barDockControlLeft_);
			this.Controls.Add(this.barDockControlRight_);
			this.Controls.Add(this.barDockControlBottom_);
			this.Controls.Add(this.barDockControlTop_);
			this.Name = "HexLobView";
			((System.ComponentModel.ISupportInitialize)(this.barManager_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}
		
		#endregion
	}
	#endregion /HexLobView.cs
}
