/*
 * Builds the grid model for executed queries. ExecutedQueryItemList exposes only the requested
 * columns, in the requested order, through ITypedList. ExecutedQueryDisplayItem wraps one query
 * info and the history service and turns each field into a column value. Status becomes a
 * localized string, and the query text is fetched from the service each time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;

namespace ExecutionHistory
{
    internal class ExecutedQueryItemList : List<ExecutedQueryDisplayItem>, ITypedList
    {
        private readonly PropertyDescriptorCollection propertyDescriptors;

        /// <summary>
        /// With columns ["Server", "Status"], the result holds Server then Status; names that match
        /// no property are dropped, and an empty list yields no columns.
        /// </summary>
        public ExecutedQueryItemList(IEnumerable<string> displayColumns)
        {
            var columns = displayColumns.ToList();

            // Filter out required properties in the order of the given column names.
            var filteredPropertyDescriptors = TypeDescriptor.GetProperties(typeof(ExecutedQueryDisplayItem))
                                                            .Cast<PropertyDescriptor>()
                                                            .Where(propertyDescriptor => columns.Contains(propertyDescriptor.Name))
                                                            .OrderBy(propertyDescriptor => columns.IndexOf(propertyDescriptor.Name));

            propertyDescriptors = new PropertyDescriptorCollection(filteredPropertyDescriptors.ToArray());
        }

        #region ITypedList Members

        /// <summary>
        /// listAccessors is ignored, so data binding always sees the filtered set built in the
        /// constructor.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return propertyDescriptors;
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return string.Empty;
        }

        #endregion
    }


    internal class ExecutedQueryDisplayItem
    {
        private readonly IExecutedQueryInfo requestInfo;
        private readonly IExecutionHistoryService source;

        public ExecutedQueryDisplayItem(IExecutedQueryInfo info, IExecutionHistoryService source)
        {
            requestInfo = info;
            this.source = source;
        }

        [StringResource(typeof(GlossaryRes), nameof(GlossaryRes.Status))]
        public string Status
        {
            get
            {
                // The default branch returns the enum's text for any status not listed.
                var request = ExecutionHistoryRequest;
                switch (request.ExecutionStatus)
                {
                    case ExecutionStatus.Successed:
                        return ProviderSR.DocumentStateExecutedSuccessfully;
                    case ExecutionStatus.Failed:
                        return ProviderSR.DocumentStateExecutedWithErrors;
                    case ExecutionStatus.Canceled:
                        return ProviderSR.DocumentStateCanceled;
                    case ExecutionStatus.WithWarning:
                        return ProviderSR.DocumentStateExecutedWithWarnings;
                    case ExecutionStatus.Disconnected:
                        return ProviderSR.DocumentStateDisconnected;
                    case ExecutionStatus.Connected:
                        return ProviderSR.DocumentStateConnected;
                    default:
                        return Convert.ToString(request.ExecutionStatus);
                }
            }
        }


        [StringResource(typeof(ExecutionHistorySR), nameof(ExecutionHistorySR.QueryText))]
        public string QueryText => SourceApi.GetScriptText(ExecutionHistoryRequest);


        [StringResource(typeof(ExecutionHistorySR), nameof(ExecutionHistorySR.QuerySize))]
        public long Size => ExecutionHistoryRequest.QueryLength * 2;

        [StringResource(typeof(ExecutionHistorySR), nameof(ExecutionHistorySR.ExecutedOn))]
        public DateTime ExecutedOn => ExecutionHistoryRequest.ExecutedOn;

        [StringResource(typeof(GlossaryRes), nameof(GlossaryRes.Duration))]
        public TimeSpan Duration => ExecutionHistoryRequest.Duration;

        [StringResource(typeof(GlossaryRes), nameof(GlossaryRes.File))]
        public string File => ExecutionHistoryRequest.File;

        [StringResource(typeof(GlossaryRes), nameof(GlossaryRes.Server))]
        public string Server => ExecutionHistoryRequest.Server;

        [StringResource(typeof(GlossaryRes), nameof(GlossaryRes.User))]
        public string User => ExecutionHistoryRequest.User;

        [StringResource(typeof(GlossaryRes), nameof(GlossaryRes.Database))]
        public string Database => ExecutionHistoryRequest.Database;

        private IExecutedQueryInfo ExecutionHistoryRequest => requestInfo;

        private IExecutionHistoryService SourceApi => source;
    }
}
