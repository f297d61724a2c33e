/*
 * Hosts the warnings view as an options page for one provider. LoadToControls starts an edit of
 * the "ExecutionWarningsOptions" group and hands the edited group to the view. ApplyChanges or
 * DiscardChanges then ends that edit, keeping or dropping its changes, so LoadToControls has to
 * run before either of them.
 */
using System;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	/// <summary>
	/// The options page of the warnings for one provider's rules: it edits a copy of the options, applied on OK and
	/// dropped on Cancel.
	/// </summary>
	public class ExecutionWarningsOptionPage : BaseOptionsControl
	{
		private readonly Guid providerId;
		private readonly ExecutionWarningsOptionView view = new ExecutionWarningsOptionView { Dock = DockStyle.Fill };

		/// <summary>
		/// The provider id picks which rules and categories the view lists.
		/// </summary>
		public ExecutionWarningsOptionPage(Guid providerId)
		{
			this.providerId = providerId;
			Controls.Add(view);
		}

		public string CategoryColumnCaption
		{
			get => view.CategoryColumnCaption;
			set => view.CategoryColumnCaption = value;
		}

		public string CategoryColumnDescription
		{
			get => view.CategoryColumnDescription;
			set => view.CategoryColumnDescription = value;
		}

		public override string OptionGroupId => "ExecutionWarningsOptions";

		public override void LoadToControls()
		{
			base.LoadToControls();
			view.LoadOptions((IExecutionWarningsOptions)ServiceManager.Options.StartEditGroup(OptionGroupId), providerId);
		}

		public override void ApplyChanges()
		{
			base.ApplyChanges();
			ServiceManager.Options.FinishEditGroup(OptionGroupId, true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();
			ServiceManager.Options.FinishEditGroup(OptionGroupId, false);
		}
	}
}
