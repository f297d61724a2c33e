/*
 * Options page for editing the "CsvExport" option group in a grid-style options editor.
 * LoadToControls opens an edit session on the group and loads it into the editor. ApplyChanges and
 * DiscardChanges close that session with true and false. The constructor builds the child controls
 * first, then sets the localized caption, and only then changes the grid's editor behaviour,
 * because each later step uses fields created by InitializeControl.
 */
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;

namespace Devart.SytaTor.DataExportImport.OptionPages
{
	[DataExportOptionPageCategory, OptionPage(Id = "DataExportCsv", Order = 0, Category = "DataExport", Name = "CsvOptions", Feature = "DataExport", Resource = typeof(DataExportImportSR))]
	public class DataExportCsvOptionsControl : BaseOptionsControl
	{
		private IContainer components;
		private OptionsEditControl optionsControl;
		private LabelControl lbCaption;
		public DataExportCsvOptionsControl()
		{
			this.InitializeControl();
			this.MyInitializeControl();
            // Editors open as soon as the mouse button goes down on a cell.
            optionsControl.GridView.OptionsBehavior.EditorShowMode = EditorShowMode.MouseDown;
		}
		public override bool IsPageAvailable
		{
			get
			{
				// The standalone IDE type always shows the page. Any other type shows it only when
				// the "QueryResultGridCopyDataAs" feature is available.
				if (ServiceManager.Shell.IdeType != IdeType.Standalone)
				{
					return ServiceManager.Features.IsAvailable("QueryResultGridCopyDataAs");
				}
				return true;
			}
		}
		public override string NotificationText
		{
			get
			{
				return ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.LimitedOptionsNotificationText);
			}
		}
		public override bool CanResetPageDefaults
		{
			get
			{
				return true;
			}
		}
		public override string OptionGroupId
		{
			get
			{
				return "CsvExport";
			}
		}
		/// <summary>
		/// Passes null as the second argument, so the editor is given only the group.
		/// </summary>
		public override void UpdateFromGroup(IOptionGroup group)
		{
			this.optionsControl.LoadOptionsGroup(group, null);
		}
		public override IEnumerable<string> PageOptions
		{
			get
			{
				// Lists the option keys this page covers in the "CsvExport" group.
				return new List<string>
				{
					"ShowTableHeader",
					"ForceTextQuoting",
					"Encoding",
					"TextQuoteString",
					"ColumnSeparator"
				};
			}
		}
		public override void LoadToControls()
		{
			base.LoadToControls();
			// Opens the edit session that ApplyChanges or DiscardChanges later closes, and loads
			// the group into the editor.
			IOptionGroup optionGroup = ServiceManager.Options.StartEditGroup(this.OptionGroupId);
			this.UpdateFromGroup(optionGroup);
		}
		public override void ApplyChanges()
		{
			base.ApplyChanges();
			// Closes the session with true, where DiscardChanges passes false.
			ServiceManager.Options.FinishEditGroup(this.OptionGroupId, true);
		}
		public override void DiscardChanges()
		{
			base.DiscardChanges();
			ServiceManager.Options.FinishEditGroup(this.OptionGroupId, false);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeControl()
		{
			this.optionsControl = new OptionsEditControl();
			this.lbCaption = new LabelControl();
			base.SuspendLayout();
			this.optionsControl.Dock = DockStyle.Fill;
			this.optionsControl.EnableDefaultButtons = false;
			this.optionsControl.HideSingleCategory = true;
			this.optionsControl.Location = new Point(0, 0);
			this.optionsControl.Margin = new Padding(0);
			this.optionsControl.Name = "optionsControl";
			this.optionsControl.OptionsId = null;
			this.optionsControl.Padding = new Padding(0);
			this.optionsControl.ShowDescription = true;
			this.optionsControl.Size = new Size(408, 292);
			this.optionsControl.TabIndex = 1;
			this.optionsControl.VisibleButtons = OptionsEditControl.DefaultButtons.None;
			this.lbCaption.Location = new Point(0, 4);
			this.lbCaption.Name = "lbCaption";
			this.lbCaption.Size = new Size(121, 13);
			this.lbCaption.TabIndex = 0;
			// A placeholder caption that MyInitializeControl replaces with the resource string.
			this.lbCaption.Text = "Data Export options:";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.lbCaption);
			base.Controls.Add(this.optionsControl);
			base.Name = "DataExportCsvOptions";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		private void MyInitializeControl()
		{
			this.lbCaption.Text = DataExportImportRes.DataExportCsvOptionsControl_lbCaption_Text;
		}
	}
}
