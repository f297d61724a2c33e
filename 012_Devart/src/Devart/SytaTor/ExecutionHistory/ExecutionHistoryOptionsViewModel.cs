/*
 * Binds the execution-history settings screen to an options object, reading and writing most
 * values on it through SetPropertyValue. The *Enabled flags follow StoreExecutedQueries and are
 * re-announced when it changes. A feature check made once in the constructor decides whether the
 * retention interval can be edited. Setting the folder re-checks that it exists and sets an error
 * text, and DeleteHistory hands off to the history service resolved from the container.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.ExecutionHistory
{
	internal class ExecutionHistoryOptionsViewModel : ViewModelBase
	{
		public ExecutionHistoryOptionsViewModel(IExecutionHistoryOptions executionHistoryOptions)
		{
			Options = Devart.Guard.ArgumentNotNull(executionHistoryOptions, "executionHistoryOptions");
			allowExtendedDisplayInterval = ServiceManager.Features.IsAvailable("ExtendedDisplayInterval");
		}

		public IExecutionHistoryOptions Options { get; private set; }

		#region Store settings
		public bool StoreExecutedQueries
		{
			get { return Options.StoreExecutedQueries; }
			set
			{
				// The *Enabled properties are computed rather than stored. They must be raised by
				// name here, or bound controls keep their old enabled state.
				if (SetPropertyValue(() => Options.StoreExecutedQueries, value))
					OnPropertyChanged("StoreExecutedQueriesWithinEnabled", "FolderToStoreEnabled", "MaxScriptSizeToStoreEnabled", "InitialTimeIntervalEnabled");
			}
		}

		public int StoreExecutedQueriesWithin
		{
			// Without the feature, the interval always reads as 3 and the setter ignores writes.
			get { return allowExtendedDisplayInterval ? Options.AvailableInterval : 3; }
			set
			{
				if (!allowExtendedDisplayInterval)
					return;

				Options.AvailableInterval = value;
				// The store interval never drops below 30, so 7 stores 30 while 90 stores 90. The
				// available interval keeps the raw value.
				Options.StoreInterval = Math.Max(30, value);
				OnPropertyChanged("StoreExecutedQueriesWithin");
			}
		}

		public bool StoreExecutedQueriesWithinEnabled { get { return StoreExecutedQueries && allowExtendedDisplayInterval; } }
		public string FolderToStore
		{
			get { return Options.FolderToStore; }
			set
			{
				if (SetPropertyValue(() => Options.FolderToStore, value))
				{
					try
					{
						// This runs only when the value actually changed. An empty text means the
						// folder exists. If resolving or checking the path throws, the exception's
						// message is shown instead.
						FolderToStoreErrorText = Directory.Exists(FileUtils.GetFullPhysicalPath(FolderToStore)) ? string.Empty
							: string.Format(ErrorsRes.FolderNotExists, FolderToStore);
					}
					catch (Exception ex)
					{
						FolderToStoreErrorText = ex.Message;
					}
				}
			}
		}

		private string folderToStoreErrorText;
		public string FolderToStoreErrorText
		{
			get { return folderToStoreErrorText; }
			set { SetPropertyValue(ref folderToStoreErrorText, value); }
		}

		public bool FolderToStoreEnabled { get { return StoreExecutedQueries; } }
		public int MaxScriptSizeToStore
		{
			get { return Options.MaxScriptSizeToStore; }
			set { SetPropertyValue(() => Options.MaxScriptSizeToStore, value); }
		}

		public bool MaxScriptSizeToStoreEnabled { get { return StoreExecutedQueries; } }
		public TimeIntervalUnit InitialTimeInterval
		{
			get { return Options.InitialTimeInterval; }
			set { SetPropertyValue(() => Options.InitialTimeInterval, value); }
		}

		public bool InitialTimeIntervalEnabled { get { return StoreExecutedQueries; } }
		#endregion

		/// <summary>
		/// This is read once at construction, so later changes to feature availability are not seen
		/// by this instance.
		/// </summary>
		private readonly bool allowExtendedDisplayInterval;

		public void DeleteHistory()
		{
			ServiceManager.Container.Resolve<IExecutionHistoryService>().DeleteHistory();
		}
	}
}
