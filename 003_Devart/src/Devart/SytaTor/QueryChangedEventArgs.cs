using System;

namespace Devart.SytaTor
{
    /// <summary>
    /// Provides data of the <see cref="DataCommandBuilder.QueryChanged"/> event.
    /// </summary>
    public class QueryChangedEventArgs: EventArgs
    {
        /// <summary>
        /// True when only the filter changed, letting handlers tell a filter-only change from other
        /// query changes.
        /// </summary>
        bool filterChanged;

        /// <summary>
        /// Initializes a new instance of the QueryChangedEventArgs class.
        /// </summary>
        public QueryChangedEventArgs(bool filterChanged)
        {
            this.filterChanged = filterChanged;
        }

        /// <summary>
        /// Gets a value indicating whether only the filter has been changed.
        /// </summary>
        public bool FilterChanged
        {
            get
            {
                return filterChanged;
            }
        }
    }
}
