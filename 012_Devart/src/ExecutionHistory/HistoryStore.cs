/*
 * Keeps the execution history in a LiteDB file with three collections: query records, full texts
 * for records whose preview is truncated, and a single metadata document. The constructor takes a
 * machine-wide named mutex for the file path and holds it until Dispose, so a second store on the
 * same file, from another process or thread, blocks in its constructor. The database and its
 * collections open lazily on first use and are cached; any call after Dispose throws. LiteDB calls
 * go through RunWrapped, so callers see storage failures as ExecutionHistoryFaultException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading;
using Devart;
using Devart.SytaTor;
using Devart.SytaTor.ExecutionHistory;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using LiteDB;
using ObjectId = LiteDB.ObjectId;
namespace ExecutionHistory
{
  internal class HistoryStore: IDisposable
  {
    private readonly string databaseDirectory;
    private readonly string databaseName;
    private readonly string fullDatabaseName;
    private LiteDatabase database;
    private ExecutionHistoryMetaData historyMetaData;
    private ILiteCollection<ExecutedQueryInfo> queriesCollection;
    private ILiteCollection<FullQuerySerializationItem> fullQueriesCollection;
    private ILiteCollection<ExecutionHistoryMetaData> historyMetaDataCollection;
    private bool disposed;
    private Mutex synchronizationMutex;
    private bool haveSynchronizationMutexHandle;

    public HistoryStore( String databaseDirectory, String databaseName )
    {
      Guard.ArgumentNotNullOrEmpty( databaseDirectory, nameof( databaseDirectory ) );
      Guard.ArgumentNotNullOrEmpty( databaseName, nameof( databaseName ) );

      this.databaseDirectory = FileUtils.GetFullPhysicalPath( databaseDirectory );
      this.databaseName = databaseName;

      fullDatabaseName = Path.Combine( this.databaseDirectory, this.databaseName );
      // The full path contains characters that are invalid in file names, such as backslash and
      // colon, so they become underscores; the only backslash left is the one after the Global
      // namespace prefix.
      String mutexName = "Global" + @"\" + FileUtils.ReplaceInvalidCharacters( fullDatabaseName, Path.GetInvalidFileNameChars(), "_" );

      if( Mutex.TryOpenExisting( mutexName, out synchronizationMutex ) != true )
        synchronizationMutex = new Mutex( false, mutexName );

       try
        {
        // Blocks with no timeout until no other holder owns the mutex.
        haveSynchronizationMutexHandle = synchronizationMutex.WaitOne();
        }
      catch( AbandonedMutexException exception )
        {
        // An abandoned mutex still passes ownership to this thread, so the handle counts as held
        // and must be released in Dispose.
        haveSynchronizationMutexHandle = true;
        Tracer.WriteException( exception );
        }
    }

    public DateTime StoreQueriesFrom
    {
      get
      {
        var dataBase = GetDataBase();
        var metaDataFromDb = GetOrCreateMetaData( dataBase );
        return metaDataFromDb.StoreQueriesFrom;
      }

      set
      {
        // Reading the getter first may insert a metadata document, and unchanged values skip the
        // write.
        if(StoreQueriesFrom == value)
          return;

        var dataBase = GetDataBase();
        var metaDataCollection = GetMetaDataCollection( dataBase );
        var metaDataFromDb = GetOrCreateMetaData( dataBase );
        metaDataFromDb.StoreQueriesFrom = value;
        RunWrapped(() => metaDataCollection.Update( metaDataFromDb ) );
      }
    }

    /// <summary>
    /// Returns the stored records in input order. The full-text item is built after the query
    /// insert and is linked through queryInfo.Id. Diagnostics run once, after the whole batch.
    /// </summary>
    public IExecutedQueryInfo[] RecordExecutedQueries( IEnumerable<QueryExecutedEventArgs> eventInfos )
    {
      var dataBase = GetDataBase();

      var result = new List<IExecutedQueryInfo>();

      foreach( var eventInfo in eventInfos )
      {
        var queryInfo = new ExecutedQueryInfo( eventInfo );
        var queryCollection = GetQueriesCollection( dataBase );

        RunWrapped( () => queryCollection.Insert( queryInfo ) );

        if( queryInfo.IsPreviewTextTruncated )
        {
          var fullTextCollection = GetFullQueriesCollection( dataBase );
          var fullTextQueryItem = new FullQuerySerializationItem( queryInfo.Id, eventInfo.QueryText );
          RunWrapped( () => fullTextCollection.Insert( fullTextQueryItem ) );
        }

        result.Add( queryInfo );
      }

      RunDiagnostics( dataBase );

      return result.ToArray();
    }

    /// <summary>
    /// Both date bounds are exclusive. When a pattern is given, it is matched literally and
    /// case-insensitively: "a.b" matches "A.B" but not "axb". Untruncated records are tested on
    /// their preview. Truncated records are tested on their stored full text through a join on
    /// QueryInfoId. The two sets are then merged.
    /// </summary>
    public ExecutedQueryInfo[] SearchQueries( DateTime executedAfter, DateTime executedBefore, string regexPattern )
    {
      var dataBase = GetDataBase();

      var queryCollection = GetQueriesCollection( dataBase );

      return RunWrapped(
        () =>
        {
          var filterResult =
            queryCollection
              .Find(
                Query.And( Query.LT( "ExecutedOn", new BsonValue( executedBefore ) ),
                  Query.GT( "ExecutedOn", new BsonValue( executedAfter ) ) ) );

          if( string.IsNullOrEmpty(regexPattern) == false)
          {
            Regex regex = new Regex( Regex.Escape( regexPattern ), RegexOptions.IgnoreCase );

            filterResult = filterResult
              .Where( val => val.IsPreviewTextTruncated == false && regex.IsMatch( val.PreviewText ?? "" ) )
              .Union(
                filterResult.Join(
                  GetFullQueriesCollection( dataBase ).Find( Query.In( "QueryInfoId",
                      filterResult.Select( val => new BsonValue( val.Id ) ) ) )
                    .Where( val => regex.IsMatch( val.FullQueryText ?? "" ) ),
                  val => val.Id, val => val.QueryInfoId, ( val, _ ) => val ) );
          }

          return filterResult.ToArray();

        } );
    }

    /// <summary>
    /// A record is kept only if it ran at or after moment and its length is at most querySizeLimit.
    /// With a limit of 1000, a recent query of length 1200 is still deleted. Full-text items go
    /// first, then the record itself. The deleted records are returned.
    /// </summary>
    public IExecutedQueryInfo[] RemoveOutdatedQueries( DateTime moment, long querySizeLimit )
    {
      var dataBase = GetDataBase();

      var queryCollection = GetQueriesCollection( dataBase );

      var queryInfoEnumerator = RunWrapped( () => queryCollection.FindAll().GetEnumerator() );
      var deletedResult = new List<IExecutedQueryInfo>();

      while( RunWrapped( () => queryInfoEnumerator.MoveNext() ))
      {
        var queryInfo = RunWrapped(() => queryInfoEnumerator.Current);
        Guard.ArgumentNotNull( queryInfo, nameof( queryInfo ) );

        if( queryInfo.ExecutedOn >= moment && queryInfo.QueryLength <= querySizeLimit)
          continue;

        if(queryInfo.IsPreviewTextTruncated)
        {
          var fullQueriesCollection = GetFullQueriesCollection( dataBase );
          RunWrapped( () => fullQueriesCollection.DeleteMany( fullTextItem => fullTextItem.QueryInfoId == queryInfo.Id ) );
        }

        RunWrapped(()=> queryCollection.Delete( queryInfo.Id ) );
        deletedResult.Add( queryInfo );
      }

      RunDiagnostics( dataBase );

      return deletedResult.ToArray();
    }

    /// <summary>
    /// A truncated record with no full-text item yields an empty string rather than null.
    /// </summary>
    public String GetFullQueryText( ExecutedQueryInfo executedQueryInfo )
    {
      if( executedQueryInfo.IsPreviewTextTruncated )
      {
        var dataBase = GetDataBase();
        var fullQueriesCollection = GetFullQueriesCollection( dataBase );
        return RunWrapped(() =>
          fullQueriesCollection.Find(
            fullTextItem => fullTextItem.QueryInfoId == executedQueryInfo.Id ).FirstOrDefault() )?.FullQueryText ?? String.Empty;
      }

      return executedQueryInfo.PreviewText;
    }

    /// <summary>
    /// Moves the database file aside by appending " corrupted" to its name, and fails at once if
    /// such a file already exists. A failed move is retried after a one-second pause. The tenth
    /// failure throws, so the method gives up after about nine seconds of waiting.
    /// </summary>
    public void RestoreCorruptedFile()
    {
      var corruptedFileName = fullDatabaseName + " corrupted";

      if(File.Exists( corruptedFileName ))
        throw new ExecutionHistoryMessageException( "File with corrupted data already exists" );

      Action resetDataBase = () => File.Move( fullDatabaseName, corruptedFileName );

      const int attemptsCount = 10;
      int attempts = 0;

      while(true)
      {
        try
        {
          resetDataBase();
        }
        catch( Exception exception )
        {
          ++attempts;
          if( attempts == attemptsCount )
          {
            throw new ExecutionHistoryMessageException( "Unable to restore corrupted history file", exception );
          }

          Thread.Sleep( 1000 );
          continue;
        }

        break;
      }
    }

    public void MoveHistoryFile( string fromFileName, string toFileName )
    {
      FileUtils.TryMoveFile( fromFileName, toFileName );
    }

    /// <summary>
    /// Opens the file once and reuses it. The directory is created first because LiteDB needs it to
    /// exist. Upgrade lets LiteDB convert an older file format on open.
    /// </summary>
    private LiteDatabase GetDataBase()
    {
      if(disposed)
        throw new InvalidOperationException();

      if( database != null )
        return database;

      FileUtils.CreateFolderIfNotExist( databaseDirectory );
      string fullName = Path.Combine( databaseDirectory, databaseName );

      var connection = new ConnectionString
      {
        Filename = fullName, Upgrade = true
      };

      database = RunWrapped( () => new LiteDatabase( connection ) );
      return database;
    }

    /// <summary>
    /// The collection is cached on first use, after which the liteDatabase argument is ignored; the
    /// two methods that follow work the same way.
    /// </summary>
    private ILiteCollection<ExecutedQueryInfo> GetQueriesCollection( LiteDatabase liteDatabase )
    {
      return queriesCollection ?? ( queriesCollection = RunWrapped( () => liteDatabase.GetCollection<ExecutedQueryInfo>( "ExecutedQueries" ) ) );
    }

    private ILiteCollection<FullQuerySerializationItem> GetFullQueriesCollection( LiteDatabase liteDatabase )
    {
      return fullQueriesCollection ?? ( fullQueriesCollection = RunWrapped( () => liteDatabase.GetCollection<FullQuerySerializationItem>( "FullExecutedQueriesText" ) ) );
    }

    private ILiteCollection<ExecutionHistoryMetaData> GetMetaDataCollection( LiteDatabase liteDatabase )
    {
      return historyMetaDataCollection
             ?? ( historyMetaDataCollection = RunWrapped( () => liteDatabase.GetCollection<ExecutionHistoryMetaData>( "MetaData" ) ) );
    }

    /// <summary>
    /// Keeps a single metadata document: inserts a default one when the collection is empty,
    /// otherwise takes the first. The result is also stored in historyMetaData.
    /// </summary>
    private ExecutionHistoryMetaData GetOrCreateMetaData( LiteDatabase liteDatabase )
    {
      var metaDataCollection = GetMetaDataCollection( liteDatabase );
      if( RunWrapped( () => metaDataCollection.Count() ) == 0 )
      {
        historyMetaData = new ExecutionHistoryMetaData();
        RunWrapped( () => metaDataCollection.Insert( historyMetaData ) );
      }
      else
      {
        historyMetaData = RunWrapped( () => metaDataCollection.FindAll().First() );
      }

      return historyMetaData;
    }

    /// <summary>
    /// Runs the method replacing any exception with <see cref="ExecutionHistoryFaultException"/>
    /// </summary>
    private static T RunWrapped<T>( Func<T> method)
    {
      try
      {
        return method();
      }
      catch( Exception exception )
      {
        throw new ExecutionHistoryFaultException( exception );
      }
    }

    /// <summary>
    /// Runs only when diagnostics are allowed. It scans every stored record, and Guard throws on
    /// the first record missing a provider, preview or connection string, or on a full-text item
    /// with no link or text.
    /// </summary>
    private void RunDiagnostics( LiteDatabase database )
    {
      if(MiscUtils.DiagnosticAllowed() == false)
        return;

      var queryCollection = GetQueriesCollection( database );
      foreach( var queryInfo in queryCollection.FindAll() )
      {
        Guard.ArgumentNotNullOrEmpty( queryInfo.Provider, "Provider" );
        Guard.ArgumentNotNullOrEmpty( queryInfo.PreviewText, "PreviewText" );
        Guard.ArgumentNotNullOrEmpty( queryInfo.ConnectionString, "ConnectionString" );
      }

      var fullQueriesCollection = GetFullQueriesCollection( database );
      foreach( var fullQueryInfo in fullQueriesCollection.FindAll() )
      {
        Guard.ArgumentNotNull( fullQueryInfo.QueryInfoId, "QueryInfoId" );
        Guard.ArgumentNotNullOrEmpty( fullQueryInfo.FullQueryText, "FullQueryText" );
      }
    }

    /// <summary>
    /// Closes the database before giving up the mutex, so the next waiting store finds the file
    /// free. ReleaseMutex is called only when ownership was acquired, because releasing an unowned
    /// mutex throws. Errors here are reported, not rethrown. disposed is set regardless, so later
    /// calls to GetDataBase throw.
    /// </summary>
    public void Dispose()
    {
      if( disposed )
        return;

      database?.Dispose();
      database = null;

      try
      {
        if( haveSynchronizationMutexHandle )
          synchronizationMutex.ReleaseMutex();

        synchronizationMutex.Close();
      }
      catch( Exception exception )
      {
        if( ServiceManager.Features.IsAvailable( "Autotest" ) )
          ServiceManager.HandleExceptionThreadSafe(this, exception);
        else
        Tracer.WriteException( exception );
      }
      disposed = true;
    }
  }
}
