/*
 * Keeps a history of executed queries in a LiteDB file. Each record keeps a preview in one
 * collection; when the preview is truncated, the full text goes into a second collection keyed by
 * the record id, and a single metadata document holds the StoreQueriesFrom date. The constructor
 * takes a machine-wide named mutex derived from the database path and holds it until Dispose, so
 * clients on the same file wait for one another for their whole lifetime. The database and its
 * collections are opened lazily and cached in fields, and Restore clears that cache before
 * renaming the file aside. Every storage call passes through Execute or ExecuteAction, which
 * rethrow any failure as CorruptedEmbeddedStorageException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using LiteDB;
namespace Devart.SytaTor.ExecutionHistory
{
    internal class LiteDbClient : IDisposable {
        private readonly string databaseDirectory;
        private readonly string databaseName;
        private readonly string databasePath;
        private LiteDatabase database;
        private ExecutionHistoryMetaData metaData;
        private LiteCollection<ExecutedQueryInfo> queriesCollection;
        private LiteCollection<FullQuerySerializationItem> fullTextCollection;
        private LiteCollection<ExecutionHistoryMetaData> metaDataCollection;
        private bool disposed;
        private readonly Mutex mutex;
        private readonly bool mutexAcquired;
        public LiteDbClient(string databaseDirectory, string databaseName) {
            Guard.ArgumentNotNullOrEmpty(databaseDirectory, "databaseDirectory");
            Guard.ArgumentNotNullOrEmpty(databaseName, "databaseName");
            this.databaseDirectory = FileUtils.GetFullPhysicalPath(databaseDirectory);
            this.databaseName = databaseName;
            this.databasePath = Path.Combine(this.databaseDirectory, this.databaseName);
            // Invalid file-name characters, including backslashes and the drive colon, become
            // underscores so the path can serve as a mutex name, and the Global prefix shares it
            // across sessions; a path C:\h\db yields Global\C__h_db.
            var mutexName = "Global\\" + FileUtils.ReplaceInvalidCharacters(this.databasePath, Path.GetInvalidFileNameChars(), "_");
            // Reuses the mutex if another instance already created it; otherwise creates it
            // without ownership, which WaitOne takes below.
            if (!Mutex.TryOpenExisting(mutexName, out this.mutex)) {
                this.mutex = new Mutex(false, mutexName);
            }
            try {
                // WaitOne without a timeout blocks, so a second client for the same path stalls in
                // its constructor until the first is disposed.
                this.mutexAcquired = this.mutex.WaitOne();
            } catch (AbandonedMutexException exception) {
                // An abandoned mutex is still owned by this thread afterwards, so it counts as
                // acquired and must be released in Dispose.
                this.mutexAcquired = true;
                Tracer.WriteException(exception);
            }
        }
        public DateTime StoreQueriesFrom {
            get {
                var db = this.GetDatabase();
                return this.GetMetaData(db).StoreQueriesFrom;
            }
            set {
                // Reading the getter first opens the database and inserts a default metadata
                // document if none exists, so the update below always targets a stored document.
                if (this.StoreQueriesFrom == value) {
                    return;
                }
                var db = this.GetDatabase();
                var collection = this.GetMetaDataCollection(db);
                var data = this.GetMetaData(db);
                data.StoreQueriesFrom = value;
                Execute(() => collection.Update(data));
            }
        }
        public IExecutedQueryInfo[] Insert(IEnumerable<QueryExecutedEventArgs> insertCandidates) {
            var db = this.GetDatabase();
            var result = new List<IExecutedQueryInfo>();
            // All inserts share one transaction; if any step throws, Commit is skipped and the
            // finally block disposes the transaction uncommitted.
            var transaction = Execute(db.BeginTrans);
            try {
                foreach (var candidate in insertCandidates) {
                    var queryInfo = new ExecutedQueryInfo(candidate);
                    var queries = this.GetQueriesCollection(db);
                    // The full-text item is built from queryInfo.Id after this insert, so it
                    // relies on the id the insert assigns.
                    Execute(() => queries.Insert(queryInfo));
                    if (queryInfo.IsPreviewTextTruncated) {
                        var fullTexts = this.GetFullTextCollection(db);
                        var fullTextItem = new FullQuerySerializationItem(queryInfo.Id, candidate.QueryText);
                        Execute(() => fullTexts.Insert(fullTextItem));
                    }

                    result.Add(queryInfo);
                }

                ExecuteAction(transaction.Commit);
            } finally {
                transaction?.Dispose();
            }

            // Runs after the transaction is closed, and checks contents only when diagnostics are
            // allowed.
            this.ValidateStorage(db);
            return result.ToArray();
        }
        public ExecutedQueryInfo[] GetQueries(DateTime startDate, DateTime endDate, string searchCondition) {
            var db = this.GetDatabase();
            var queries = this.GetQueriesCollection(db);
            var result = new List<ExecutedQueryInfo>();
            // Every record is read and filtered in memory; each enumerator step is wrapped, so a
            // read failure partway through the scan also surfaces as the corruption exception.
            var enumerator = Execute(() => queries.FindAll().GetEnumerator());
            while (Execute(enumerator.MoveNext)) {
                var queryInfo = Execute(() => enumerator.Current);
                // For truncated records IsMatch reads the full-text collection, so a search
                // condition costs one extra lookup per such record inside the date range.
                if (this.IsMatch(queryInfo, startDate, endDate, searchCondition)) {
                    result.Add(queryInfo);
                }
            }

            return result.ToArray();
        }
        public IExecutedQueryInfo[] DeleteQueries(DateTime minDate, long maxLength) {
            var db = this.GetDatabase();
            var queries = this.GetQueriesCollection(db);
            var result = new List<IExecutedQueryInfo>();
            using (var transaction = Execute(db.BeginTrans)) {
                var enumerator = Execute(() => queries.FindAll().GetEnumerator());
                while (Execute(enumerator.MoveNext)) {
                    var queryInfo = Execute(() => enumerator.Current);
                    Guard.ArgumentNotNull(queryInfo, "queryInfo");
                    // A record executed before minDate is deleted whatever its length; a newer one
                    // is deleted only when its QueryLength exceeds maxLength.
                    if (!(queryInfo.ExecutedOn >= minDate) || queryInfo.QueryLength > maxLength) {
                        if (queryInfo.IsPreviewTextTruncated) {
                            var fullTexts = this.GetFullTextCollection(db);
                            // The full-text item is removed first so no text remains for an id
                            // that no longer exists.
                            Execute(() => fullTexts.Delete(fullTextItem => fullTextItem.QueryInfoId == queryInfo.Id));
                        }

                        Execute(() => queries.Delete(currentItem => currentItem.Id == queryInfo.Id));
                        result.Add(queryInfo);
                    }
                }

                ExecuteAction(transaction.Commit);
            }

            this.ValidateStorage(db);
            return result.ToArray();
        }
        public string GetFullText(ExecutedQueryInfo queryInfo) {
            if (queryInfo.IsPreviewTextTruncated) {
                var db = this.GetDatabase();
                var fullTexts = this.GetFullTextCollection(db);
                // A truncated record with no full-text item yields an empty string, not its
                // preview.
                return Execute(() => fullTexts.Find(fullTextItem => fullTextItem.QueryInfoId == queryInfo.Id, 0, int.MaxValue).FirstOrDefault())?.FullQueryText ?? string.Empty;
            }

            return queryInfo.PreviewText;
        }
        public IExecutedQueryInfo[] GetMatches(IEnumerable<IExecutedQueryInfo> queryInfo, DateTime startDate, DateTime endDate, string searchCondition) {
            // Each item is cast to ExecutedQueryInfo, so any other implementation in the input
            // throws InvalidCastException.
            return queryInfo.Where(qi => this.IsMatch((ExecutedQueryInfo) qi, startDate, endDate, searchCondition)).ToArray();
        }
        public void Restore() {
            // The damaged file is renamed with a " corrupted" suffix rather than deleted; only one
            // such file may exist, so a later restore fails until it is removed.
            var corruptedPath = this.databasePath + " corrupted";
            if (File.Exists(corruptedPath)) {
                throw new RestoreEmbeddedStorageException("File with corrupted data already exists");
            }

            // Dropping the cached database and collections makes the next GetDatabase call create
            // a fresh file at the original path.
            this.database?.Dispose();
            this.database = null;
            this.queriesCollection = null;
            this.fullTextCollection = null;
            this.metaDataCollection = null;
            this.metaData = null;
            Action move = () => File.Move(this.databasePath, corruptedPath);
            // Up to 10 attempts are made with a one-second pause after each of the first nine
            // failures, about 9 seconds in all, before the last error is wrapped and thrown.
            var attempts = 0;
            while (true) {
                try {
                    move.Invoke();
                    break;
                } catch (Exception exception) {
                    attempts++;
                    if (attempts == 10) {
                        throw new RestoreEmbeddedStorageException("Unable to restore corrupted history file", exception);
                    }

                    Thread.Sleep(1000);
                }
            }
        }
        public void MoveFile(string source, string target) {
            FileUtils.TryMoveFile(source, target);
        }
        private bool IsMatch(ExecutedQueryInfo queryInfo, DateTime startDate, DateTime endDate, string searchCondition) {
            if (!queryInfo.ExecutedOn.BelongToInterval(startDate, endDate)) {
                return false;
            }

            // Regex.Escape turns the condition into a literal, case-insensitive substring test, so
            // "a.b" matches "A.B" but not "axb"; a null or empty condition matches every record in
            // range.
            return string.IsNullOrEmpty(searchCondition) || Regex.IsMatch(this.GetFullText(queryInfo) ?? string.Empty, Regex.Escape(searchCondition), RegexOptions.IgnoreCase);
        }
        private LiteDatabase GetDatabase() {
            // After Dispose, any member that reaches the database throws
            // InvalidOperationException.
            if (this.disposed) {
                throw new InvalidOperationException();
            }

            if (this.database != null) {
                return this.database;
            }

            // The directory is created on demand, so the first use in a new location does not fail
            // on a missing folder.
            FileUtils.CreateFolderIfNotExist(this.databaseDirectory);
            var path = Path.Combine(this.databaseDirectory, this.databaseName);
            this.database = Execute(() => new LiteDatabase(path));
            return this.database;
        }
        private LiteCollection<ExecutedQueryInfo> GetQueriesCollection(LiteDatabase db) {
            // Each collection is fetched once per client under a fixed name and reused until
            // Restore clears it.
            return this.queriesCollection ?? (this.queriesCollection = Execute(() => db.GetCollection<ExecutedQueryInfo>("ExecutedQueries")));
        }
        private LiteCollection<FullQuerySerializationItem> GetFullTextCollection(LiteDatabase db) {
            return this.fullTextCollection ?? (this.fullTextCollection = Execute(() => db.GetCollection<FullQuerySerializationItem>("FullExecutedQueriesText")));
        }
        private LiteCollection<ExecutionHistoryMetaData> GetMetaDataCollection(LiteDatabase db) {
            return this.metaDataCollection ?? (this.metaDataCollection = Execute(() => db.GetCollection<ExecutionHistoryMetaData>("MetaData")));
        }
        private ExecutionHistoryMetaData GetMetaData(LiteDatabase db) {
            var collection = this.GetMetaDataCollection(db);
            // With no metadata document, a default one is inserted and returned; otherwise the
            // first stored document is used, and the cached field is refreshed on every call.
            if (Execute(() => collection.Count()) == 0) {
                this.metaData = new ExecutionHistoryMetaData();
                Execute(() => collection.Insert(this.metaData));
                return this.metaData;
            }

            this.metaData = Execute(() => collection.FindAll().First());
            return this.metaData;
        }
        /// <summary>
        /// Any exception, whatever its type, is rethrown as CorruptedEmbeddedStorageException with
        /// the original as its argument.
        /// </summary>
        private static T Execute<T>(Func<T> func) {
            try {
                return func.Invoke();
            } catch (Exception exception) {
                throw new CorruptedEmbeddedStorageException(exception);
            }
        }
        private static void ExecuteAction(Action action) {
            try {
                action.Invoke();
            } catch (Exception exception) {
                throw new CorruptedEmbeddedStorageException(exception);
            }
        }
        private void ValidateStorage(LiteDatabase db) {
            if (!MiscUtils.DiagnosticAllowed()) {
                return;
            }

            // These checks are not wrapped in Execute, so a bad record raises Guard's own
            // exception, not the corruption exception.
            foreach (var queryInfo in this.GetQueriesCollection(db).FindAll()) {
                Guard.ArgumentNotNullOrEmpty(queryInfo.Provider, "Provider");
                Guard.ArgumentNotNullOrEmpty(queryInfo.PreviewText, "PreviewText");
                Guard.ArgumentNotNullOrEmpty(queryInfo.ConnectionString, "ConnectionString");
            }

            foreach (var fullTextItem in this.GetFullTextCollection(db).FindAll()) {
                Guard.ArgumentNotNull(fullTextItem.QueryInfoId, "QueryInfoId");
                Guard.ArgumentNotNullOrEmpty(fullTextItem.FullQueryText, "FullQueryText");
            }
        }
        public void Dispose()
        {
            // Repeated calls do nothing once disposed.
            if (this.disposed) {
                return;
            }
            this.database?.Dispose();
            this.database = null;
            try {
                // The mutex is released only when this instance owns it, but it is closed in every
                // case.
                if (this.mutexAcquired) {
                    this.mutex.ReleaseMutex();
                }

                this.mutex.Close();
            } catch (Exception exception) {
                // Failures while releasing are handed to the service handler under the Autotest
                // feature and only traced otherwise, so Dispose does not throw them and still
                // marks the client disposed.
                if (ServiceManager.Features.IsAvailable("Autotest")) {
                    ServiceManager.HandleExceptionThreadSafe(this, exception);
                } else {
                    Tracer.WriteException(exception);
                }
            }
            this.disposed = true;
        }
    }
}
