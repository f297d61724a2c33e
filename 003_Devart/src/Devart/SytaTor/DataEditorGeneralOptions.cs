/*
 * Options page that binds the "DataEditor" option group to four checkboxes, a page-size text box
 * and three mode radio buttons. LoadToControls opens an edit session on the group and keeps the
 * group in a field. ApplyChanges writes the controls back into it and closes the session with
 * commit, while DiscardChanges closes it without commit. LoadToControls must therefore run before
 * ApplyChanges. The mode radios are shown, read and written only when the ExtendedDataEditor
 * feature is available.
 */
using System;

using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor
{
	[OptionPage(Id = "DataEditorGeneral",
		Name = nameof(DataEditorSR.General),
		Category = nameof(DataEditorSR.DataEditor),
		Resource = typeof(GlossaryRes),
		Feature = "DataGrid",
		Order = 0)]
	[DataEditorOptionPageCategory]
	internal partial class DataEditorGeneralOptions : BaseOptionsControl
	{
		/// <summary>
		/// Group returned by StartEditGroup; it stays null until LoadToControls runs, and
		/// ApplyChanges dereferences it.
		/// </summary>
		private DataEditorOptionGroup options;

		#region Constructors

		public DataEditorGeneralOptions()
		{
			InitializeComponent();

			if (!ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				// the data editing mode choice is available only in the extended data editor
				this.lbAllowDataEditing.Visible = this.rbEditable.Visible = this.rbReadOnly.Visible = this.rbAsk.Visible = false;
			}

			// Runs after InitializeComponent so the resource strings replace the captions that the
			// designer set.
			DataEditorGeneralOptions_load();
		}
		#endregion Constructors

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region BaseOptionsControl

		public override string HelpKeyword => DbHelpKeywords.OptionsDataEditorGeneral;

		public override void LoadToControls()
		{
			this.options = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor");

			chkAutoSearchMode.Checked = options.AutoSearchMode;
			chkUsePaginalMode.Checked = options.PaginalMode;
			this.edPageSize.Text = options.PageLength.ToString();
			chkBestFitColumns.Checked = options.BestFitColumns;
			chkShowNumbersInIndicator.Checked = options.ShowNumbersInIndicator;

			// Without the ExtendedDataEditor feature the radios are hidden, and the stored mode is
			// neither shown nor overwritten.
			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				// Any mode other than Ask or ReadOnly checks rbEditable, and ApplyChanges maps
				// that radio back to EditAll.
				if (this.options.InitialEditorMode == DataEditorInitialMode.Ask)
					rbAsk.Checked = true;
				else if( this.options.InitialEditorMode == DataEditorInitialMode.ReadOnly)
					rbReadOnly.Checked = true;
				else
					rbEditable.Checked = true;
			}
		}

		public override void ApplyChanges()
		{
			options.AutoSearchMode = chkAutoSearchMode.Checked;
			options.PaginalMode = chkUsePaginalMode.Checked;
			// Convert.ToInt32 throws on text such as "abc" or on values beyond the Int32 range;
			// ValidateControls rejects the same inputs.
			options.PageLength = Convert.ToInt32(this.edPageSize.Text);
			options.BestFitColumns = chkBestFitColumns.Checked;
			options.ShowNumbersInIndicator = chkShowNumbersInIndicator.Checked;

			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				if (this.rbAsk.Checked)
					this.options.InitialEditorMode = DataEditorInitialMode.Ask;
				else if (this.rbEditable.Checked)
					this.options.InitialEditorMode = DataEditorInitialMode.EditAll;
				else
					this.options.InitialEditorMode = DataEditorInitialMode.ReadOnly;
			}

			// Commits the edit session opened in LoadToControls.
			ServiceManager.Options.FinishEditGroup("DataEditor", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();
			ServiceManager.Options.FinishEditGroup("DataEditor", false);
		}

		public override bool ValidateControls()
		{
			try
			{
				// Parse and overflow errors and non-positive values all land in the catch, so "0",
				// "-5" and "12x" each produce the single InvalidPageSize message.
				if (Convert.ToInt32(this.edPageSize.Text) <= 0)
				{
					throw new ArgumentOutOfRangeException();
				}
			}
			catch
			{
				throw new MessageException(DataEditorSR.InvalidPageSize);
			}
			return base.ValidateControls();
		}

		#endregion BaseOptionsControl
	}
}
