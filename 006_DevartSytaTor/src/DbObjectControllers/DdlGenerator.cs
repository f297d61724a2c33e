/*
 * Collects requested database objects, keyed by group and then owner, has them described, and
 * turns each one into DDL text that is reported through ObjectDdlGenerated and can also be
 * gathered into an IDdlCollection. Callers register objects with AddObjectInfo, set
 * ConnectionSupport, Command and Options, and then call EnumerateDdl, GenerateDdl or
 * GetDdlCollection. EnumerateDdl emits each group's DDL as soon as that group is described.
 * GenerateDdl first describes every group, can then sort by dependencies, and emits everything in
 * one pass. Handlers on the describer's events feed back errors, group filtering, duplicate
 * skipping and progress, and progress is scaled so description fills 0–50 and emission fills
 * 50–100.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;

using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Data;
using Devart.SytaTor.Compare;

namespace Devart.SytaTor.DbObjectControllers
{
  /// <summary>
  /// Subclasses supply the dialect pieces: USE and delimiter statements, restoring the current
  /// schema, group-name mapping and dependency sorting. The base versions of these return empty
  /// text or do nothing.
  /// </summary>
  public abstract class DdlGenerator : IDdlGenerator
  {
    /// <summary>
    /// Resolved once in the constructor and reused for every run. Before each Invoke it is
    /// reconfigured with the database name, group name and criteria of the current objectsInfo
    /// entry.
    /// </summary>
    private IDbObjectDescriber describer;
    private IDataConnectionSupport connectionSupport;
    /// <summary>
    /// Assigned only in the ConnectionSupport setter, so it stays null until a connection is set.
    /// GetComment uses it when UseSchemaNamePrefix is off.
    /// </summary>
    private ISchemaObjectNameConverter nameConverter;
    /// <summary>
    /// Forwarded to the describer and passed to FindDatabase when names are resolved to databases.
    /// </summary>
    private IDbCommandExtension command;
    private bool analyseDependencies;
    /// <summary>
    /// Set by Abort and reset to false at the start of each run. The emit loops check it, and while
    /// it is set ShowGenerateProgress raises no events.
    /// </summary>
    private bool cancelRequested;
    /// <summary>
    /// Becomes true once the user picks Ignore in the error dialog. After that, describer_Error
    /// marks every later error as Ignore without asking again. It is reset at the start of each
    /// run.
    /// </summary>
    private bool printedError;
    /// <summary>
    /// Holds the number of owner entries across all groups, which is the number of describer
    /// passes. describer_Progress and the per-entry progress both divide by it.
    /// </summary>
    private int progressValueTotal;
    /// <summary>
    /// Counts owner entries already processed. It is advanced in a finally block, so it moves
    /// forward even when an entry throws.
    /// </summary>
    private int progressValueCur;
    private IOptionGroup options;
    /// <summary>
    /// Maps objects the describer reported as failing to their exception; the first exception
    /// recorded for an object wins. Such objects get a commented error block instead of DDL. The
    /// map is created lazily in describer_Error and cleared at the start and end of each run.
    /// </summary>
    private Dictionary<IDbObject, Exception> describeErrorObjects = null;
    /// <summary>
    /// Holds group-level describe errors as already-commented text, separated by blank lines.
    /// GenerateDdl emits it as a final entry with empty identity.
    /// </summary>
    private StringBuilder groupErrors = null;
    private IComparisonService comparisonService;
    private ISchemaComparisonOptions comparisonOptions;
    private DependencySorter dependencySorter;
    /// <summary>
    /// Set by describer_Failed while the describer runs. It is cleared before each Invoke and
    /// thrown right after Invoke returns.
    /// </summary>
    private Exception describeException;
    private IIocContainer container;
    protected bool useIncludeTriggers = false;
    /// <summary>
    /// In DdlGenerate it holds only the current entry's objects and is cleared after they are
    /// emitted. In GenerateDdl it collects every entry's objects for the whole run.
    /// describer_ObjectDescribing checks it to skip objects that were already described.
    /// </summary>
    protected List<IDbObject> describedObjects;
    protected ICodeFormatter sqlFormatter;
    /// <summary>
    /// When non-null, only the groups it lists are described and the others are cancelled in
    /// describer_GroupDescribing. Both runs reset it to null before each Invoke.
    /// </summary>
    protected ICollection<string> groupsToDescribe = null;
    /// <summary>
    /// ShowGenerateProgress stores the owner in lastDBName, the object name in lastGroupName and
    /// the group name in lastOwnerName. Together with lastSubGroupName and lastPercent, these stop
    /// identical progress events from being raised twice.
    /// </summary>
    private string lastDBName = string.Empty;
    private string lastGroupName = string.Empty;
    private string lastSubGroupName = string.Empty;
    private string lastOwnerName = string.Empty;
    /// <summary>
    /// Starts at -1, which no computed percentage equals, so the first progress call always raises
    /// an event.
    /// </summary>
    private int lastPercent = -1;
    private bool useGenerateComments = true;
    /// <summary>
    /// Shared by the DependencySorter getter and Abort, so a repository update and an abort never
    /// interleave on the sorter.
    /// </summary>
    private object dependencySorterLock = new object();
    /// <summary>
    /// When set, GenerateDdl reports every described object with empty DDL and returns before any
    /// formatting, delimiters or drops.
    /// </summary>
    private bool noDdlGenerate;
    private bool forceRefresh;
    private EventHandler<DescribeProgressEventArgs> progressHandler;
    private EventHandler<ObjectDdlGeneratedEventArgs> objectDdlGeneratedHandler;
    private EventHandler<DbObjectErrorEventArgs> errorHandler;
    private bool useDefaultErrorHandler = true;

    #region DdlGenerator events
    public event EventHandler<DescribeProgressEventArgs> Progress
    {
      // The explicit accessors keep subscribers in private fields, so OnObjectDdlGenerated,
      // OnGenerateProgress and ShowErrorDialog can call the delegates directly.
      add { progressHandler = (EventHandler<DescribeProgressEventArgs>)MulticastDelegate.Combine(progressHandler, value); }
      remove { progressHandler = (EventHandler<DescribeProgressEventArgs>)MulticastDelegate.Remove(progressHandler, value); }
    }
    public event EventHandler<ObjectDdlGeneratedEventArgs> ObjectDdlGenerated
    {
      add { objectDdlGeneratedHandler = (EventHandler<ObjectDdlGeneratedEventArgs>)MulticastDelegate.Combine(objectDdlGeneratedHandler, value); }
      remove { objectDdlGeneratedHandler = (EventHandler<ObjectDdlGeneratedEventArgs>)MulticastDelegate.Remove(objectDdlGeneratedHandler, value); }
    }
    public event EventHandler<DbObjectErrorEventArgs> Error
    {
      add { errorHandler = (EventHandler<DbObjectErrorEventArgs>)MulticastDelegate.Combine(errorHandler, value); }
      remove { errorHandler = (EventHandler<DbObjectErrorEventArgs>)MulticastDelegate.Remove(errorHandler, value); }
    }
    #endregion

    #region DdlGenerator properties

    public bool NoDdlGenerate
    {
      get { return noDdlGenerate; }
      set { noDdlGenerate = value; }
    }

    public bool CancelRequested
    {
      get { return cancelRequested; }
    }
    
    public IDataConnectionSupport ConnectionSupport
    {
      get { return connectionSupport; }
      set
      {
        // Assigning the same instance again does nothing. A different connection is pushed to the
        // describer, and the name converter and formatter are resolved from the container again.
        if (connectionSupport != value)
        {
          connectionSupport = value;
          describer.ConnectionSupport = connectionSupport;
          nameConverter = container.Resolve<ISchemaObjectNameConverter>();
          sqlFormatter = container.Resolve<ICodeFormatter>();
        }
      }
    }
    public IDbCommandExtension Command
    {
      get { return command; }
      set
      {
        command = value;
        // The describer keeps its own reference, so setting it here keeps both sides in step.
        describer.Command = command;
      }
    }
    public bool AnalyseDependencies
    {
      get { return analyseDependencies; }
      set
      {
        // The comparison only skips assigning a value that is already stored.
        if (analyseDependencies != value)
          analyseDependencies = value;
      }
    }
    /// <summary>
    /// Gets or sets a value specifying whether DdlGenerator should use default error event handler.
    /// The default handler shows a dialog window with retry and ignore option.
    /// </summary>
    /// <value>
    /// <c>true</c> if DdlGenerator should use default error event handler; otherwise, <c>false</c>.
    /// </value>
    public bool UseDefaultErrorHandler
    {
      get { return useDefaultErrorHandler; }
      set { useDefaultErrorHandler = value; }
    }
    public virtual IOptionGroup Options
    {
      get { return options; }
      set
      {
        // The options are also pushed to the dependency sorter, because the constructor passed the
        // sorter the Options value while the backing field was still unset.
        options = value;
        describer.Options = options;
        dependencySorter.Options = options;
      }
    }

    public bool ForceRefresh
    {
      get { return forceRefresh; }
      set { forceRefresh = value; }
    }

    public IDependencySorter DependencySorter
    {
      get
      {
        // Each read first copies the current ConnectionSupport into the sorter's repository, so
        // the sorter follows a connection assigned after construction.
        lock (dependencySorterLock)
        {
          if (dependencySorter != null && dependencySorter.Repository != null)
            dependencySorter.Repository.ConnectionSupport = ConnectionSupport;
          return dependencySorter;
        }
      }
    }
    #endregion

    #region Object List

    /// <summary>
    /// Sorted array of DDL generating objects (grouped by owner and type)
    /// </summary>
    protected SortedList<string, SortedList<string, IList>> objectsInfo = new SortedList<string, SortedList<string, IList>>(CachingStringComparer.Instance);
    /// <summary>
    /// Adding objects to generate DDL in /// </summary>
    /// <param name="owner">Owner name</param>
    /// <param name="objectType">Object type</param>
    /// <param name="dbObjects">Objects collection/// </param>
    public void AddObjectInfo(string owner, string objectType, ICollection<IDbObject> dbObjects)
    {
      // When objectType is null, the owner's database is looked up and all of its schema groups
      // are registered as whole groups.
      AddObjectInfoInternal(owner, objectType, dbObjects);
    }
    /// <summary>
    /// Adds additional information for generating DDL
    /// </summary>
    /// <param name="owner">Owner name</param>
    /// <param name="objectType">Object type</param>
    /// <param name="names">Objects names collection</param>
    public void AddObjectInfo(string owner, string objectType, ICollection<string> names)
    {
      // Each name is copied into the owner's list and later passed to the describer as a
      // criterion.
      AddObjectInfoInternal(owner, objectType, names);
    }
    /// <param name="owner">Owner name</param>
    /// <param name="objectType">Object type</param>
    /// <param name="name">Object name/// </param>
    public void AddObjectInfo(string owner, string objectType, string name)
    {
      // A null name counts as "no object", so the owner is registered for the whole group.
      AddObjectInfoInternal(owner, objectType, name);
    }
    /// <param name="owner">Owner name</param>
    /// <param name="objectType">Object type</param>
    /// <param name="dbObject">Object</param>
    public void AddObjectInfo(string owner, string objectType, IDbObject dbObject)
    {
      AddObjectInfoInternal(owner, objectType, dbObject);
    }

    /// <summary>
    /// clears objectsInfo array
    /// </summary>
    public void ClearObjectInfo()
    {
      // Clears every registration, including whole-group markers. Nothing is cleared automatically
      // between runs.
      objectsInfo.Clear();
    }
    #endregion

    /// <summary>
    /// abort DDL generating
    /// </summary>
    public void Abort()
    {
      // The flag is read by the emit loops and by the describe path after Invoke. Both turn it
      // into OperationCanceledException, which the run swallows.
      cancelRequested = true;
      ((IAsyncOperation)describer).Cancel();
      lock (dependencySorterLock)
      {
        if (dependencySorter != null)
          dependencySorter.Abort();
      }
    }

    /// <summary>
    /// The describer's Failed, ObjectDescribing, GroupDescribing, Progress and Error events are
    /// routed to private handlers that share state with the runs. Comparison options are resolved
    /// from the comparison service's own container and adjusted through the script generation
    /// helper.
    /// </summary>
    protected DdlGenerator(IIocContainer container)
    {
      this.container = container;
      describer = container.Resolve<IDbObjectDescriber>();
      ((IAsyncOperation)describer).Failed += new EventHandler<AsyncExceptionEventArgs>(describer_Failed);
      describer.ObjectDescribing += new EventHandler<ObjectDescribingEventArgs>(describer_ObjectDescribing);
      describer.GroupDescribing += new EventHandler<GroupDescribingEventArgs>(describer_GroupDescribing);
      describer.Progress += new EventHandler<DescribeProgressEventArgs>(describer_Progress);
      describer.Error += new EventHandler<DbObjectErrorEventArgs>(describer_Error);
      dependencySorter = (DependencySorter)container.Resolve<IDependencySorter>(container, Options);

      comparisonService = container.Resolve<Devart.SytaTor.Compare.IComparisonService>(container);
      comparisonOptions = comparisonService.Container.Resolve<ISchemaComparisonOptions>();
      var scriptGenerationHelper = container.Resolve<IDbObjectScriptGenerationHelper>();
      scriptGenerationHelper.TuneSynchronizationOptions(comparisonOptions);

    }

    #region DdlGenerator methods

    public void EnumerateDdl()
    {
      // Object caching is turned off and a fresh TextCache is used for this run only. The finally
      // block clears the cache even when generation throws.
      describer.CacheObjects = false;
      describer.TextCache = new TextCache(container.Resolve<IProductInfo>());

      try
      {
        DdlGenerate();
      }
      finally
      {
        describer.TextCache.Clear();
      }
    }
    public void GenerateDdl()
    {
      // Uses the same caching setup as EnumerateDdl, but emits only through events because no
      // collection is filled.
      describer.CacheObjects = false;
      describer.TextCache = new TextCache(container.Resolve<IProductInfo>());
      try
      {
        GenerateDdl(false);
      }
      finally
      {
        describer.TextCache.Clear();
      }
    }

    /// <summary>
    /// Turns object caching on and assigns no new TextCache. It returns the filled collection, or
    /// null when the run was cancelled.
    /// </summary>
    public IDdlCollection GetDdlCollection()
    {
      describer.CacheObjects = true;
      return GenerateDdl(true);
    }
    #endregion

    /// <summary>
    /// Prefix applied to every line of an error block; MiscUtils.CommentString uses it to comment
    /// out exception messages.
    /// </summary>
    protected virtual string StartCommentString { get { return "--"; } }

    /// <summary>
    /// Called right before each describer Invoke, so overrides can adjust the describer per group.
    /// </summary>
    protected virtual void TuneDescriber(IDbObjectDescriber describer)
    {
      describer.ForceRefresh = ForceRefresh;
    }

    /// <summary>
    /// this method adds each described object to describedObjects member
    /// but may fill it with additional objects, such as triggers
    /// </summary>
    /// <param name="describer"></param>
    /// <param name="groupName"></param>
    /// <param name="ownerName"></param>
    protected virtual void CopyToDescribedObjects(IDbObjectDescriber describer, string groupName, string ownerName)
    {
      // Triggers are gathered here only when IncludeTriggers is on and the Trigger group was not
      // requested as a whole for this owner. For the Trigger group itself, objects are added
      // without duplicates and the method returns early. For table groups, each table's triggers
      // are added before the tables. For example, described table T1 with trigger TR1 gives TR1
      // and then T1. The final AddRange does not check for duplicates.
      if (useIncludeTriggers && !UseIncludeTriggers(ownerName))
      {
        if (groupName == "Trigger")
        {
          foreach (IDbObject dbObject in describer.DescribedObjects)
          {
            if (!describedObjects.Contains(dbObject))
              describedObjects.Add(dbObject);
          }
          return;
        }
        if (IsGroupContainsTrigger(groupName))
        {
          for (int i = 0; i < describer.DescribedObjects.Count; ++i)
          {
            IDbTable dbTable = describer.DescribedObjects[i] as IDbTable;
            if (dbTable != null && dbTable.Triggers != null)
            {
              foreach (IDbObject dbObject in dbTable.Triggers)
              {
                if (!describedObjects.Contains(dbObject))
                  describedObjects.Add(dbObject);
              }
            }
          }
        }
      }
      describedObjects.AddRange(describer.DescribedObjects);
    }

    /// <summary>
    /// Formatting settings are created only for objects this returns true for; an object rejected
    /// here keeps its DDL exactly as it came from the database object.
    /// </summary>
    protected virtual bool IsDbObjectValid(IDbObject dbObject)
    {
      return true;
    }

    #region private methods DdlGenerate
    /// <summary>
    /// Streaming run with no dependency sorting and no collection. Each group/owner entry is
    /// described and its objects are emitted at once, and then describedObjects is cleared before
    /// the next entry.
    /// </summary>
    private void DdlGenerate()
    {
      PreGenerateDDL();
      useIncludeTriggers = Options != null && Options.GetValue<bool>("IncludeTriggers");
      progressValueTotal = 0;
      progressValueCur = 0;
      if (describeErrorObjects != null)
        describeErrorObjects.Clear();
      groupErrors = null;

      useGenerateComments = ((Options != null) && (Options.GetValue<bool>("GenerateComments")));
      // The USE option counts only when the options support it, so dialects without that option
      // never emit USE statements.
      bool useUseDatabase = Options != null && Options.IsOptionSupported("IncludeUseDatabase") && Options.GetValue<bool>("IncludeUseDatabase");
      bool useFormatDdlText = Options != null && Options.GetValue<bool>("FormatDdlText");
      bool useIncludeDrop = SytaTorUtils.GetOptionValue<bool>(Options, "IncludeDrop", false);
      bool useDropStatement = useIncludeDrop;
      bool useSourceDelimiter = false;
      // This is the server's delimiter for source objects. Plain objects switch back to ";".
      var delimiter = ConnectionSupport.ServerInformation.GetProperty<string>("Delimiter");
      bool dropInRowUse = false;
      string lastUsedSchema = string.Empty;

      if (Options != null)
      {
        var useDelimiter = Options.GetValue<bool>("UseDelimiter");
        Options.SetValue("UseDelimiter", true);
      }

      // Example: Table registered for owners A and B plus View for A gives progressValueTotal 3.
      foreach (ICollection collection in objectsInfo.Values)
        progressValueTotal += collection.Count;

      if (describedObjects == null)
        describedObjects = new List<IDbObject>();
      else
        describedObjects.Clear();

      printedError = false;
      cancelRequested = false;

      try
      {
        // Only explicit items are counted, and a whole-group entry (null list) adds 0. That is why
        // the per-object percentage below divides by Math.Max.
        int describedObjectCount = 0;
        foreach (KeyValuePair<string, SortedList<string, IList>> pair1 in objectsInfo)
          foreach (KeyValuePair<string, IList> pair2 in pair1.Value)
            if (pair2.Value != null)
              describedObjectCount += pair2.Value.Count;

        int progressDescribedObjects = 0;
        foreach (KeyValuePair<string, SortedList<string, IList>> group in objectsInfo)
        {
          string groupName = group.Key;
          foreach (KeyValuePair<string, IList> ownerNameList in group.Value)
          {
            // criteria stays null for a whole-group entry, so the describer receives no filter and
            // describes every object of the group.
            object[] criteria = null;
            if (ownerNameList.Value != null)
            {
              ArrayList x = new ArrayList();
              x.AddRange(ownerNameList.Value);
              criteria = x.ToArray();
            }

            try
            {
              // Database and Schema entries skip the describer. A string item is resolved with
              // FindDatabase and any other item is used as an IDbObject, and each is described
              // directly.
              if (groupName == "Database" || groupName == "Schema")
              {
                if (criteria != null)
                {
                  foreach (object item in criteria)
                  {
                    string name = item as string;
                    IDbObject dbObj = name != null ? connectionSupport.FindDatabase(name, Command) : (IDbObject)item;
                    if (dbObj == null && item != null)
                      throw new NotExistedException(item.ToString());
                    dbObj.Describe(true, null);
                    describedObjects.Add(dbObj);
                  }
                }
              }
              else
              {
                // The code reads the describer's results as soon as Invoke returns. Clearing
                // describeException first means a failure from an earlier entry is not thrown
                // again.
                groupsToDescribe = null;
                describeException = null;
                describer.DatabaseName = ownerNameList.Key;
                describer.GroupName = groupName;
                describer.Criteria = criteria;
                TuneDescriber(describer);
                ((IAsyncOperation)describer).Invoke();
                // A cancel on either side becomes OperationCanceledException and ends the whole
                // run. A stored failure is thrown as is and is not caught by this method; the
                // inner finally still advances the progress.
                if ((((IAsyncOperation)describer).CancelRequested) || cancelRequested)
                  describeException = new OperationCanceledException();
                if (describeException != null)
                  throw describeException;
                CopyToDescribedObjects(describer, groupName, ownerNameList.Key);
              }

              // Emits DDL for the objects of the current entry, which includes Database/Schema
              // objects resolved above.
              foreach (IDbObject dbObj in describedObjects)
              {
                try
                {
                  if (cancelRequested)
                    throw new OperationCanceledException();

                  Exception exception = null;
                  if (describeErrorObjects != null && describeErrorObjects.ContainsKey(dbObj))
                    exception = describeErrorObjects[dbObj];

                  // The shared builder is emptied so each object's text starts clean.
                  text.Length = 0;
                  if (exception == null)
                  {
                    string owner = dbObj.Owner;
                    // A USE statement is emitted only when the owner differs from the previous
                    // object's. lastUsedSchema is tracked even when USE output is off.
                    if (!string.IsNullOrEmpty(owner) && lastUsedSchema != owner)
                    {
                      lastUsedSchema = owner;
                      if (useUseDatabase)
                        SetUse(dbObj.Owner, useSourceDelimiter ? delimiter : ";", useGenerateComments, null);
                    }

                    // With IncludeDrop, the first Database object turns on dropInRowUse, and after
                    // it is emitted useDropStatement goes false. Example: objects [Database D,
                    // Table T] give D a DROP and CREATE, while T gets only CREATE.
                    if (useIncludeDrop && dbObj.ObjectType == "Database")
                    {
                      useDropStatement = true;
                      dropInRowUse = true;
                    }
                    // Delimiter statements are emitted only on transitions. Example: Table, Proc,
                    // Proc, View switches to the server delimiter before the first Proc and back
                    // to ";" before the View.
                    bool isSource = DbSourceObject.IsSourceObject(dbObj);
                    if (isSource)
                    {
                      if (!useSourceDelimiter)
                      {
                        SetDelimiter(delimiter, null);
                        useSourceDelimiter = true;
                      }
                    }
                    else
                    {
                      if (useSourceDelimiter)
                      {
                        SetDelimiter(";", null);
                        useSourceDelimiter = false;
                      }
                    }

                    bool useAnsiQuotes = false;
                    if (ConnectionSupport.ServerInformation.IsPropertySupported("AnsiQuotes"))
                      useAnsiQuotes = ConnectionSupport.ServerInformation.GetProperty<bool>("AnsiQuotes");

// ReSharper disable once ConvertToLocalFunction
                    Func<CodeFormatterSettings> formatSettingsCreator = () =>
                    {
                      CodeFormatterSettings settings = null;
                      if (useFormatDdlText && IsDbObjectValid(dbObj))
                      {
                        settings = new CodeFormatterSettings(container)
                        {
                          AnsiQuotes = useAnsiQuotes,
                          Delimiter = isSource ? delimiter : null,
                          SyntaxCheckEnabled = !isSource
                        };
                      }
                      return settings;
                    };

                    GetObjectDdlText(text, dbObj, formatSettingsCreator, useGenerateComments, useDropStatement);

                    ProcessObjectDdl(dbObj, null, text.ToString(), null);
                    if (dropInRowUse)
                      useDropStatement = false;

                    progressDescribedObjects++;
                    // Emission fills 50–100. Example: 4 counted objects, second object: 50 +
                    // 2*100/4/2 = 75. With a count of 0 (whole groups), Math.Max makes the first
                    // object 50 + 100/1/2 = 100.
                    ShowGenerateProgress(50 + (progressDescribedObjects * 100 / Math.Max(describedObjectCount, progressDescribedObjects) / 2), dbObj.Owner, dbObj.Name, string.Empty, string.Empty, progressDescribedObjects, describedObjectCount);
                  }
                  else
                  {
                    // A failed object still gets an entry: an optional header comment, an error
                    // line with its name, and the exception message commented out.
                    if (useGenerateComments)
                      text.Append(GetComment("ScriptCommentCreateObject", dbObj));
                    text.Append(StartCommentString).AppendFormat(CultureInfo.InvariantCulture, DbErrorsRes.GenerateDdlError, dbObj.Name).AppendLine();
                    text.Append(MiscUtils.CommentString(exception.Message, StartCommentString));
                    ProcessObjectDdl(dbObj, exception, text.ToString(), null);
                  }
                }
                finally
                {
                  // Runs after every object, including failed or cancelled ones, and reports 100
                  // with empty names.
                  ShowGenerateProgress(100, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0);
                }
              }
              // Clearing here keeps each entry's emitted objects separate, so duplicate skipping
              // in describer_ObjectDescribing works only within one entry during this run.
              describedObjects.Clear();

            }
            finally
            {
              progressValueCur++;
              // Description fills 0–50. Example: total 4 with 1 done gives (int)25.0/2 = 12.
              ShowGenerateProgress((int)(progressValueCur / (float)progressValueTotal * 100) / 2, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0);
            }
          }
        }
      }
      catch (OperationCanceledException)
      {
      }

      // Error state is cleared after a normal finish or a cancel, so it does not reach the next
      // run.
      if (describeErrorObjects != null)
        describeErrorObjects.Clear();
      groupErrors = null;
    }

    /// <summary>
    /// Two-phase run. Every entry is described into describedObjects, which is not cleared between
    /// entries, so objects already described in an earlier group are skipped. The list can then be
    /// sorted by dependencies, and it is emitted in one pass. It returns the collection when
    /// fillCollection is true, otherwise null, and also null on cancel.
    /// </summary>
    protected virtual IDdlCollection GenerateDdl(bool fillCollection)
    {
      PreGenerateDDL();
      useIncludeTriggers = Options != null && Options.GetValue<bool>("IncludeTriggers");
      progressValueTotal = 0;
      progressValueCur = 0;
      if (describeErrorObjects != null)
        describeErrorObjects.Clear();
      groupErrors = null;

      foreach (ICollection collection in objectsInfo.Values)
      {
        progressValueTotal += collection.Count;
      }

      // With no collection, ProcessReadyDdl and ProcessObjectDdl still raise events but add
      // nothing.
      IDdlCollection ddlCollection = fillCollection ? new ObjectInfoCollection() : null;

      if (describedObjects == null)
        describedObjects = new List<IDbObject>();
      else
        describedObjects.Clear();

      printedError = false;
      cancelRequested = false;

      try
      {
        foreach (KeyValuePair<string, SortedList<string, IList>> group in objectsInfo)
        {
          string groupName = group.Key;
          foreach (KeyValuePair<string, IList> ownerNameList in group.Value)
          {
            object[] criteria = null;
            if (ownerNameList.Value != null)
            {
              ArrayList x = new ArrayList();
              x.AddRange(ownerNameList.Value);
              criteria = x.ToArray();
            }

            try
            {
              if (groupName == "Database" || groupName == "Schema")
              {
                if (criteria != null)
                {
                  foreach (object item in criteria)
                  {
                    string name = item as string;
                    IDbObject dbObj = name != null ? connectionSupport.FindDatabase(name, Command) : (IDbObject)item;
                    if (dbObj == null && item != null)
                      throw new NotExistedException(item.ToString());
                    dbObj.Describe(true, null);
                    describedObjects.Add(dbObj);
                  }
                }
              }
              else
              {
                groupsToDescribe = null;
                describeException = null;
                describer.DatabaseName = ownerNameList.Key;
                describer.GroupName = groupName;
                describer.Criteria = criteria;
                TuneDescriber(describer);
                ((IAsyncOperation)describer).Invoke();
                if ((((IAsyncOperation)describer).CancelRequested) || cancelRequested)
                  describeException = new OperationCanceledException();
                if (describeException != null)
                  throw describeException;
                CopyToDescribedObjects(describer, groupName, ownerNameList.Key);
              }
            }
            finally
            {
              progressValueCur++;
              ShowGenerateProgress((int)(progressValueCur / (float)progressValueTotal * 100) / 2, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0);
            }

          }
        }
        // Objects are grouped under their sorter group name, and the subclass returns the new
        // order, which replaces describedObjects. Each described object must be a DbObject because
        // of the foreach cast.
        if (analyseDependencies)
        {
          // At this point only the describer's own cancel flag is checked; Abort also sets that
          // through Cancel.
          if (((IAsyncOperation)describer).CancelRequested)
            throw new OperationCanceledException();

          ShowGenerateProgress(50, string.Empty, SR.ProcessDependenciesMessage, string.Empty, string.Empty, 0, 0);
          Dictionary<string, IList<IDependencySortProvider>> dict = new Dictionary<string, IList<IDependencySortProvider>>();
          foreach (DbObject op in describedObjects)
          {
            string name = ((DependencySorter)DependencySorter).GetSortGroupName(op.ObjectType);
            if (!dict.ContainsKey(name))
              dict[name] = new List<IDependencySortProvider>();
            dict[name].Add(op);
          }
          describedObjects = SortByDependencies(dict);
        }

        useGenerateComments = ((Options != null) && (Options.GetValue<bool>("GenerateComments")));

        // The base version emits the general script header as the first entry.
        PreProcessDdlCollection(ddlCollection);

        bool useUseDatabase = Options != null && Options.IsOptionSupported("IncludeUseDatabase") && Options.GetValue<bool>("IncludeUseDatabase");
        bool dropDatabaseUseDatabase = false;

        // Each object is emitted with empty DDL. A USE statement is emitted at most once, for the
        // first object with an owner. Progress uses i*100/count, so it runs from 0 up to below
        // 100.
        if (noDdlGenerate)
        {
          for (int i = 0; i < describedObjects.Count; i++)
          {
            var dbObj = describedObjects[i];

            if (!dropDatabaseUseDatabase && useUseDatabase && !String.IsNullOrEmpty(dbObj.Owner))
            {
              SetUse(dbObj.Owner, ";", useGenerateComments, ddlCollection);
              dropDatabaseUseDatabase = true;
            }
            if (dbObj != null)
            {
              ShowGenerateProgress((i * 100 / describedObjects.Count), dbObj.Owner, dbObj.Name, string.Empty, string.Empty, i, describedObjects.Count);
              ProcessObjectDdl(dbObj, null, string.Empty, ddlCollection);
            }
          }

          return ddlCollection;
        }

        Func<CodeFormatterSettings> formatSettingsCreator;

        bool useFormatDdlText = ((Options != null) && (Options.GetValue<bool>("FormatDdlText")));
        bool useIncludeDrop = SytaTorUtils.GetOptionValue<bool>(Options, "IncludeDrop", false);
        bool useDropStatement = useIncludeDrop;
        bool useSourceDelimiter = false;
        var delimiter = ConnectionSupport.ServerInformation.GetProperty<string>("Delimiter");
        bool dropInRowUse = false;
        string lastUsedSchema = string.Empty;

        // The caller's UseDelimiter value is saved, forced to true for emission, and restored in
        // the finally below.
        bool oldUseDelimiter = false;
        if (Options != null)
        {
          oldUseDelimiter = Options.GetValue<bool>("UseDelimiter");
          Options.SetValue("UseDelimiter", true);
        }
        try
        {
          for (int i = 0; i < describedObjects.Count; i++)
          {
            // Checked once per object so Abort stops between objects; the catch below turns this
            // into a null result.
            if (cancelRequested)
              throw new OperationCanceledException();

            var dbObj = describedObjects[i];
            if (dbObj != null)
            {
              Exception exception = null;
              if (describeErrorObjects != null && describeErrorObjects.ContainsKey(dbObj))
                exception = describeErrorObjects[dbObj];

              text.Length = 0;
              if (exception == null)
              {
                string owner = dbObj.Owner;
                if (!string.IsNullOrEmpty(owner) && lastUsedSchema != owner)
                {
                  lastUsedSchema = owner;
                  if (useUseDatabase)
                  {
                    // Records that a USE statement was emitted, so RestoreCurrentSchema runs at
                    // the end.
                    dropDatabaseUseDatabase = true;
                    SetUse(dbObj.Owner, useSourceDelimiter ? delimiter : ";", useGenerateComments, ddlCollection);
                  }
                }
                if (useIncludeDrop && dbObj.ObjectType == "Database")
                {
                  useDropStatement = true;
                  dropInRowUse = true;
                }

                bool isSource = DbSourceObject.IsSourceObject(dbObj);

                if (isSource)
                {
                  if (!useSourceDelimiter)
                  {
                    SetDelimiter(delimiter, ddlCollection);
                    useSourceDelimiter = true;
                  }
                }
                else
                {
                  if (useSourceDelimiter)
                  {
                    SetDelimiter(";", ddlCollection);
                    useSourceDelimiter = false;
                  }
                }

                bool useAnsiQuotes = false;
                if (ConnectionSupport.ServerInformation.IsPropertySupported("AnsiQuotes"))
                  useAnsiQuotes = ConnectionSupport.ServerInformation.GetProperty<bool>("AnsiQuotes");

                formatSettingsCreator = () =>
                {
                  CodeFormatterSettings settings = null;
                  if (useFormatDdlText && IsDbObjectValid(dbObj))
                  {
                    settings = new CodeFormatterSettings(container)
                    {
                      AnsiQuotes = useAnsiQuotes,
                      Delimiter = isSource ? delimiter : null,
                      SyntaxCheckEnabled = !isSource
                    };
                  }
                  return settings;
                };
                GetObjectDdlText(text, dbObj, formatSettingsCreator, useGenerateComments, useDropStatement);

                ProcessObjectDdl(dbObj, null, text.ToString(), ddlCollection);
                if (dropInRowUse)
                  useDropStatement = false;
                // Here i is zero-based, so the first object reports 50. Example: 4 objects, i = 2
                // gives 50 + 200/4/2 = 75.
                ShowGenerateProgress(50 + (i * 100 / describedObjects.Count / 2), dbObj.Owner, dbObj.Name, string.Empty, string.Empty, i, describedObjects.Count);

                // After each object, the sorter's appended DDL pieces for it are emitted. The
                // delimiter is reset to ";" first, USE follows owner changes, and each piece is
                // formatted with default settings and sent out as a ready entry without an
                // IDbObject.
                if (analyseDependencies)
                {
                  if (DependencySorter.Appendices.ContainsKey(describedObjects[i]))
                  {
                    foreach (IObjectInfo objInfo in DependencySorter.Appendices[describedObjects[i]])
                    {
                      text.Length = 0;
                      if (useSourceDelimiter)
                      {
                        SetDelimiter(";", ddlCollection);
                        useSourceDelimiter = false;
                      }
                      var objectInfo = (ObjectInfo)objInfo;
                      if (!String.IsNullOrEmpty(objectInfo.Owner) && lastUsedSchema != objectInfo.Owner)
                      {
                        lastUsedSchema = objectInfo.Owner;
                        if (useUseDatabase)
                          SetUse(objectInfo.Owner, useSourceDelimiter ? delimiter : ";", useGenerateComments, ddlCollection);
                      }

                      text.Append(sqlFormatter.FormatText(objectInfo.Ddl));
                      // The formatted text is written back into the sorter's ObjectInfo before
                      // emitting, so the sorter's Appendices entry ends up holding the formatted
                      // DDL.
                      objectInfo.Ddl = text.ToString();
                      ProcessReadyDdl(objectInfo, ddlCollection);
                    }
                  }
                }
              }
              else
              {
                if (useGenerateComments)
                  text.Append(GetComment("ScriptCommentCreateObject", dbObj));
                text.Append(StartCommentString).AppendFormat(CultureInfo.InvariantCulture, DbErrorsRes.GenerateDdlError, dbObj.Name).AppendLine();
                text.Append(MiscUtils.CommentString(exception.Message, StartCommentString));
                ProcessObjectDdl(dbObj, exception, text.ToString(), ddlCollection);
              }
            }
          }

          // If the last object was a source object, the script ends by switching the delimiter
          // back to ";".
          if (useSourceDelimiter)
          {
            SetDelimiter(";", ddlCollection);
            useSourceDelimiter = false;
          }

          // dropDatabaseUseDatabase can be true only when useUseDatabase was, and that required
          // non-null Options, so Options is never null here.
          if (dropDatabaseUseDatabase && Options.IsOptionSupported("RestoreUseDatabase"))
            if (Options.GetValue<bool>("RestoreUseDatabase"))
              RestoreCurrentSchema(ddlCollection);


          if (groupErrors != null)
          {
            // All group-level errors go out as one trailing entry with empty owner, type, schema
            // and name.
            ObjectInfo objInfo = new ObjectInfo(string.Empty, string.Empty, string.Empty, string.Empty, groupErrors.ToString());
            ProcessReadyDdl(objInfo, ddlCollection);
          }
        }
        finally
        {
          // This restore also runs on cancel, so the caller's UseDelimiter setting comes back
          // either way.
          ShowGenerateProgress(100, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0);
          if (Options != null)
            Options.SetValue("UseDelimiter", oldUseDelimiter);
        }

      }
      catch (OperationCanceledException)
      {
        // A cancelled run returns null even when fillCollection was requested, so callers must
        // handle a null collection.
        ddlCollection = null;
      }

      if (describeErrorObjects != null)
        describeErrorObjects.Clear();
      groupErrors = null;
      return ddlCollection;
    }

    /// <summary>
    /// Called at the end only when a USE statement was emitted and RestoreUseDatabase is supported
    /// and set. The base version emits nothing.
    /// </summary>
    protected virtual void RestoreCurrentSchema(IDdlCollection ddlCollection)
    {
    }

    /// <summary>
    /// If GetDelimiterStatement returns empty, as the base version does, nothing is emitted.
    /// Otherwise the statement is formatted and emitted as a "Delimiter" entry.
    /// </summary>
    protected void SetDelimiter(string delimiter, IDdlCollection ddlCollection)
    {
      string s = GetDelimiterStatement(delimiter);
      if (string.IsNullOrEmpty(s))
        return;
      s = sqlFormatter.FormatText(s);
      ObjectInfo obj = new ObjectInfo(string.Empty, "Delimiter", string.Empty, string.Empty, s);
      ProcessReadyDdl(obj, ddlCollection);
    }

    protected virtual string GetDelimiterStatement(string delimiter)
    {
      return string.Empty;
    }

    /// <summary>
    /// Empty USE text, the base default, means no entry. Otherwise the optional comment goes before
    /// the formatted statement and it is emitted as a "UseStatement" entry.
    /// </summary>
    protected void SetUse(string databaseName, string delimiter, bool useGenerateComments, IDdlCollection ddlCollection)
    {
      string s = GetUseStatement(databaseName, delimiter);
      if (string.IsNullOrEmpty(s))
        return;
      s = sqlFormatter.FormatText(s);
      if (useGenerateComments)
        s = GetUseComment() + s;
      ObjectInfo obj = new ObjectInfo(string.Empty, "UseStatement", string.Empty, string.Empty, s);
      ProcessReadyDdl(obj, ddlCollection);
    }

    protected virtual string GetUseStatement(string databaseName, string delimiter)
    {
      return string.Empty;
    }

    protected virtual string GetUseComment()
    {
      return string.Empty;
    }

    /// <summary>
    /// Hook called first in both runs, before any option or progress state is reset.
    /// </summary>
    protected virtual void PreGenerateDDL()
    {
    }

    protected virtual void PreProcessDdlCollection(IDdlCollection ddlCollection)
    {
      // Uses null identity fields; ProcessReadyDdl still raises the event and adds it to the
      // collection when one exists.
      ProcessReadyDdl(new ObjectInfo(null, "ScriptCommentGeneral", null, null, GetComment("ScriptCommentGeneral", null)), ddlCollection);
    }

    /// <summary>
    /// Recognizes three comment types and returns empty for any other. The create-object comment
    /// needs a non-null dbObject. Its name is the full name when Options is null or
    /// UseSchemaNamePrefix is set, otherwise the converted short name, and it is then trimmed.
    /// Example: a Table with the prefix option set gives CommentDefinitionPattern filled with
    /// ForTable and the trimmed full name. An unlisted type falls back to CommentDefinition.
    /// </summary>
    protected virtual string GetComment(string commentType, IDbObject dbObject)
    {
      switch (commentType)
      {
        case "ScriptCommentGeneral":
          return SytaTorUtils.GenerateScriptHeader(this.ConnectionSupport, false);

        case "ScriptCommentDropping":
          return SR.CommentDropping;

        case "ScriptCommentCreateObject":
          break;

        default:
          return string.Empty;
      }
      string description = string.Empty;
      string objName;
      if (this.Options == null || this.Options.GetValue<bool>("UseSchemaNamePrefix"))
        objName = dbObject.FullName;
      else
        objName = nameConverter.Validate(dbObject.Name, ValidateOptions.IgnoreExistedWords | ValidateOptions.IgnoreLetterCase | ValidateOptions.IgnoreSpecialSymbolsNotLettersEtc);
      objName = SytaTorUtils.TrimObjectName(objName);

      if (dbObject.ObjectType == "Table")
        description = SR.ForTable;
      else if (dbObject.ObjectType == "View")
        description = SR.ForView;
      else if (dbObject.ObjectType == "Procedure")
        description = SR.ForProcedure;
      else if (dbObject.ObjectType == "Function")
        description = SR.ForFunction;
      else if (dbObject.ObjectType == "Trigger")
        description = SR.ForTrigger;
      else if (dbObject.ObjectType == "Package")
        description = SR.ForPackage;
      else if (dbObject.ObjectType == "Sequence")
        description = SR.ForSequence;
      else if (dbObject.ObjectType == "MaterializedView")
        description = SR.ForMaterializedView;
      else if (dbObject.ObjectType == "MaterializedViewLog")
        description = SR.ForMaterializedViewLog;
      else if (dbObject.ObjectType == "Synonym")
        description = SR.ForSynonym;
      else if (dbObject.ObjectType == "Cluster")
        description = SR.ForCluster;
      else if (dbObject.ObjectType == "DatabaseLink")
        description = SR.ForDbLink;
      else if (dbObject.ObjectType == "User")
        description = SR.ForUser;
      else if (dbObject.ObjectType == "DatabaseRole")
        description = SR.ForRole;
      else if (dbObject.ObjectType == "Profile")
        description = SR.ForProfile;
      else if (dbObject.ObjectType == "Event")
        description = SR.ForEvent;
      else if (dbObject.ObjectType == "Udf")
        description = GlossaryRes.Udf;
      else if (dbObject.ObjectType == "Database")
        description = SR.ForDatabase;
      else
        return string.Format(CultureInfo.CurrentCulture, SR.CommentDefinition, objName);

      return string.Format(CultureInfo.CurrentCulture, SR.CommentDefinitionPattern, description, objName);
    }

    /// <summary>
    /// Allows to determine whether a group should be included in SQL script.
    /// </summary>
    /// <param name="group">The group</param>
    /// <param name="prevInvalidGroup">The name of the previous invalid child group.</param>
    /// <returns>
    /// <c>true</c> if the group should be included in a more general group; otherwise, <c>false</c>.
    /// </returns>
    protected virtual bool IsGroupValid(string group, string prevInvalidGroup)
    {
      // Called instead of CanDescribe when the describer reports a previous invalid child group;
      // the base version accepts every group.
      return true;
    }

    protected virtual bool CanDescribe(string groupName, string databaseName)
    {
      // IncludeColumnsOnly blocks every gated subgroup. With Options null, every group is allowed
      // except Trigger.
      switch (groupName)
      {
        case "Constraint":
        case "ForeignKey":
        case "ConstraintColumns":
          return this.Options == null || (!SytaTorUtils.GetOptionValue<bool>(this.Options, "IncludeColumnsOnly", false) && Options.GetValue<bool>("IncludeConstraints"));
        case "Index":
        case "IndexColumn":
          return this.Options == null || (!SytaTorUtils.GetOptionValue<bool>(this.Options, "IncludeColumnsOnly", false) && Options.GetValue<bool>("IncludeIndexes"));
        case "Trigger":
          // Trigger subgroups are described under tables only when IncludeTriggers is on and the
          // Trigger group was not requested as a whole for this owner. In that case the triggers
          // come from their own entry instead.
          return this.Options != null &&
            !SytaTorUtils.GetOptionValue<bool>(this.Options, "IncludeColumnsOnly", false) &&
            useIncludeTriggers && !UseIncludeTriggers(databaseName);
        case "ObjectPrivileges":
          return this.Options == null || !SytaTorUtils.GetOptionValue<bool>(this.Options, "IncludeColumnsOnly", false);
        case "Comment":
        case "ColumnComment":
          return this.Options == null || (!SytaTorUtils.GetOptionValue<bool>(this.Options, "IncludeColumnsOnly", false) && Options.GetValue<bool>("IncludeComments"));
        case "PartitionInfo":
        case "Template":
        case "Partition":
        case "PartitionColumn":
        case "SubPartitionColumn":
          return this.Options == null || !SytaTorUtils.GetOptionValue<bool>(this.Options, "IncludeColumnsOnly", false) && Options.GetValue<bool>("IncludePartitionClause");
        case "IndexPartitionInfo":
        case "IndexPartition":
        case "IndexPartitionColumn":
        case "IndexSubPartitionColumn":
          // Index partition groups are allowed only when both index columns and partition info
          // would be allowed.
          return this.CanDescribe("IndexColumn", databaseName) && this.CanDescribe("PartitionInfo", databaseName);
      }
      return true;
    }

    protected virtual string GetGroupName(string objectName)
    {
      // Maps the object type given to AddObjectInfo to its objectsInfo key, so overrides can merge
      // several types into one group.
      return objectName;
    }
    #endregion

    protected void ProcessReadyDdl(ObjectInfo info, IDdlCollection ddlCollection)
    {
      // The event carries no IDbObject, which is how subscribers can tell headers, USE, delimiter
      // and appendix entries from object DDL.
      RaiseObjectDdlGenerated(null, null, info);
      if (ddlCollection != null)
        ddlCollection.AddObject(info.Owner, info.ObjectType, info.Schema, info.Name, info.Ddl);
    }

    protected void OnObjectDdlGenerated(ObjectDdlGeneratedEventArgs e)
    {
      objectDdlGeneratedHandler?.Invoke(this, e);
    }

    protected void OnGenerateProgress(DescribeProgressEventArgs e)
    {
      progressHandler?.Invoke(this, e);
    }

    /// <summary>
    /// Writes the optional header comment, then the drop text and a newline when requested, then
    /// the create text. Each piece is formatted with its own settings from formatSettingsCreator.
    /// </summary>
    protected virtual void GetObjectDdlText(StringBuilder ddlText, IDbObject dbObject, Func<CodeFormatterSettings> formatSettingsCreator, bool useGenerateComments, bool useIncludeDrop)
    {
      if (useGenerateComments)
        ddlText.Append(GetComment("ScriptCommentCreateObject", dbObject));

      if (useIncludeDrop)
      {
        ddlText.Append(FormatDdlText(dbObject.GetDropText(Options), formatSettingsCreator()));
        ddlText.Append(Environment.NewLine);
      }

      ddlText.Append(FormatDdlText(dbObject.GetDdlText(Options), formatSettingsCreator()));
    }

    private string FormatDdlText(string text, CodeFormatterSettings settings)
    {
      // A null settings object means formatting is off or the object is invalid, so the text is
      // returned exactly as produced.
      if (settings == null)
        return text;

      return sqlFormatter.FormatText(text,
        settings: settings);
    }

    #region private
    private void AddObjectInfoInternal(string owner, string objectType, object obj)
    {
      // A null objectType means the whole database for this owner. If FindDatabase returns null,
      // nothing is registered. This path needs connectionSupport to be set.
      if (objectType != null)
        AddObjectInternal(owner, objectType, obj);
      else
      {
        var database = connectionSupport.FindDatabase(owner, Command);
        if (database != null)
        {
          string[] groups = ((IDbObjectDescriberHost)database).GetSchemaInfoGroups(Options);
          foreach (string group in groups)
            AddObjectInternal(owner, group, null);
        }
      }
    }

    /// <summary>
    /// A null obj marks the owner's whole group and replaces any list added earlier. A later add
    /// for that owner makes a new list and drops the marker. Example: adding ("A","Table",null) and
    /// then ("A","Table","T1") leaves only [T1]. Collections are expanded item by item. A string is
    /// not an ICollection, so it is added as one item. Duplicate items are kept.
    /// </summary>
    private void AddObjectInternal(string owner, string objectType, object obj)
    {
      SortedList<string, IList> objOwner = null;
      string type = GetGroupName(objectType);
      if (objectsInfo.ContainsKey(type))
        objOwner = objectsInfo[type];
      else
      {
        objOwner = new SortedList<string, IList>();
        objectsInfo.Add(type, objOwner);
      }
      if (obj == null)
      {
        objOwner[owner] = null;
        return;
      }
      if (!objOwner.ContainsKey(owner) || objOwner[owner] == null)
        objOwner[owner] = new ArrayList();
      var list = objOwner[owner];
      var collection = obj as ICollection;
      if (collection != null)
      {
        foreach (object item in collection)
          list.Add(item);
      }
      else
        list.Add(obj);
    }

    /// <summary>
    /// Returns true only when the Trigger group was registered for this owner with a null list,
    /// meaning the whole group.
    /// </summary>
    private bool UseIncludeTriggers(string ownerName)
    {
      if (this.objectsInfo.ContainsKey("Trigger"))
      {
        var op = this.objectsInfo["Trigger"];
        if (op.ContainsKey(ownerName) && op[ownerName] == null)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Errors with objects are recorded in describeErrorObjects, and the first exception for each
    /// object is kept. Errors with only a group name are appended to groupErrors as commented text.
    /// Every error is written to the General output with CRLF flattened to spaces. After that, the
    /// dialog decides e.Action unless an earlier Ignore suppresses it.
    /// </summary>
    private void describer_Error(object sender, DbObjectErrorEventArgs e)
    {
      string s = null;
      if (e.DbObjects != null)
      {
        if (describeErrorObjects == null)
        {
          describeErrorObjects = new Dictionary<IDbObject, Exception>();
          for (int i = 0; i < e.DbObjects.Length; i++)
            describeErrorObjects.Add(e.DbObjects[i], e.Exception);
        }
        else
        {
          for (int i = 0; i < e.DbObjects.Length; i++)
          {
            var op = e.DbObjects[i];
            if (!describeErrorObjects.ContainsKey(op))
              describeErrorObjects.Add(op, e.Exception);
          }
        }
      }
      else if (!string.IsNullOrEmpty(e.GroupName))
      {
        if (groupErrors == null)
          groupErrors = new StringBuilder();
        else
          groupErrors.AppendLine().AppendLine();
        s = string.Format(CultureInfo.CurrentCulture, DbErrorsRes.GenerateDdlGroupError, SytaTorUtils.GetStringResourceByType(e.GroupName, true), e.Exception.Message);
        s = MiscUtils.CommentString(s, StartCommentString);
        groupErrors.Append(s);
      }
      // The message names the object only when exactly one object failed; otherwise it uses the
      // generic wording.
      var dbObject = e.DbObjects != null && e.DbObjects.Length == 1 ? e.DbObjects[0] : null;
      // ReSharper disable once LocalizableElement
      s = dbObject == null
            ? string.Format(CultureInfo.CurrentCulture, DbErrorsRes.ErrorDDLDescribe, e.Exception.Message)
            : string.Format(CultureInfo.CurrentCulture, DbErrorsRes.ErrorObjectDDLDescribe, dbObject.FullName, e.Exception.Message);
      ServiceManager.Output.OutputString("General", s.Replace("\r\n", " "), false);
      if (printedError)
      {
        e.Action = ErrorAction.Ignore;
        return;
      }
      ShowErrorDialog(e);
      // Only an Ignore from a handled dialog sets printedError; Skip, Retry and Abort keep asking
      // on later errors.
      if (e.Handled && e.Action == ErrorAction.Ignore)
        printedError = true;
    }

    private void ProcessObjectDdl(IDbObject dbObject, Exception exception, string ddl, IDdlCollection ddlCollection)
    {
      // Raises the event with the object's identity before adding the same DDL to the collection.
      // dbObject is dereferenced here, so callers must pass a non-null object.
      RaiseObjectDdlGenerated(dbObject, exception, new ObjectInfo(dbObject.Owner, dbObject.ObjectType, dbObject.SchemaName, dbObject.Name, ddl));
      if (ddlCollection != null && dbObject != null)
        ddlCollection.AddObject(dbObject.Owner, dbObject.ObjectType, dbObject.SchemaName, dbObject.Name, ddl);
    }

    private void RaiseObjectDdlGenerated(IDbObject dbObject, Exception exception, ObjectInfo info)
    {
      ObjectDdlGeneratedEventArgs e = new ObjectDdlGeneratedEventArgs(dbObject, info.Owner, info.ObjectType, info.Schema, info.Name, info.Ddl, exception);
      OnObjectDdlGenerated(e);
    }

    private void describer_GroupDescribing(object sender, GroupDescribingEventArgs e)
    {
      // An active groupsToDescribe filter is applied before the option checks.
      if (groupsToDescribe != null && !groupsToDescribe.Contains(e.GroupName))
      {
        e.Cancel = true;
        return;
      }

      // A first-level group is checked against the options through CanDescribe. A group that
      // follows an invalid child group is checked with IsGroupValid instead.
      if (e.PreviousInvalidGroupName == null)
        e.Cancel = !CanDescribe(e.GroupName, describer.DatabaseName);
      else
        e.Cancel = !IsGroupValid(e.GroupName, e.PreviousInvalidGroupName);
    }
    private void describer_ObjectDescribing(object sender, ObjectDescribingEventArgs e)
    {
      // This prevents describing the same object twice. In GenerateDdl that spans the whole run;
      // in DdlGenerate it covers only the current entry.
      e.Cancel = describedObjects.Contains(e.DbObject);
    }

    private void describer_Progress(object sender, DescribeProgressEventArgs e)
    {
      // Maps the describer's 0–100 position within the current entry onto the describe half.
      // Example: total 4, cur 1, position 50 gives (0.125 + 0.25)*100 = 37, halved to 18.
      int progressValue = (int)(((e.Position / 100f / progressValueTotal) + (progressValueCur / (float)progressValueTotal)) * 100);
      progressValue = progressValue / 2;
      ShowGenerateProgress(progressValue, e.OwnerName, e.ObjectName, e.GroupName, e.SubGroupName, e.IndexFrom, e.IndexTo);
    }
    private void ShowGenerateProgress(int progressValue, string ownerName, string name, string groupName, string subGroupName, int indexFrom, int indexTo)
    {
      // An event is raised only when one of the values changed. While a cancel is pending, nothing
      // is raised, but the values are still recorded.
      if (lastDBName != ownerName || lastGroupName != name || lastOwnerName != groupName || lastSubGroupName != subGroupName || lastPercent != progressValue)
      {
        if (!cancelRequested)
        {
          DescribeProgressEventArgs e = new DescribeProgressEventArgs(progressValue, ownerName, name, groupName, subGroupName, indexFrom, indexTo);
          OnGenerateProgress(e);
        }
        lastDBName = ownerName;
        lastGroupName = name;
        lastOwnerName = groupName;
        lastSubGroupName = subGroupName;
        lastPercent = progressValue;
      }
    }

    private void describer_Failed(object sender, AsyncExceptionEventArgs e)
    {
      // Only stored here; the run throws it after Invoke returns.
      describeException = e.Exception;
    }

    private void ShowErrorDialog(DbObjectErrorEventArgs e)
    {
      // The copy, not e, is passed to the dialog or subscribers; only its resulting Action is
      // copied back into e.
      DbObjectErrorEventArgs ec = new DbObjectErrorEventArgs(false, e.Exception, e.DbObjects, e.Action);
      if (useDefaultErrorHandler)
      {
        e.Handled = true;
        // The default dialog runs on the UI thread through SyncInvoke when called from another
        // thread.
        if (ServiceManager.SyncInvoke.InvokeRequired)
          e.Action = (ErrorAction)ServiceManager.SyncInvoke.Invoke(new Func<DbObjectErrorEventArgs, ErrorAction>(DefaultErrorHandler), new object[] { ec });
        else
          e.Action = DefaultErrorHandler(ec);
      }
      else
      {
        if (errorHandler != null)
        {
          ec.Action = e.Action;
          errorHandler(this, ec);
          if (ec.Handled)
          {
            e.Action = ec.Action;
            return;
          }
        }
        // When no Error subscriber marks the copy as handled, the describer is told to abort.
        e.Action = ErrorAction.Abort;
      }
    }

    private static ErrorAction DefaultErrorHandler(DbObjectErrorEventArgs e)
    {
      var dbObject = e.DbObjects != null && e.DbObjects.Length == 1 ? e.DbObjects[0] : null;
      // ReSharper disable once LocalizableElement
      string s = dbObject == null
                   ? string.Format(CultureInfo.CurrentCulture, DbErrorsRes.ErrorDDLDescribe, e.Exception.Message)
                   : string.Format(CultureInfo.CurrentCulture, DbErrorsRes.ErrorObjectDDLDescribe, dbObject.FullName, e.Exception.Message);
      string[] buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreAllErrors };

      // Button indexes map as: 0 (Yes) to Skip, 2 to Retry, 3 (Ignore all) to Ignore, and 1 (No)
      // or any other result to Abort.
      switch (ServiceManager.Messages.ShowMessage(null, string.Format(CultureInfo.CurrentCulture, SR.ErrorGeneratingDDL, s), ServiceManager.Messages.DefaultCaption, buttons, 0, 1, MessageIcon.Warning))
      {
        case 0:
          return ErrorAction.Skip;
        case 2:
          return ErrorAction.Retry;
        case 3:
          return ErrorAction.Ignore;
        default:
          return ErrorAction.Abort;
      }
    }

    protected virtual bool IsGroupContainsTrigger(string groupName)
    {
      // In the base version only the Table group owns triggers; CopyToDescribedObjects uses this
      // to pull triggers out of described tables.
      return groupName == "Table";
    }
    #endregion

    #region protected members
    /// <summary>
    /// Receives described objects keyed by sorter group name and must return them in emit order;
    /// the returned list replaces describedObjects.
    /// </summary>
    protected abstract List<IDbObject> SortByDependencies(IDictionary<string, IList<IDependencySortProvider>> objectsByTypes);
    /// <summary>
    /// Single builder reused for every object's DDL and for appendix pieces; both runs empty it
    /// before each use.
    /// </summary>
    protected StringBuilder text = new StringBuilder();
    #endregion
  };
}
