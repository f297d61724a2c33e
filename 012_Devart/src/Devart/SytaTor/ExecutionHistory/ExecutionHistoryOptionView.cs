/*
 * Provides the settings page for execution history, where the user edits whether executed queries
 * are stored, for how many days, the largest script size, the startup interval shown and the
 * storage folder. The constructor builds and localizes the controls, limits the day count and
 * fills the interval combo with four TimeIntervalUnit items. LoadOptions wraps the given options
 * in a view model and binds each control's value, and most of their Enabled states, to its
 * properties, so edits flow straight into the view model. Options, ValidateControls and both
 * button handlers read _optionsViewModel, so LoadOptions must run before any of them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.ExecutionHistory
{
	internal partial class ExecutionHistoryOptionView : ViewBase
	{
		/// <summary>
		/// Null until LoadOptions runs, and replaced by each later call.
		/// </summary>
		private ExecutionHistoryOptionsViewModel _optionsViewModel;

		public ExecutionHistoryOptionView()
		{
			InitializeComponent();
			LocalizeControls();
			btnFolderToStore.Properties.Buttons[0].ToolTip = CommonServicesSR.BrowseForCacheToolTip;
			// The designer mask already allows at most three digits, and this range further limits
			// the value to 1 through 365.
			udDays.Properties.MinValue = 1;
			udDays.Properties.MaxValue = 365;
			// The Format handler in LoadOptions finds items by their TimeIntervalUnit value with
			// Single, so each unit must be added exactly once.
			cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.DayIntervalOptionText, TimeIntervalUnit.Day));
			cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.WeekIntervalOptionText, TimeIntervalUnit.Week));
			cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.MonthIntervalOptionText, TimeIntervalUnit.Month));
			cbShowFrom.Properties.Items.Add(new ImageComboBoxItem(ExecutionHistorySR.QuarterIntervalOptionText, TimeIntervalUnit.Quarter));
		}

		public IExecutionHistoryOptions Options => _optionsViewModel.Options;

		/// <summary>
		/// Checks only the folder error, taken from the view model, and reports it by throwing.
		/// </summary>
		public void ValidateControls()
		{
			if (!String.IsNullOrEmpty(_optionsViewModel.FolderToStoreErrorText))
				throw new MessageException(_optionsViewModel.FolderToStoreErrorText);
		}

		public void LoadOptions(IExecutionHistoryOptions executionHistoryOptions)
		{
			_optionsViewModel = new ExecutionHistoryOptionsViewModel(executionHistoryOptions);
			// Removing the earlier bindings first lets LoadOptions run again with new options
			// without binding one control property twice.
			chkEnableHistory.DataBindings.Clear();
			udDays.DataBindings.Clear();
			udMaxScriptSize.DataBindings.Clear();
			cbShowFrom.DataBindings.Clear();
			edFolder.DataBindings.Clear();
			chkEnableHistory.DataBindings.Add(nameof(chkEnableHistory.Checked), _optionsViewModel,
				nameof(_optionsViewModel.StoreExecutedQueries), false, DataSourceUpdateMode.OnPropertyChanged);
			udDays.DataBindings.Add(nameof(udDays.Value), _optionsViewModel,
				nameof(_optionsViewModel.StoreExecutedQueriesWithin), false, DataSourceUpdateMode.OnPropertyChanged);
			udDays.DataBindings.Add(nameof(udDays.Enabled), _optionsViewModel,
				nameof(_optionsViewModel.StoreExecutedQueriesWithinEnabled), false, DataSourceUpdateMode.OnPropertyChanged);
			udMaxScriptSize.DataBindings.Add(nameof(udMaxScriptSize.Value), _optionsViewModel,
				nameof(_optionsViewModel.MaxScriptSizeToStore), false, DataSourceUpdateMode.OnPropertyChanged);
			udMaxScriptSize.DataBindings.Add(nameof(udMaxScriptSize.Enabled), _optionsViewModel,
				nameof(_optionsViewModel.MaxScriptSizeToStoreEnabled), false, DataSourceUpdateMode.OnPropertyChanged);
			// Formatting is switched on here so that the Format handler below runs.
			var initialTimeIntervalBinding = new Binding(nameof(cbShowFrom.EditValue), _optionsViewModel,
				nameof(_optionsViewModel.InitialTimeInterval), true, DataSourceUpdateMode.OnPropertyChanged);
			initialTimeIntervalBinding.Format += (sender, args) =>
			{
				// When the editor asks for an object, the enum value is swapped for its matching
				// item; for example, Week becomes the second item added in the constructor. Single
				// throws if no item matches.
				if (args.DesiredType == typeof(object))
				{
					args.Value = cbShowFrom.Properties.Items.Cast<ImageComboBoxItem>()
						.Single(item => ((TimeIntervalUnit)item.Value) == (TimeIntervalUnit)args.Value);
				}
			};
			cbShowFrom.DataBindings.Add(initialTimeIntervalBinding);
			cbShowFrom.DataBindings.Add(nameof(cbShowFrom.Enabled), _optionsViewModel,
				nameof(_optionsViewModel.InitialTimeIntervalEnabled), false, DataSourceUpdateMode.OnPropertyChanged);
			edFolder.DataBindings.Add(nameof(edFolder.Text), _optionsViewModel,
				nameof(_optionsViewModel.FolderToStore), false, DataSourceUpdateMode.OnPropertyChanged);
			edFolder.DataBindings.Add(nameof(edFolder.Enabled), _optionsViewModel,
				nameof(_optionsViewModel.FolderToStoreEnabled), false, DataSourceUpdateMode.OnPropertyChanged);
			edFolder.DataBindings.Add(nameof(edFolder.ErrorText), _optionsViewModel,
				nameof(_optionsViewModel.FolderToStoreErrorText), false, DataSourceUpdateMode.OnPropertyChanged);
		}

		private void btnFolderToStore_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			try
			{
				var folderBrowserDialog = new FolderBrowserDialogExtended();
				// Browsing starts at the full physical path of the current folder, if one is set.
				if (!string.IsNullOrEmpty(_optionsViewModel.FolderToStore))
					folderBrowserDialog.DirectoryPath = FileUtils.GetFullPhysicalPath(_optionsViewModel.FolderToStore);
				// A cancelled dialog leaves the folder unchanged.
				if (folderBrowserDialog.ShowDialog(FindForm()) == DialogResult.OK)
					_optionsViewModel.FolderToStore = folderBrowserDialog.DirectoryPath;
			}
			catch (Exception ex)
			{
				// A failure from the dialog or from resolving the path is rethrown as a
				// MessageException, with the original as its inner exception.
				throw new MessageException(ex.Message, ex);
			}
		}

		private void btnClearHistory_Click(object sender, EventArgs e)
		{
			_optionsViewModel.DeleteHistory();
		}
	}
}
