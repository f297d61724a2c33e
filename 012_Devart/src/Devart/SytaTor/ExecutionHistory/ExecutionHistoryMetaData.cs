/*
 * Stores the execution history's metadata as a LiteDB document: an Id marked with BsonId and the
 * StoreQueriesFrom date.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LiteDB;

namespace Devart.SytaTor.ExecutionHistory
{
    public class ExecutionHistoryMetaData
    {
        private ObjectId _id;
        /// <summary>
        /// Starts at DateTime.MinValue, so an instance that has never been assigned reports the
        /// earliest possible date.
        /// </summary>
        private DateTime _storeQueriesFrom = DateTime.MinValue;

        public ExecutionHistoryMetaData()
        {
            
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [BsonId]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ObjectId Id
        {
            get => _id;
            set => _id = value;
        }

        public DateTime StoreQueriesFrom
        {
            get => _storeQueriesFrom;
            set => _storeQueriesFrom = value;
        }
    }
}
