/*
 * Exposes the execution-history options to the settings UI. Most setters write straight through to
 * the bound options object, so edits change it at once. Turning query storing on or off also
 * refreshes the enabled state of the dependent settings. The store interval can only be edited
 * when the "ExtendedDisplayInterval" feature was available at construction. A new folder is
 * checked as soon as it changes, and any problem is shown through an error text.
 */
using System;
using Devart;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace ExecutionHistory
{
    class ExecutionHistorySettingsViewModel : Devart.Shell.Common.ViewModelBase
    {
        private string _folderToStoreErrorText;
        /// <summary>
        /// Read once in the constructor, so a later change in feature availability has no effect on
        /// this instance.
        /// </summary>
        private readonly bool _extendedInterval;
        private IExecutionHistoryOptions _executionHistoryOptions;
        public ExecutionHistorySettingsViewModel(IExecutionHistoryOptions executionHistoryOptions)
        {
            Options = Guard.ArgumentNotNull(executionHistoryOptions, "executionHistoryOptions");
            _extendedInterval = ServiceManager.Features.IsAvailable("ExtendedDisplayInterval");
        }

        public IExecutionHistoryOptions Options
        {
            get => _executionHistoryOptions;
            private set => _executionHistoryOptions = value;
        }

        public bool StoreExecutedQueries
        {
            get => Options.StoreExecutedQueries;
            set
            {
                // The Enabled properties are computed from StoreExecutedQueries and have no change
                // events of their own, so they are announced here. Without this, bound controls
                // would keep their old enabled state.
                if (SetPropertyValue(() => Options.StoreExecutedQueries, value))
                    OnPropertyChanged(nameof(StoreExecutedQueriesWithinEnabled), nameof(FolderToStoreEnabled), nameof(MaxScriptSizeToStoreEnabled), nameof(InitialTimeIntervalEnabled));
            }
        }

        public int StoreExecutedQueriesWithin
        {
            get
            {
                // Without the feature, the getter reports a fixed 3 and ignores the stored value,
                // and the setter below discards writes.
                if (!_extendedInterval)
                    return 3;
                return Options.AvailableInterval;
            }
            set
            {
                if (!_extendedInterval)
                    return;
                Options.AvailableInterval = value;
                // StoreInterval never drops below 30. For example, 7 stores AvailableInterval 7
                // and StoreInterval 30, while 45 stores 45 in both.
                Options.StoreInterval = Math.Max(30, value);

                OnPropertyChanged(nameof(StoreExecutedQueriesWithin));
            }
        }

        public string FolderToStore
        {
            get => Options.FolderToStore;
            set
            {
                if (SetPropertyValue(() => Options.FolderToStore, value))
                {
                    try
                    {
                        // Runs only when the value actually changed. The path is resolved through
                        // FileUtils before the existence check, and an empty string means valid.
                        // An exception from resolving or checking becomes the error text instead
                        // of propagating.
                        FolderToStoreErrorText = System.IO.Directory.Exists(FileUtils.GetFullPhysicalPath(FolderToStore)) ?
                            string.Empty :
                            string.Format(ErrorsRes.FolderNotExists, FolderToStore);
                    }
                    catch (Exception ex)
                    {
                        FolderToStoreErrorText = ex.Message;
                    }
                }
            }
        }

        public int MaxScriptSizeToStore
        {
            get => Options.MaxScriptSizeToStore;
            set => SetPropertyValue(() => Options.MaxScriptSizeToStore, value);
        }

        public HistoryTimeInterval InitialTimeInterval
        {
            get => Options.InitialTimeInterval;
            set => SetPropertyValue(() => Options.InitialTimeInterval, value);
        }

        // ReSharper disable InconsistentNaming
        public bool StoreExecutedQueriesWithinEnabled => StoreExecutedQueries && _extendedInterval;
        public bool FolderToStoreEnabled => StoreExecutedQueries;
        public bool MaxScriptSizeToStoreEnabled => StoreExecutedQueries;
        public bool InitialTimeIntervalEnabled => StoreExecutedQueries;
        // ReSharper restore InconsistentNaming

        public string FolderToStoreErrorText
        {
            get => _folderToStoreErrorText;
            set => SetPropertyValue(ref _folderToStoreErrorText, value);
        }

        public void ClearHistory()
        {
            // The service is resolved on each call rather than held in a field.
            IExecutionHistoryService executionHistoryService = ServiceManager.Container.Resolve<IExecutionHistoryService>();
            executionHistoryService.ClearHistory();
        }
    }
}
