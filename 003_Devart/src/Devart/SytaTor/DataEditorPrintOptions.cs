/*
 * Options page for printing from the data editor, built as a WinForms user control of DevExpress
 * editors. The constructor builds the controls, replaces their captions with resource strings and
 * fills the paper list with every PaperKind except Custom. The host then calls LoadToControls,
 * which opens an edit on the shared "DataEditor" option group and copies its print settings into
 * the controls. ApplyChanges writes the control values back and commits that edit, while
 * DiscardChanges ends it without keeping them.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.UI;

namespace Devart.SytaTor
{
	/// <summary>
	/// Options page for data editor printing: paper size, orientation, grid lines, card captions
	/// and empty fields, kept in the shared "DataEditor" option group.
	/// </summary>
	[DataEditorOptionPageCategory]
	[OptionPage(Id = "DataEditorPrinting", Order = 30, Category = "DataEditor", Name = "OptionsForm_Print", Resource = typeof(DataEditorSR), Feature = "DataGrid")]
	internal class DataEditorPrintOptions : BaseOptionsControl
	{
		/// <summary>
		/// Controls sit in a two-column, fourteen-row table. Bold section labels and check boxes
		/// span both columns, while the paper-size and orientation editors sit in the second column
		/// beside their labels.
		/// </summary>
		private DevExpress.XtraEditors.LabelControl lbGeneral;
		private DevExpress.XtraEditors.CheckEdit chkAutoWidth;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private DevExpress.XtraEditors.LabelControl lbPaperSize;
		private DevExpress.XtraEditors.ComboBoxEdit cbPaperSize;
		private DevExpress.XtraEditors.LabelControl lbOrientation;
		/// <summary>
		/// rbPortrait starts checked from the designer, so a fresh page shows portrait until
		/// LoadToControls checks rbLandscape.
		/// </summary>
		private DevExpress.XtraEditors.CheckEdit rbPortrait;
		private DevExpress.XtraEditors.CheckEdit rbLandscape;
		private DevExpress.XtraEditors.LabelControl lbGrid;
		private DevExpress.XtraEditors.CheckEdit chkPrintHorLines;
		private DevExpress.XtraEditors.CheckEdit chkPrintVertLines;
		private DevExpress.XtraEditors.CheckEdit chkPrintHeader;
		private DevExpress.XtraEditors.CheckEdit chkPrintFooter;
		private DevExpress.XtraEditors.LabelControl lbCard;
		private DevExpress.XtraEditors.CheckEdit chkPrintCaptions;
		private DevExpress.XtraEditors.CheckEdit chkPrintEmptyFileds;
		private DevExpress.XtraEditors.CheckEdit chkPrintSelectedCards;
		private IContainer components;
		/// <summary>
		/// LoadToControls sets this field and ApplyChanges writes through it, so ApplyChanges must
		/// come after a load or the first assignment throws a NullReferenceException.
		/// </summary>
		private DataEditorOptionGroup options;

		private Color[] cols = new Color[12];

		/// <summary>
		/// The paper list is filled here rather than in LoadToControls, so loading the page again
		/// does not add the kinds a second time.
		/// </summary>
		public DataEditorPrintOptions()
		{
			InitializeComponent();
			// This runs after InitializeComponent so the controls exist and the resource texts
			// replace the designer captions.
			Localize();

			// skipping the first (Custom) paper kind
			Array paper = Enum.GetValues(typeof(PaperKind));
			// Enum.GetValues returns values sorted by their numeric value, so Custom comes first;
			// the copy starts at index 1 and keeps the other N-1 kinds in their enum order.
			Array papers = Array.CreateInstance(typeof(PaperKind), paper.Length - 1);
			// ConstrainedCopy either copies every element or leaves the target untouched and
			// throws. With N kinds from GetValues, it copies N-1 items from source index 1 to
			// target index 0.
			Array.ConstrainedCopy(paper, 1, papers, 0, papers.Length);
			// The items are boxed PaperKind values, so SelectedItem can be cast straight back in
			// ApplyChanges and compared to the stored setting in LoadToControls.
			this.cbPaperSize.Properties.Items.AddRange(papers);
		}
	
		/// <summary>
		/// Frees the designer components container before the base control is disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is false, as from a finalizer, the managed container is left alone
			// and only the base cleanup runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		} 

		/// <summary>
		/// Gives the host the help topic key for this page.
		/// </summary>
		public override string HelpKeyword
		{
			get { return DbHelpKeywords.OptionsDataEditorPrint; }
		}

		public override void LoadToControls()
		{
			// This opens an edit on the shared "DataEditor" group. Every page that loads it must
			// close it once, with FinishEditGroup: true in ApplyChanges, false in DiscardChanges.
			// Until this runs, options is null.
			options = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor");
			chkAutoWidth.Checked = options.AutoWidth;
			cbPaperSize.SelectedItem = options.PrintPaperSize;
			// Only the landscape button is set from the stored value; portrait shares
			// RadioGroupIndex 0 with it.
			rbLandscape.Checked = options.PrintLandscape;
			chkPrintHorLines.Checked = options.PrintHorizontalLines;
			chkPrintVertLines.Checked = options.PrintVerticalLines;
			chkPrintEmptyFileds.Checked = options.PrintEmptyFields;
			chkPrintCaptions.Checked = options.PrintCardCaptions;
			base.LoadToControls();
		}

		public override void ApplyChanges()
		{
			// Each line copies a control value straight into the group, and nothing is checked
			// before FinishEditGroup commits them.
			options.AutoWidth = chkAutoWidth.Checked;
			// SelectedItem must hold a PaperKind here; a null selection would make the unboxing
			// cast throw.
			options.PrintPaperSize = (PaperKind)cbPaperSize.SelectedItem;
			// Portrait is stored as PrintLandscape false, and rbPortrait's own state is not read.
			options.PrintLandscape = rbLandscape.Checked;
			options.PrintHorizontalLines = chkPrintHorLines.Checked;
			options.PrintVerticalLines = chkPrintVertLines.Checked;
			options.PrintEmptyFields = chkPrintEmptyFileds.Checked;
			options.PrintCardCaptions = chkPrintCaptions.Checked;
			base.ApplyChanges();
			// The group is committed only after every field above and the base page have written
			// their values.
			ServiceManager.Options.FinishEditGroup("DataEditor", true);
		}

		public override void DiscardChanges()
		{
			// The base page discards its part before the shared edit is ended.
			base.DiscardChanges();
			// Passing false ends the edit without keeping the values changed on this page.
			ServiceManager.Options.FinishEditGroup("DataEditor", false);
		}

		/// <summary>
		/// Called once from the constructor. Labels take their new text through Text, while check
		/// edits take theirs through Properties.Caption.
		/// </summary>
		private void Localize()
		{
			lbGrid.Text = DataEditorRes.DataEditorPrintOptions_lbGrid_Text;
			lbGeneral.Text = DataEditorRes.DataEditorPrintOptions_lbGeneral_Text;
			lbCard.Text = DataEditorRes.DataEditorPrintOptions_lbCard_Text;
			lbPaperSize.Text = DataEditorRes.DataEditorPrintOptions_lbPaperSize_Text;
			lbOrientation.Text = DataEditorRes.DataEditorPrintOptions_lbOrientation_Text;
			chkAutoWidth.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkAutoWidth_Properties_Caption;
			rbPortrait.Properties.Caption = DataEditorRes.DataEditorPrintOptions_rbPortrait_Properties_Caption;
			rbLandscape.Properties.Caption = DataEditorRes.DataEditorPrintOptions_rbLandscape_Properties_Caption;
			chkPrintHorLines.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkPrintHorLines_Properties_Caption;
			chkPrintVertLines.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkPrintVertLines_Properties_Caption;
			chkPrintHeader.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkPrintHeader_Properties_Caption;
			chkPrintFooter.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkPrintFooter_Properties_Caption;
			chkPrintCaptions.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkPrintCaptions_Properties_Caption;
			chkPrintEmptyFileds.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkPrintEmptyFileds_Properties_Caption;
			chkPrintSelectedCards.Properties.Caption = DataEditorRes.DataEditorPrintOptions_chkPrintSelectedCards_Properties_Caption;
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lbGeneral = new DevExpress.XtraEditors.LabelControl();
            this.chkAutoWidth = new DevExpress.XtraEditors.CheckEdit();
            this.lbPaperSize = new DevExpress.XtraEditors.LabelControl();
            this.cbPaperSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbOrientation = new DevExpress.XtraEditors.LabelControl();
            this.rbPortrait = new DevExpress.XtraEditors.CheckEdit();
            this.rbLandscape = new DevExpress.XtraEditors.CheckEdit();
            this.lbGrid = new DevExpress.XtraEditors.LabelControl();
            this.chkPrintHorLines = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrintVertLines = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrintHeader = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrintFooter = new DevExpress.XtraEditors.CheckEdit();
            this.lbCard = new DevExpress.XtraEditors.LabelControl();
            this.chkPrintCaptions = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrintEmptyFileds = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrintSelectedCards = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoWidth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPaperSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPaperSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbPortrait)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbPortrait.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbLandscape)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbLandscape.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHorLines)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHorLines.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintVertLines)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintVertLines.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintFooter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintFooter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintCaptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintCaptions.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintEmptyFileds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintEmptyFileds.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintSelectedCards)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintSelectedCards.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lbGeneral, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.chkAutoWidth, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.lbPaperSize, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.cbPaperSize, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.lbOrientation, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.rbPortrait, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.rbLandscape, 1, 4);
            this.tableLayoutPanel.Controls.Add(this.lbGrid, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.chkPrintHorLines, 0, 6);
            this.tableLayoutPanel.Controls.Add(this.chkPrintVertLines, 0, 7);
            this.tableLayoutPanel.Controls.Add(this.chkPrintHeader, 0, 8);
            this.tableLayoutPanel.Controls.Add(this.chkPrintFooter, 0, 9);
            this.tableLayoutPanel.Controls.Add(this.lbCard, 0, 10);
            this.tableLayoutPanel.Controls.Add(this.chkPrintCaptions, 0, 11);
            this.tableLayoutPanel.Controls.Add(this.chkPrintEmptyFileds, 0, 12);
            this.tableLayoutPanel.Controls.Add(this.chkPrintSelectedCards, 0, 13);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 14;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(556, 360);
            this.tableLayoutPanel.TabIndex = 4;
            // 
            // lbGeneral
            // 
            this.lbGeneral.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbGeneral.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lbGeneral.Appearance.Options.UseFont = true;
            this.lbGeneral.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tableLayoutPanel.SetColumnSpan(this.lbGeneral, 2);
            this.lbGeneral.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.lbGeneral.LineVisible = true;
            this.lbGeneral.Location = new System.Drawing.Point(0, 0);
            this.lbGeneral.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.lbGeneral.Name = "lbGeneral";
            this.lbGeneral.Size = new System.Drawing.Size(556, 13);
            this.lbGeneral.TabIndex = 0;
            this.lbGeneral.Text = "General";
            // 
            // chkAutoWidth
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkAutoWidth, 2);
            this.chkAutoWidth.Location = new System.Drawing.Point(8, 21);
            this.chkAutoWidth.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
            this.chkAutoWidth.Name = "chkAutoWidth";
            this.chkAutoWidth.Properties.AutoWidth = true;
            this.chkAutoWidth.Properties.Caption = "Auto &width";
            this.chkAutoWidth.Size = new System.Drawing.Size(74, 19);
            this.chkAutoWidth.TabIndex = 1;
            // 
            // lbPaperSize
            // 
            this.lbPaperSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbPaperSize.Location = new System.Drawing.Point(11, 47);
            this.lbPaperSize.Margin = new System.Windows.Forms.Padding(11, 0, 0, 4);
            this.lbPaperSize.Name = "lbPaperSize";
            this.lbPaperSize.Size = new System.Drawing.Size(54, 13);
            this.lbPaperSize.TabIndex = 2;
            this.lbPaperSize.Text = "Paper &Size:";
            // 
            // cbPaperSize
            // 
            this.cbPaperSize.Location = new System.Drawing.Point(77, 44);
            this.cbPaperSize.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
            this.cbPaperSize.Name = "cbPaperSize";
            this.cbPaperSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbPaperSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbPaperSize.Size = new System.Drawing.Size(100, 20);
            this.cbPaperSize.TabIndex = 3;
            // 
            // lbOrientation
            // 
            this.lbOrientation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbOrientation.Location = new System.Drawing.Point(11, 71);
            this.lbOrientation.Margin = new System.Windows.Forms.Padding(11, 0, 0, 4);
            this.lbOrientation.Name = "lbOrientation";
            this.lbOrientation.Size = new System.Drawing.Size(58, 13);
            this.lbOrientation.TabIndex = 4;
            this.lbOrientation.Text = "O&rientation:";
            // 
            // rbPortrait
            // 
            this.rbPortrait.EditValue = true;
            this.rbPortrait.Location = new System.Drawing.Point(77, 68);
            this.rbPortrait.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
            this.rbPortrait.Name = "rbPortrait";
            this.rbPortrait.Properties.AutoWidth = true;
            this.rbPortrait.Properties.Caption = "&Portrait";
            this.rbPortrait.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbPortrait.Properties.RadioGroupIndex = 0;
            this.rbPortrait.Size = new System.Drawing.Size(58, 19);
            this.rbPortrait.TabIndex = 5;
            // 
            // rbLandscape
            // 
            this.rbLandscape.Location = new System.Drawing.Point(77, 91);
            this.rbLandscape.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.rbLandscape.Name = "rbLandscape";
            this.rbLandscape.Properties.AutoWidth = true;
            this.rbLandscape.Properties.Caption = "&Landscape";
            this.rbLandscape.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbLandscape.Properties.RadioGroupIndex = 0;
            this.rbLandscape.Size = new System.Drawing.Size(73, 19);
            this.rbLandscape.TabIndex = 6;
            this.rbLandscape.TabStop = false;
            // 
            // lbGrid
            // 
            this.lbGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbGrid.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lbGrid.Appearance.Options.UseFont = true;
            this.lbGrid.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tableLayoutPanel.SetColumnSpan(this.lbGrid, 2);
            this.lbGrid.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.lbGrid.LineVisible = true;
            this.lbGrid.Location = new System.Drawing.Point(0, 126);
            this.lbGrid.Margin = new System.Windows.Forms.Padding(0, 16, 0, 8);
            this.lbGrid.Name = "lbGrid";
            this.lbGrid.Size = new System.Drawing.Size(556, 13);
            this.lbGrid.TabIndex = 7;
            this.lbGrid.Text = "Grid View";
            // 
            // chkPrintHorLines
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkPrintHorLines, 2);
            this.chkPrintHorLines.Location = new System.Drawing.Point(8, 147);
            this.chkPrintHorLines.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
            this.chkPrintHorLines.Name = "chkPrintHorLines";
            this.chkPrintHorLines.Properties.AutoWidth = true;
            this.chkPrintHorLines.Properties.Caption = "Print hori&zontal lines";
            this.chkPrintHorLines.Size = new System.Drawing.Size(118, 19);
            this.chkPrintHorLines.TabIndex = 8;
            // 
            // chkPrintVertLines
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkPrintVertLines, 2);
            this.chkPrintVertLines.Location = new System.Drawing.Point(8, 170);
            this.chkPrintVertLines.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
            this.chkPrintVertLines.Name = "chkPrintVertLines";
            this.chkPrintVertLines.Properties.AutoWidth = true;
            this.chkPrintVertLines.Properties.Caption = "Print &vertical lines";
            this.chkPrintVertLines.Size = new System.Drawing.Size(106, 19);
            this.chkPrintVertLines.TabIndex = 9;
            // 
            // chkPrintHeader
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkPrintHeader, 2);
            this.chkPrintHeader.Location = new System.Drawing.Point(8, 193);
            this.chkPrintHeader.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
            this.chkPrintHeader.Name = "chkPrintHeader";
            this.chkPrintHeader.Properties.AutoWidth = true;
            this.chkPrintHeader.Properties.Caption = "Print &header";
            this.chkPrintHeader.Size = new System.Drawing.Size(81, 19);
            this.chkPrintHeader.TabIndex = 10;
            this.chkPrintHeader.Visible = false;
            // 
            // chkPrintFooter
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkPrintFooter, 2);
            this.chkPrintFooter.Location = new System.Drawing.Point(8, 216);
            this.chkPrintFooter.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.chkPrintFooter.Name = "chkPrintFooter";
            this.chkPrintFooter.Properties.AutoWidth = true;
            this.chkPrintFooter.Properties.Caption = "Print &footer";
            this.chkPrintFooter.Size = new System.Drawing.Size(77, 19);
            this.chkPrintFooter.TabIndex = 11;
            this.chkPrintFooter.Visible = false;
            // 
            // lbCard
            // 
            this.lbCard.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbCard.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lbCard.Appearance.Options.UseFont = true;
            this.lbCard.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tableLayoutPanel.SetColumnSpan(this.lbCard, 2);
            this.lbCard.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.lbCard.LineVisible = true;
            this.lbCard.Location = new System.Drawing.Point(0, 251);
            this.lbCard.Margin = new System.Windows.Forms.Padding(0, 16, 0, 8);
            this.lbCard.Name = "lbCard";
            this.lbCard.Size = new System.Drawing.Size(556, 13);
            this.lbCard.TabIndex = 12;
            this.lbCard.Text = "Card View";
            // 
            // chkPrintCaptions
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkPrintCaptions, 2);
            this.chkPrintCaptions.Location = new System.Drawing.Point(8, 272);
            this.chkPrintCaptions.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
            this.chkPrintCaptions.Name = "chkPrintCaptions";
            this.chkPrintCaptions.Properties.AutoWidth = true;
            this.chkPrintCaptions.Properties.Caption = "Print card &captions";
            this.chkPrintCaptions.Size = new System.Drawing.Size(111, 19);
            this.chkPrintCaptions.TabIndex = 13;
            // 
            // chkPrintEmptyFileds
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkPrintEmptyFileds, 2);
            this.chkPrintEmptyFileds.Location = new System.Drawing.Point(8, 295);
            this.chkPrintEmptyFileds.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
            this.chkPrintEmptyFileds.Name = "chkPrintEmptyFileds";
            this.chkPrintEmptyFileds.Properties.AutoWidth = true;
            this.chkPrintEmptyFileds.Properties.Caption = "Print &empty fields";
            this.chkPrintEmptyFileds.Size = new System.Drawing.Size(105, 19);
            this.chkPrintEmptyFileds.TabIndex = 14;
            // 
            // chkPrintSelectedCards
            // 
            this.tableLayoutPanel.SetColumnSpan(this.chkPrintSelectedCards, 2);
            this.chkPrintSelectedCards.Location = new System.Drawing.Point(8, 318);
            this.chkPrintSelectedCards.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
            this.chkPrintSelectedCards.Name = "chkPrintSelectedCards";
            this.chkPrintSelectedCards.Properties.AutoWidth = true;
            this.chkPrintSelectedCards.Properties.Caption = "Print selected cards &only";
            this.chkPrintSelectedCards.Size = new System.Drawing.Size(139, 19);
            this.chkPrintSelectedCards.TabIndex = 15;
            this.chkPrintSelectedCards.Visible = false;
            // 
            // DataEditorPrintOptions
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "DataEditorPrintOptions";
            this.Size = new System.Drawing.Size(556, 360);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoWidth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPaperSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPaperSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbPortrait.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbPortrait)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbLandscape.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbLandscape)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHorLines.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHorLines)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintVertLines.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintVertLines)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintFooter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintFooter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintCaptions.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintCaptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintEmptyFileds.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintEmptyFileds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintSelectedCards.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintSelectedCards)).EndInit();
            this.ResumeLayout(false);
        }

		#endregion
	}
}
