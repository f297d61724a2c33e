using System;
using System.ComponentModel;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.SytaTor.Utils;
using LiteDB;
using static Devart.Shell.Common.Utils.MiscUtils;

namespace Devart.SytaTor.ExecutionHistory
{
    /// <summary>
    /// Provides basic information about executed query (script).
    /// </summary>
    public class ExecutedQueryInfo : IExecutedQueryInfo
    {
        private ObjectId _id;

        private long _queryLength;

        private DateTime _executedOn;
        private TimeSpan _duration;
        private int _executionStatusId;
        private string _file;
        private string _server;
        private string _database;
        private string _user;
        private Guid _provider;
        private string _connectionString;
        private string _previewText;


        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutedQueryInfo"/> class.
        /// </summary>
        public ExecutedQueryInfo()
        {
        }

        /// <summary>
        /// Creates an instance of ExecutedQueryInfo class based on the QueryExecutedEventArgs instance.
        /// </summary>
        /// <param name="eventArgs">Provides access to general properties of an executed query (script).</param>
        internal ExecutedQueryInfo(QueryExecutedEventArgs eventArgs)
            : this()
        {
            // Maps an execution event into a stored record; the connection string is kept only
            // after security parameters are cut from it.
            Database = eventArgs.Database;
            // QueryLength holds the full text length, not the preview length, so it must be set
            // before IsPreviewTextTruncated is read below.
            QueryLength = eventArgs.QueryText.Length;
            File = eventArgs.FileName;
            Duration = eventArgs.Duration;
            ExecutedOn = eventArgs.ExecutedOn;
            Server = eventArgs.Server;
            User = eventArgs.User;
            ExecutionStatus = eventArgs.Status;
            Provider = eventArgs.ConnectionSupport.Provider;
            // Security parameters are removed before storing, so credentials are not written to
            // the history database.
            ConnectionString = DbConnectionString.CutSecurityParameters(eventArgs.ConnectionSupport.ConnectionString,
                eventArgs.ConnectionSupport.GetSecurityInfo());
            // Keeps at most the first 200 characters; a 1500-character query stores 200 characters
            // here with QueryLength 1500.
            PreviewText = IsPreviewTextTruncated ? eventArgs.QueryText.Substring(0, 200) : eventArgs.QueryText;

            // These checks run only when diagnostics are allowed; otherwise empty values pass
            // through unchecked.
            if (DiagnosticAllowed())
            {
                Guard.ArgumentNotNullOrEmpty(eventArgs.QueryText, nameof(eventArgs.QueryText));
                Guard.ArgumentNotNullOrEmpty(PreviewText, nameof(PreviewText));
                // Provider is a Guid, so this check covers an empty Guid rather than a null.
                Guard.ArgumentNotNullOrEmpty(Provider, nameof(Provider));
                Guard.ArgumentNotNullOrEmpty(ConnectionString, nameof(ConnectionString));
            }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [BsonId(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ObjectId Id
        {
            // The BsonId(true) attribute lets LiteDB generate the id on insert.
            get => _id;
            set => _id = value;
        }

        /// <summary>
        /// Gets or sets the date and time the query was executed.
        /// </summary>
        /// <value>The date and time.</value>
        public DateTime ExecutedOn
        {
            get => _executedOn;
            set => _executedOn = value;
        }

        /// <summary>
        /// Gets or sets the preview of executed query (script).
        /// </summary>
        /// <value>The preview text.</value>
        public string PreviewText
        {
            get => _previewText;
            set => _previewText = value;
        }

        /// <summary>
        /// Gets or sets query (script) length.
        /// </summary>
        /// <value>The length of the query.</value>
        public long QueryLength
        {
            get => _queryLength;
            set => _queryLength = value;
        }

        /// <summary>
        /// Gets or sets the time that query (script) was running.
        /// </summary>
        /// <value>The time of query execution.</value>
        public TimeSpan Duration
        {
            get => _duration;
            set => _duration = value;
        }

        /// <summary>
        /// Gets or sets the execution status id of query.
        /// </summary>
        /// <value>The execution status id.</value>
        public int ExecutionStatusId
        {
            // Only this integer is persisted; ExecutionStatus is ignored by LiteDB and maps to and
            // from it.
            get => _executionStatusId;
            set => _executionStatusId = value;
        }

        /// <summary>
        /// Gets the execution status.
        /// </summary>
        /// <value>The status of execution.</value>
        [BsonIgnore]
        public ExecutionStatus ExecutionStatus
        {
            // A cast with no range check, so an unknown stored id yields an undefined enum value
            // instead of failing.
            get => (ExecutionStatus) ExecutionStatusId;
            set => ExecutionStatusId = (int) value;
        }

        /// <summary>
        /// Gets or sets file name that contains the executed query.
        /// </summary>
        /// <value>File name.</value>
        public string File
        {
            get => _file;
            set => _file = value;
        }

        /// <summary>
        /// Gets or sets server name that is associated with executed query.
        /// </summary>
        /// <value>Server name.</value>
        public string Server
        {
            get => _server;
            set => _server = value;
        }

        /// <summary>
        /// Gets or sets database name that is associated with executed query.
        /// </summary>
        /// <value>Database name.</value>
        public string Database
        {
            get => _database;
            set => _database = value;
        }

        /// <summary>
        /// Gets or sets user name that owns executed query.
        /// </summary>
        /// <value>User name.</value>
        public string User
        {
            get => _user;
            set => _user = value;
        }

        /// <summary>
        /// Gets or sets an identifier for database provider.
        /// </summary>
        /// <value>The provider id.</value>
        public Guid Provider
        {
            get => _provider;
            set => _provider = value;
        }

        /// <summary>
        /// Gets or sets connection string that is associated with executed query.
        /// </summary>
        /// <value>Connection string.</value>
        public string ConnectionString
        {
            get => _connectionString;
            set => _connectionString = value;
        }

        /// <summary>
        /// True if the text of the query is longer than and was truncated by the length of the preview.
        /// </summary>
        /// <value>Is text for preview truncated.</value>
        [BsonIgnore]
        public bool IsPreviewTextTruncated => QueryLength > 200;

        #region IExecutedQueryInfo Members

        /// <summary>
        /// Compares by database id; the cast throws if other is a different IExecutedQueryInfo
        /// implementation, and a null other throws as well.
        /// </summary>
        public bool Equals(IExecutedQueryInfo other)
        {
            return ReferenceEquals(this, other) || ((ExecutedQueryInfo) other).Id == Id;
        }

        #endregion
    }
}
