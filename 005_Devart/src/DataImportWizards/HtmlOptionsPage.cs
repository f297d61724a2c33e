#region Using directives

using System.Drawing;
using System.Windows.Forms;

#endregion


namespace DataImportWizards
{
	/// <summary>
	/// Represents page for specifying Html Options of View.
	/// </summary>
	internal class HtmlOptionsPage : GraphicsBaseOptionsPage
	{
		/// <summary>
		/// Initializes a new instance of <see cref="HtmlOptionsPage"/> <br/>
		/// class for the wizard specified by its <paramref name="wizard"/> object.
		/// </summary>
		/// <param name="wizard">An instance of wizard for this <see cref="HtmlOptionsPage"/> page.</param>
		public HtmlOptionsPage(Devart.Shell.IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Saves current state of the page.
		/// </summary>
		public override void SaveState()
		{
			base.SaveState();

			// Both casts throw InvalidCastException unless the wizard is a DataExportWizard and
			// its format options are HtmlOptions; this page depends on both.
			Devart.SytaTor.DataExport.Html.HtmlOptions htmlOptions = (Devart.SytaTor.DataExport.Html.HtmlOptions)((Devart.SytaTor.Wizards.DataExportWizard)Wizard).Export.FormatOptions;

			// The cast to int drops any fractional part of the edit's value, so 2.7 is stored as
			// 2.
			SaveToStyle<int>(htmlOptions.TableStyle, (int)BorderWidthEdit.Value);
		}

		/// <summary>
		/// Internal loading logic.
		/// </summary>
		/// <param name="activating">A value indicating whether this page is going to be active.</param>
		protected override void LoadStateInternal(bool activating)
		{
			base.LoadStateInternal(activating);

			Devart.SytaTor.DataExport.Html.HtmlOptions htmlOptions = (Devart.SytaTor.DataExport.Html.HtmlOptions)((Devart.SytaTor.Wizards.DataExportWizard)Wizard).Export.FormatOptions;

			// The generic style values are loaded before the border width is set. The page's own
			// edit then shows the table style's LineWidth.
			LoadFromStyle<int>(htmlOptions.TableStyle);
			// LineWidth is widened to decimal to match the edit's Value type.
			BorderWidthEdit.Value = (decimal)htmlOptions.TableStyle.LineWidth;
		}

		/// <summary>
		/// Initializes the page layout.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HtmlOptions
			// 
			this.Name = "HtmlOptionsPage";
			this.Location = new Point(0, 72);
			this.Size = new Size(495, 268);
			this.ResumeLayout(false);
		}
	}
}
