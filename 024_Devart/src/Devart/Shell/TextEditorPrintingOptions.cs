/*
 * Options page for the "Text" group's header, line-number and white-space print flags, the same
 * keys TextEditorPrintDocument reads. LoadToControls opens an edit session on the group and fills
 * the check boxes. ApplyChanges writes them back and commits the session, and DiscardChanges
 * closes it without saving, so LoadToControls must run before either.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell.Controls;

namespace Devart.Shell
{
	[OptionPage(Id = "TextPrinting", Order = 50, Category = "TextEditor", Name = "OptionsForm_Printing", Resource = typeof(TextEditorSR))]
	[TextEditorOptionPageCategory]
	internal class TextEditorPrintingOptions : BaseOptionsControl
	{
		private IContainer components;
		private TableLayoutPanel layoutPanel;
		private CheckEdit chkPrintHeader;
		private CheckEdit chkPrintLineNumbers;
		private CheckEdit chkPrintWhitespace;
		/// <summary>
		/// Edit session opened by LoadToControls and used by ApplyChanges; it stays null until
		/// LoadToControls runs.
		/// </summary>
		private IOptionGroup optionGroup;

		public TextEditorPrintingOptions()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the resource captions replace the designer
			// captions.
			LocalizeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		public override string HelpKeyword
		{
			get { return Common.CommonHelpKeywords.OptionsTextEditorPrinting; }
		}

		public override void LoadToControls()
		{
			optionGroup = ServiceManager.Options.StartEditGroup("Text");
			chkPrintHeader.Checked = (bool)optionGroup.GetValue("PrintTextHeader");
			chkPrintLineNumbers.Checked = (bool)optionGroup.GetValue("PrintLinenumbers");
			chkPrintWhitespace.Checked = (bool)optionGroup.GetValue("PrintWhitespace");
		}

		public override void ApplyChanges()
		{
			optionGroup.SetValue("PrintTextHeader", chkPrintHeader.Checked);
			optionGroup.SetValue("PrintWhitespace", chkPrintWhitespace.Checked);
			optionGroup.SetValue("PrintLinenumbers", chkPrintLineNumbers.Checked);
			// Passing true commits the values set above to the "Text" group.
			ServiceManager.Options.FinishEditGroup("Text", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();
			// Passing false ends the session started in LoadToControls without keeping its values.
			ServiceManager.Options.FinishEditGroup("Text", false);
		}

		private void InitializeComponent()
		{
			this.layoutPanel = new TableLayoutPanel();
			this.chkPrintHeader = new CheckEdit();
			this.chkPrintLineNumbers = new CheckEdit();
			this.chkPrintWhitespace = new CheckEdit();
			this.layoutPanel.SuspendLayout();
			((ISupportInitialize)(this.chkPrintHeader)).BeginInit();
			((ISupportInitialize)(this.chkPrintHeader.Properties)).BeginInit();
			((ISupportInitialize)(this.chkPrintLineNumbers)).BeginInit();
			((ISupportInitialize)(this.chkPrintLineNumbers.Properties)).BeginInit();
			((ISupportInitialize)(this.chkPrintWhitespace)).BeginInit();
			((ISupportInitialize)(this.chkPrintWhitespace.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// layoutPanel
			// 
			this.layoutPanel.ColumnCount = 1;
			this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.layoutPanel.Controls.Add(this.chkPrintHeader, 0, 0);
			this.layoutPanel.Controls.Add(this.chkPrintLineNumbers, 0, 1);
			this.layoutPanel.Controls.Add(this.chkPrintWhitespace, 0, 2);
			this.layoutPanel.Dock = DockStyle.Fill;
			this.layoutPanel.Location = new Point(0, 0);
			this.layoutPanel.Margin = new Padding(0);
			this.layoutPanel.Name = "layoutPanel";
			this.layoutPanel.RowCount = 3;
			this.layoutPanel.RowStyles.Add(new RowStyle());
			this.layoutPanel.RowStyles.Add(new RowStyle());
			this.layoutPanel.RowStyles.Add(new RowStyle());
			this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.layoutPanel.Size = new Size(408, 304);
			this.layoutPanel.TabIndex = 0;
			// 
			// chkPrintHeader
			// 
			this.chkPrintHeader.Location = new Point(0, 0);
			this.chkPrintHeader.Margin = new Padding(0, 0, 0, 8);
			this.chkPrintHeader.Name = "chkPrintHeader";
			this.chkPrintHeader.Properties.AutoWidth = true;
			this.chkPrintHeader.Properties.Caption = "Print &header";
			this.chkPrintHeader.Size = new Size(81, 19);
			this.chkPrintHeader.TabIndex = 1;
			// 
			// chkPrintLineNumbers
			// 
			this.chkPrintLineNumbers.Location = new Point(0, 27);
			this.chkPrintLineNumbers.Margin = new Padding(0, 0, 0, 8);
			this.chkPrintLineNumbers.Name = "chkPrintLineNumbers";
			this.chkPrintLineNumbers.Properties.AutoWidth = true;
			this.chkPrintLineNumbers.Properties.Caption = "Print &line numbers";
			this.chkPrintLineNumbers.Size = new Size(107, 19);
			this.chkPrintLineNumbers.TabIndex = 2;
			// 
			// chkPrintWhitespace
			// 
			this.chkPrintWhitespace.Location = new Point(0, 54);
			this.chkPrintWhitespace.Margin = new Padding(0);
			this.chkPrintWhitespace.Name = "chkPrintWhitespace";
			this.chkPrintWhitespace.Properties.AutoWidth = true;
			this.chkPrintWhitespace.Properties.Caption = "Print &white space";
			this.chkPrintWhitespace.Size = new Size(104, 19);
			this.chkPrintWhitespace.TabIndex = 3;
			// 
			// TextEditorPrintingOptions
			// 
			this.Controls.Add(this.layoutPanel);
			this.Name = "TextEditorPrintingOptions";
			this.Size = new Size(408, 304);
			this.layoutPanel.ResumeLayout(false);
			((ISupportInitialize)(this.chkPrintHeader.Properties)).EndInit();
			((ISupportInitialize)(this.chkPrintHeader)).EndInit();
			((ISupportInitialize)(this.chkPrintLineNumbers.Properties)).EndInit();
			((ISupportInitialize)(this.chkPrintLineNumbers)).EndInit();
			((ISupportInitialize)(this.chkPrintWhitespace.Properties)).EndInit();
			((ISupportInitialize)(this.chkPrintWhitespace)).EndInit();
			this.ResumeLayout(false);
		}

		private void LocalizeComponent()
		{
			chkPrintHeader.Properties.Caption = TextEditorRes.TextEditorPrintingOptions_chkPrintHeader_Properties_Caption;
			chkPrintLineNumbers.Properties.Caption = TextEditorRes.TextEditorPrintingOptions_chkPrintLineNumbers_Properties_Caption;
			chkPrintWhitespace.Properties.Caption = TextEditorRes.TextEditorPrintingOptions_chkPrintWhitespace_Properties_Caption;
		}
	}
}
