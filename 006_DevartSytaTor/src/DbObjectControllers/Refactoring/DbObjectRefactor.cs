/*
 * Builds rename-refactoring data for a database object and turns it into a change script. The
 * GetEntries methods first pair each object to rename with its new name, either one object with a
 * given name or the pairs an edit helper derives from an original and a local object. For each
 * pair they find the objects that depend on it and record the text address of every occurrence of
 * its name as a refactor item. GenerateScript then clones and renames the objects, rewrites the
 * names inside dependent view and trigger text at those addresses, and has a comparison service
 * produce alter scripts, grouped by schema. The sync and async variants share one asyncOperation
 * field and report through the GetEntriesDone and GenerateScriptDone events; subclasses supply the
 * address lookups and may override the text and cloning hooks.
 */
namespace Devart.SytaTor.DbObjectControllers.Refactoring
{
  using System;
  using System.Collections.Generic;
  using System.Text;

  using Devart.SytaTor.Compare;
  using Devart.SytaTor.DbObjects;
  using Devart.SytaTor.Repository.Obsolete;
  using Devart.Shell;
  using Devart.Shell.Common;

  using Wintellect.PowerCollections;

  /// <summary>
  /// Subclasses must locate the declaration and sub-object references for their object kinds; every
  /// other step is shared and can be changed through the virtual hooks.
  /// </summary>
  public abstract class DbObjectRefactor : IDbObjectRefactor
  {
    /// <summary>
    /// Holds the one background operation in flight, whether it collects entries or generates a
    /// script; IsBusy and the "Is busy." guards read it, so only one async call can run at a time.
    /// </summary>
    private AsyncOperation asyncOperation;
    /// <summary>
    /// Filled by the NameConverter property on first access and reused afterwards.
    /// </summary>
    private ISchemaObjectNameConverter nameConverter;
    private IIocContainer container;

    public DbObjectRefactor(IIocContainer container)
    {
      this.container = container;
    }

    protected IIocContainer Container => this.container;
    /// <summary>
    /// Resolved from the container on first use and cached in the field.
    /// </summary>
    protected ISchemaObjectNameConverter NameConverter => this.nameConverter ?? (this.nameConverter = this.container.Resolve<ISchemaObjectNameConverter>());

    /// <summary>
    /// The returned address becomes the main item's address, so it must point at the object's name
    /// inside its declaration text.
    /// </summary>
    protected abstract ITextAddress GetDeclarationAddress(IDependencyExtractor extractor, IDbObject dbObject, IAsyncOperation asyncOperation);

    /// <summary>
    /// Called only for objects that have an owner object; each returned address becomes a further
    /// item pointing into the owner's DDL.
    /// </summary>
    protected abstract IList<ITextAddress> GetSubObjectReferencesAddresses(IDependencyExtractor extractor, IDbObject dbObject, IAsyncOperation asyncOperation);

    /// <summary>
    /// Collects one entry per renamed object: its main item, items for sub-object references, and
    /// items for each place in a dependent object's source that names it. With no localDbObject the
    /// only pair is dbObject with newName; otherwise the edit helper fills the dictionary, and a
    /// value that is an IDbObject supplies the new name through its Name. Cancellation is checked
    /// once per pair and throws OperationCanceledException.
    /// </summary>
    private IList<IDbObjectRefactorEntry> GetEntriesInternal(IDbObject dbObject, IDbObject localDbObject, string newName, bool allDatabases, IAsyncOperation asyncOperation)
    {
      IList<IDbObjectRefactorEntry> result = new List<IDbObjectRefactorEntry>();
      var connectionSupport = dbObject.ConnectionSupport;
      // The describer and the describedDbObjects list are shared by every step of this call, so
      // each object is described at most once per run.
      var dbObjectDescriber = Container.Resolve<IDbObjectDescriber>();
      var describedDbObjects = new List<IDbObject>();
      IDictionary<IDbObject, object> originalDbObjects = new Dictionary<IDbObject, object>();
      if (localDbObject == null)
        originalDbObjects[dbObject] = newName;
      else
        Container.Resolve<IDbObjectEditHelper>().GetRefactorRenamedObjects(dbObject, localDbObject, originalDbObjects, this.NameConverter);
      // The provider's language service is only needed here to create the declaration repository.
      var languageService = (ILanguageService)ServiceManager.GetService<IDatabaseProviderService>()[connectionSupport.Provider].CreateObject("LanguageService");
      var extractor = Container.Resolve<IDependencyExtractor>(this.Container, connectionSupport);
      IDbDeclarationRepository dbDeclarationRepository = languageService.CreateRepository();
      if (dbDeclarationRepository != null)
      {
        dbDeclarationRepository.ConnectionSupport = connectionSupport;
        // A sub-object such as a column has no schema of its own, so the database is taken from
        // its owner object.
        dbDeclarationRepository.CurrentDatabase = dbObject.OwnerObject == null ? dbObject.Owner : dbObject.OwnerObject.Owner;
        // The server-scope cache is refreshed before dependency extraction so lookups see the
        // current server state.
        if (dbDeclarationRepository.ServerScope != null)
          dbDeclarationRepository.ServerScope.UpdateCacheSynchronously();
      }
      ((DbObjectManager)connectionSupport.DbObjectManager).BeginUpdate(true);
      try
      {
        foreach (var pair in originalDbObjects)
        {
          if (asyncOperation != null && asyncOperation.CancelRequested)
            throw new OperationCanceledException();
          var originalDbObject = pair.Key;
          var tempLocalDbObject2 = pair.Value as IDbObject;
          // The value is a local object when the edit helper supplied one; for a plain string
          // value or none, the caller's newName is used.
          var tempNewName2 = tempLocalDbObject2 == null ? newName : tempLocalDbObject2.Name;
          // The object is looked up by type, schema, name and owner-object name (an empty string
          // when there is none). The callback lets trigger bodies be fetched fresh, because the
          // extractor's current body may not be up to date.
          var dependencies = extractor.GetDependentObjects(asyncOperation, allDatabases, true, originalDbObject.ObjectType, originalDbObject.OwnerObject == null ? originalDbObject.Owner : originalDbObject.OwnerObject.Owner, originalDbObject.Name,
            originalDbObject.OwnerObject == null ? string.Empty : originalDbObject.OwnerObject.Name,
            (tempDbObject, tempObjectType, tempFullName, tempCurrentBody) => GetBodyForDependencyExtractor(tempDbObject, tempObjectType, tempFullName, tempCurrentBody, connectionSupport, dbObjectDescriber, describedDbObjects),
            tempLocalDbObject2);
          // The top-level object is described with caching on and no forced refresh, unlike
          // dependents, which are refreshed.
          DescribeDbObject(originalDbObject.OwnerObject == null ? originalDbObject : originalDbObject.OwnerObject, dbObjectDescriber, describedDbObjects, true, false);
          var address = GetDeclarationAddress(extractor, originalDbObject, asyncOperation);
          var refactorEntry = CreateRefactorItem(originalDbObject, tempLocalDbObject2, tempNewName2, address, null);
          IList<IDbObjectRefactorItem> subObjectEntries = new List<IDbObjectRefactorItem>();
          // A top-level object's own DDL is the text its main item points into. For a sub-object
          // the owner's DDL is used instead, and every reference inside it gets its own item.
          if (originalDbObject.OwnerObject == null)
          {
            refactorEntry.DependentObjectText = GetDdlText(originalDbObject);
          }
          else
          {
            refactorEntry.DependentObjectText = GetDdlText(originalDbObject.OwnerObject);
            var references = GetSubObjectReferencesAddresses(extractor, originalDbObject, asyncOperation);
            foreach (var tempAddress in references)
              subObjectEntries.Add(CreateRefactorItem(originalDbObject, tempLocalDbObject2, tempNewName2, tempAddress, null));
          }
          var dependencyEntries = GetRenameEntriesInternal(originalDbObject, tempLocalDbObject2, tempNewName2, dependencies, dbObjectDescriber, describedDbObjects, this.NameConverter, asyncOperation);
          var objectRefactorEntry = new DbObjectRefactorEntry(refactorEntry, subObjectEntries, dependencyEntries);
          // Subclasses can add or drop items once the entry is complete; the base version does
          // nothing.
          AdjustRenameEntries(objectRefactorEntry, extractor, dbObjectDescriber, describedDbObjects, allDatabases, asyncOperation);
          result.Add(objectRefactorEntry);
        }
      }
      finally
      {
        ((DbObjectManager)connectionSupport.DbObjectManager).EndUpdate(true);
      }
      return result;
    }

    /// <summary>
    /// No-op hook run on every finished entry before it is added to the result.
    /// </summary>
    protected virtual void AdjustRenameEntries(DbObjectRefactorEntry entry, IDependencyExtractor extractor, IDbObjectDescriber dbObjectDescriber, IList<IDbObject> describedDbObjects, bool allDatabases, IAsyncOperation asyncOperation)
    {
    }

    /// <summary>
    /// Reuses an already described object when one has the same type and a name the converter
    /// compares as equal (Compare returning 0). Only otherwise does it ask the connection to create
    /// a new object, so a dependent that shows up repeatedly keeps a single instance.
    /// </summary>
    protected static IDbObject CreateObjectByType(string fullName, string objectType, IDataConnectionSupport connectionSupport, IList<IDbObject> describedDbObjects)
    {
      // The converter is resolved from the provider's container rather than this instance, because
      // the method is static.
      var nameConverter = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();
      foreach (var dbObject in describedDbObjects)
      {
        if (dbObject.ObjectType == objectType && nameConverter.Compare(fullName, dbObject.FullName) == 0)
          return dbObject;
      }
      return connectionSupport.CreateObjectByType(fullName, false, false, false, null, objectType);
    }

    /// <summary>
    /// Turns each dependency into a refactor item whose dependent object is a described instance.
    /// Every dependency is described, but only source dependencies produce items. The result
    /// follows the extractor's order, and cancellation is checked before each dependency.
    /// </summary>
    protected IList<IDbObjectRefactorItem> GetRenameEntriesInternal(IDbObject dbObject, IDbObject localDbObject, string newName, IList<DbDependencyInfo> dependencies, IDbObjectDescriber dbObjectDescriber, IList<IDbObject> describedDbObjects, ISchemaObjectNameConverter nameConverter, IAsyncOperation asyncOperation)
    {
      IList<IDbObjectRefactorItem> result = new List<IDbObjectRefactorItem>();
      for (int i = 0; i < dependencies.Count; i++)
      {
        if (asyncOperation != null && asyncOperation.CancelRequested)
          throw new OperationCanceledException();
        DbDependencyInfo dependency = dependencies[i];
        var dependentObjectInfo = dependency.ObjectInfo;
        // The full name is built with SchemaObjectNameFormat.None from the dependency's owner and
        // name.
        var dependentLocalObject = CreateObjectByType(nameConverter.Build(SchemaObjectNameFormat.None, dependentObjectInfo.Owner, dependentObjectInfo.Name), dependentObjectInfo.ObjectType, dbObject.ConnectionSupport, describedDbObjects);
        try
        {
          // Dependents are force-refreshed and not cached, so their text reflects the server
          // before offsets into it are used.
          DescribeDbObject(dependentLocalObject, dbObjectDescriber, describedDbObjects, false, true);
        }
        catch (Exception ex)
        {
          // An error the error-report service treats as a message for this instance goes to the
          // "General" output, and only that dependency is skipped. Any other error ends the whole
          // run.
          if (ServiceManager.GetService<IErrorReportService>().IsMessageException(this, ex))
          {
            ServiceManager.Output.OutputErrorString("General", ex.Message, new Error(null, ErrorCategory.Error, ex.Message, string.Empty, new TextSpan()));
            continue;
          }
          throw;
        }
        if (dependency.ObjectInfo.IsSourceDependency)
        {
          var refactorItem = CreateRefactorItem(dbObject, localDbObject, newName, dependency.Address, dependentLocalObject);
          result.Add(refactorItem);
        }
      }
      return result;
    }

    /// <summary>
    /// Supplies the text that a dependency's addresses point into: the SQL for a view and the DDL
    /// for a trigger. Any other type throws ArgumentException, so subclasses that support more
    /// dependent kinds must override this.
    /// </summary>
    protected virtual string GetDependentObjectText(IDbObject dependencyDbObject)
    {
      var view = dependencyDbObject as DbView;
      if (view != null)
        return view.Sql;
      var trigger = dependencyDbObject as DbTrigger;
      if (trigger != null)
        return GetDdlText(trigger);
      throw new ArgumentException("Not supported dependencyDbObject.");
    }

    /// <summary>
    /// Builds one item, keeping the new name both raw and validated with case-sensitive marks and
    /// valid identifiers preserved.
    /// </summary>
    protected DbObjectRefactorItem CreateRefactorItem(IDbObject dbObject, IDbObject localDbObject, string newName, ITextAddress address, IDbObject dependencyDbObject)
    {
      var item = new DbObjectRefactorItem
      {
        RenamingOriginalObject = dbObject,
        RenamingLocalObject = localDbObject,
        RenameWithNotValidatedText = newName,
        RenameWithText = NameConverter.Validate(newName, ValidateOptions.KeepIdentifierCaseSensitiveMark | ValidateOptions.KeepValidIdentifier),
        DependentObject = dependencyDbObject,
        Address = address
      };
      // When the address begins before the name itself, the start moves to the name's own start.
      // On a single-line span the left column moves by the same amount; for example StartOffset
      // 10, OwnStartOffset 14 and Left 5 become StartOffset 14 and Left 9.
      if (item.Address.OwnStartOffset > item.Address.StartOffset)
      {
        if (item.Address.TextSpan.Top == item.Address.TextSpan.Bottom)
          item.Address.TextSpan.Left += item.Address.OwnStartOffset - item.Address.StartOffset;
        item.Address.StartOffset = item.Address.OwnStartOffset;
      }
      item.OriginalText = dbObject.Name;
      // A main or sub-object item has no dependent text, so its match line is just the current
      // name.
      if (dependencyDbObject == null)
      {
        item.DependentObjectText = string.Empty;
        item.MatchTextLine = dbObject.Name;
      }
      else
      {
        // When the dependent is the renamed object itself and a local version exists, the local
        // text is used, because the addresses refer to that text.
        var tempDbObject = localDbObject != null && dbObject == dependencyDbObject ? localDbObject : dependencyDbObject;
        item.DependentObjectText = GetDependentObjectText(tempDbObject);
        var lines = item.DependentObjectText.Split(new[] { '\n' });
        // TextSpan.Top is used as a zero-based index into the lines split on '\n'.
        item.MatchTextLine = lines[address.TextSpan.Top];
      }
      return item;
    }

    /// <summary>
    /// Describes an object unless it is already in describedDbObjects (the list's Contains
    /// decides). The ForceRefresh and CacheObjects flags are set on every call because the
    /// describer is shared between calls that need different settings.
    /// </summary>
    protected static void DescribeDbObject(IDbObject dbObject, IDbObjectDescriber dbObjectDescriber, IList<IDbObject> describedDbObjects, bool cacheObjects, bool forceRefresh)
    {
      if (!describedDbObjects.Contains(dbObject))
      {
        dbObjectDescriber.ForceRefresh = forceRefresh;
        dbObjectDescriber.CacheObjects = cacheObjects;
        try
        {
          dbObjectDescriber.DescribeSingleObject(dbObject);
        }
        catch (Exception ex)
        {
          // A message exception is reported and the object still counts as described, so it is not
          // tried again. Any other exception is rethrown before the object is recorded.
          if (ServiceManager.GetService<IErrorReportService>().IsMessageException(dbObjectDescriber, ex))
          {
            ServiceManager.Output.OutputErrorString("General", ex.Message, new Error(null, ErrorCategory.Error, ex.Message, string.Empty, new TextSpan()));
          }
          else
            throw;
        }
        describedDbObjects.Add(dbObject);
      }
    }

    /// <summary>
    /// Callback for the dependency extractor. For a "Trigger" it reuses or creates the trigger
    /// object, force-refreshes it and returns its DDL; for every other type the extractor's own
    /// current body is passed back unchanged.
    /// </summary>
    protected virtual string GetBodyForDependencyExtractor(IDbObject dbObject, string objectType, string fullName, string currentBody, IDataConnectionSupport connectionSupport, IDbObjectDescriber dbObjectDescriber, List<IDbObject> describedDbObjects)
    {
      if (objectType == "Trigger")
      {
        var findTriggerObject = CreateObjectByType(fullName, "Trigger", connectionSupport, describedDbObjects);
        DescribeDbObject(findTriggerObject, dbObjectDescriber, describedDbObjects, false, true);
        return GetDdlText(findTriggerObject);
      }
      return currentBody;
    }

    /// <summary>
    /// Raises GetEntriesDone only if there are handlers. If the caller is not on the SyncInvoke
    /// thread, the event is queued with BeginInvoke instead of being raised directly, so handlers
    /// run on that thread after this method returns.
    /// </summary>
    private void OnGetEntriesDone(IList<IDbObjectRefactorEntry> result, Exception error, bool cancelled = false)
    {
      if (this.GetEntriesDone != null)
      {
        var eventArgs = new GetEntriesDoneEventArgs(result, error, cancelled);
        var invoker = ServiceManager.SyncInvoke;
        if (invoker.InvokeRequired)
          invoker.BeginInvoke(this.GetEntriesDone, new object[] { this, eventArgs });
        else
          this.GetEntriesDone(this, eventArgs);
      }
    }

    private void DoWork_OnCompleted(object sender, AsyncOperationEventArgs e)
    {
      // On success the entries come from the operation's RenameGetEntriesResult.
      this.OnGetEntriesDone(((AsyncOperation)sender).RenameGetEntriesResult, null);
    }

    private void DoWork_OnFailed(object sender, AsyncExceptionEventArgs e)
    {
      // On failure the result is null and the exception is passed on.
      this.OnGetEntriesDone(null, e.Exception);
    }

    private void DoWork_OnCanceled(object sender, AsyncOperationEventArgs e)
    {
      // On cancellation both result and error are null and the cancelled flag is set.
      this.OnGetEntriesDone(null, null, true);
    }

    /// <summary>
    /// Default DDL source for declarations, triggers and owner objects; null is passed to the
    /// object's own GetDdlText.
    /// </summary>
    protected virtual string GetDdlText(IDbObject dbObject)
    {
      return dbObject.GetDdlText(null);
    }

    /// <summary>
    /// Synchronous script generation with no async operation, so nothing can cancel it. An
    /// exception is caught, reported through GenerateScriptDone, and makes the method return null.
    /// </summary>
    public string GenerateScript(IList<IDbObjectRefactorEntry> refactorItems)
    {
      try
      {
        var script = this.GenerateScriptInternal(refactorItems, null);
        OnGenerateScriptDone(script, null);
        return script;
      }
      catch (Exception ex)
      {
        OnGenerateScriptDone(null, ex);
      }
      return null;
    }

    /// <summary>
    /// An empty entry list yields an empty string without resolving any services.
    /// </summary>
    private string GenerateScriptInternal(IList<IDbObjectRefactorEntry> refactorEntries, IAsyncOperation asyncOperation)
    {
      if (refactorEntries.Count == 0)
        return string.Empty;

      var comparisonService = Container.Resolve<Devart.SytaTor.Compare.IComparisonService>();
      if (comparisonService == null)
        throw new InvalidOperationException("ComparisonService is not created.");

      var schemaComparisonOptions = CreateSchemaComparisonOptions();
      var result = new StringBuilder();
      // Each script part is preceded by two newlines, and cancellation is checked between parts.
      foreach (var script in GeneratScriptPart(refactorEntries, comparisonService, schemaComparisonOptions, asyncOperation))
      {
        if (asyncOperation != null && asyncOperation.CancelRequested)
          throw new OperationCanceledException();
        result.AppendLine().AppendLine().Append(script);
      }

      if (result.Length == 0)
        return string.Empty;
      // The two newlines before the first part are removed, so parts end up separated by one blank
      // line. For parts "A" and "B" the builder holds NL NL A NL NL B and the result is A NL NL B,
      // where NL is Environment.NewLine, the same value AppendLine writes.
      return result.Remove(0, Environment.NewLine.Length * 2).ToString();
    }

    /// <summary>
    /// Starts from the helper's minimal synchronization options and sets
    /// "DisableDependencyAnalysis" to false, so dependency analysis stays on.
    /// </summary>
    protected virtual ISchemaComparisonOptions CreateSchemaComparisonOptions()
    {
      var schemaComparisonOptions = Container.Resolve<IDbObjectScriptGenerationHelper>().CreateMinimalSynchronizationOptions();
      schemaComparisonOptions.SetValue("DisableDependencyAnalysis", false);
      return schemaComparisonOptions;
    }

    /// <summary>
    /// Writes the new names into a dependent object's text in place, using items that must be
    /// sorted by OwnStartOffset. A view's SQL is rewritten directly; objects that are neither views
    /// nor triggers are left unchanged unless a subclass overrides this.
    /// </summary>
    protected virtual void RenameTextInSourceDbObject(
      IDbObject dependentDbObject,
      ICollection<IDbObjectRefactorItem> refactorItems,
      IList<IDbObject> sourceList,
      IList<IDbObject> targetList,
      IList<IDbObject> preSourceList,
      IList<IDbObject> preTargetList,
      IList<IDbObject> postSourceList,
      IList<IDbObject> postTargetList,
      ISchemaObjectNameConverter nameConverter,
      IList<IDbObjectRefactorEntry> refactorEntries)
    {
      var view = dependentDbObject as DbView;
      if (view != null)
      {
        view.Sql = GetRenamedSql(view.Sql, refactorItems, nameConverter);
        return;
      }
      var trigger = dependentDbObject as DbTrigger;
      if (trigger != null)
      {
        // The rewritten trigger DDL is parsed again, and only the body of the first parsed
        // "Trigger" is copied back onto the trigger.
        var languageService = (ILanguageService)ServiceManager.GetService<IDatabaseProviderService>()[trigger.ConnectionSupport.Provider].CreateObject("LanguageService");
        var dbObjectsInfo = new DbObjectsInfo();
        SetTriggerDbObjectInfo(trigger, dbObjectsInfo);
        using (var stringReader = new System.IO.StringReader(GetRenamedSql(GetDdlText(trigger), refactorItems, nameConverter)))
          languageService.GetDatabaseObjects(stringReader, dbObjectsInfo);
        trigger.Body = ((DbTrigger)dbObjectsInfo.DbObjects["Trigger"][0]).Body;
        // If one of the entries renames the table the trigger is defined on (owner and name
        // compared by the converter), the trigger's table name becomes the raw new name; only the
        // first match counts.
        foreach (var refactorEntry in refactorEntries)
        {
          if (refactorEntry.MainItem.RenamingOriginalObject.ObjectType == "Table" && nameConverter.Compare(refactorEntry.MainItem.RenamingOriginalObject.Owner, trigger.TableOwner, ValidateOptions.Default | ValidateOptions.KeepValidIdentifier | ValidateOptions.KeepIdentifierCaseSensitiveMark) == 0 && nameConverter.Compare(refactorEntry.MainItem.RenamingOriginalObject.Name, trigger.TableName, ValidateOptions.Default | ValidateOptions.KeepValidIdentifier | ValidateOptions.KeepIdentifierCaseSensitiveMark) == 0)
          {
            trigger.TableName = refactorEntry.MainItem.RenameWithNotValidatedText;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Gives the dependent's copy that will be edited and compared. For a sub-object the owner is
    /// looked up in sourceList by an exact, case-sensitive name match. If it is not there, a
    /// renamed clone of the object being renamed is used instead, and the sub-object is then found
    /// inside whichever object was chosen.
    /// </summary>
    protected virtual IDbObject CloneDependentObject(IDbObjectRefactorItem refactorItem, List<IDbObject> sourceList)
    {
      var dependentObject = refactorItem.DependentObject;
      IDbObject subDbObject = null;
      if (dependentObject.OwnerObject != null)
      {
        var ownerNameDbObject = sourceList.Find(d => String.Equals(d.Name, dependentObject.OwnerObject.Name));
        if (ownerNameDbObject == null)
          ownerNameDbObject = RenameDbObject(refactorItem.RenamingOriginalObject, refactorItem.RenameWithNotValidatedText, true, this.nameConverter);
        subDbObject = ServiceManager.Container[ownerNameDbObject.ConnectionSupport.Provider].Resolve<IDbObjectEditHelper>().FindSubDbObject(ownerNameDbObject, dependentObject.ObjectType, dependentObject.Name);
      }
      else
        subDbObject = refactorItem.DependentObject.CloneTo(null);
      // Subclasses get a chance to adjust each new clone before it is returned.
      UpdateClonedDependedObject(refactorItem, sourceList, subDbObject);
      return subDbObject;
    }

    /// <summary>
    /// No-op hook called on a fresh dependent clone and again when a dependent already in the lists
    /// is reused.
    /// </summary>
    protected virtual void UpdateClonedDependedObject(IDbObjectRefactorItem refactorItem, List<IDbObject> sourceList, IDbObject clone)
    {
    }

    /// <summary>
    /// Replaces each item's range, from OwnStartOffset to EndOffset, with the validated new name.
    /// returnCorrection adds up the length changes so far, so items must come in ascending offset
    /// order. For example, replacing "t1" at 14–16 with "orders" adds 4, and the next item, at 30,
    /// is edited at 34.
    /// </summary>
    protected static string GetRenamedSql(string script, ICollection<IDbObjectRefactorItem> refactorItems, ISchemaObjectNameConverter nameConverter)
    {
      var scriptBuilder = new StringBuilder(script);
      int returnCorrection = 0;
      foreach (var item in refactorItems)
      {
        var originalTextLength = ((IRefactorItem)item).Address.EndOffset - ((IRefactorItem)item).Address.OwnStartOffset;
        var text = nameConverter.Validate(item.RenameWithNotValidatedText, ValidateOptions.Default | ValidateOptions.KeepValidIdentifier | ValidateOptions.KeepIdentifierCaseSensitiveMark);
        var startPosition = ((IRefactorItem)item).Address.OwnStartOffset + returnCorrection;
        // When the item's dependent is the renamed object itself, the start is moved further by
        // the raw new name's length minus the current name's length; for example a name going from
        // "p" to "proc" moves it 3 to the right.
        if (item.RenamingOriginalObject != null && item.RenamingOriginalObject == item.DependentObject)
          startPosition = startPosition + item.RenameWithNotValidatedText.Length - item.RenamingOriginalObject.Name.Length;
        scriptBuilder.Remove(startPosition, originalTextLength);
        scriptBuilder.Insert(startPosition, text);
        returnCorrection += text.Length - originalTextLength;
      }
      return scriptBuilder.ToString();
    }

    /// <summary>
    /// Renames a top-level object, either a clone or the object in place, and returns it. For a
    /// sub-object it renames the sub-object inside a clone of its owner, or inside the real owner,
    /// and returns the owner, because the owner is what gets scripted.
    /// </summary>
    private static IDbObject RenameDbObject(IDbObject dbObject, string newName, bool clone, ISchemaObjectNameConverter nameConverter)
    {
      if (dbObject.OwnerObject == null)
      {
        if (clone)
        {
          var clonedTable = dbObject.CloneTo(null);
          clonedTable.Name = newName;
          return clonedTable;
        }
        dbObject.Name = newName;
        return dbObject;
      }
      IDbObject table = null;
      IDbObject refDbObject = null;
      if (clone)
      {
        table = dbObject.OwnerObject.CloneTo(null);
        refDbObject = ServiceManager.Container[dbObject.ConnectionSupport.Provider].Resolve<IDbObjectEditHelper>().FindSubDbObject(table, dbObject.ObjectType, dbObject.Name);
      }
      else
      {
        table = dbObject.OwnerObject;
        refDbObject = dbObject;
      }
      refDbObject.Name = newName;
      return table;
    }

    /// <summary>
    /// Lazy iterator: the renaming in RenameTextInActions only runs when enumeration starts. Parts
    /// come out in this order: the pre lists (filled only by subclass overrides), the main object's
    /// own script, the main source/target lists, then the post lists.
    /// </summary>
    private IEnumerable<string> GeneratScriptPart(IList<IDbObjectRefactorEntry> refactorEntries, IComparisonService comparisonService, ISchemaComparisonOptions schemaComparisonOptions, IAsyncOperation asyncOperation)
    {
      var objectBodies = new List<IDbObject>();
      var objectBodiesForCompare = new List<IDbObject>();
      var objectBodiesAfter = new List<IDbObject>();
      var objectBodiesForCompareAfter = new List<IDbObject>();
      var authTablesBody = new List<IDbObject>();
      var authTablesBodyForCompare = new List<IDbObject>();
      GetScriptAction authBodyGetter;
      var executeAfterAction = RenameTextInActions(refactorEntries, objectBodies, objectBodiesForCompare, objectBodiesAfter, objectBodiesForCompareAfter, authTablesBody, authTablesBodyForCompare, out authBodyGetter, this.NameConverter, comparisonService, schemaComparisonOptions, asyncOperation);
      // The finally block runs the restore action when enumeration ends or is disposed, which
      // includes cancellation or an error thrown while scripts are produced.
      try
      {
        foreach (var script in GenerateScriptFromList(objectBodiesAfter, objectBodiesForCompareAfter, comparisonService, schemaComparisonOptions, this.NameConverter, asyncOperation))
          yield return script;
        if (asyncOperation != null && asyncOperation.CancelRequested)
          throw new OperationCanceledException();
        if (authBodyGetter != null)
          yield return authBodyGetter();
        if (asyncOperation != null && asyncOperation.CancelRequested)
          throw new OperationCanceledException();
        foreach (var script in GenerateScriptFromList(objectBodies, objectBodiesForCompare, comparisonService, schemaComparisonOptions, this.NameConverter, asyncOperation))
          yield return script;
        foreach (var script in GenerateScriptFromList(authTablesBody, authTablesBodyForCompare, comparisonService, schemaComparisonOptions, this.NameConverter, asyncOperation))
          yield return script;
      }
      finally
      {
        if (executeAfterAction != null)
          executeAfterAction();
      }
    }

    /// <summary>
    /// Fills sourceList with renamed copies and targetList with the originals, kept at matching
    /// indexes so each pair can be compared. Renamed main objects are inserted at the front in
    /// entry order, while dependents are added at the end. It returns an action that restores a
    /// local object whose text was edited here, or null when there is none.
    /// </summary>
    private Action RenameTextInActions(
      IList<IDbObjectRefactorEntry> refactorEntries,
      List<IDbObject> sourceList,
      List<IDbObject> targetList,
      List<IDbObject> preSourceList,
      List<IDbObject> preTargetList,
      List<IDbObject> postSourceList,
      List<IDbObject> postTargetList,
      out GetScriptAction mainObjectScriptGetter,
      ISchemaObjectNameConverter nameConverter,
      Devart.SytaTor.Compare.IComparisonService comparisonService,
      ISchemaComparisonOptions schemaComparisonOptions,
      IAsyncOperation asyncOperation)
    {
      var renameBodies = new Dictionary<IDbObject, OrderedSet<IDbObjectRefactorItem>>();
      var cloneBodies = new Dictionary<IDbObject, IDbObject>();
      var index = 0;
      Action executeAfterAction = null;
      // The main-object block below only runs while no script getter has been found, so once an
      // entry provides one, later entries skip it.
      mainObjectScriptGetter = null;
      foreach (var refactorEntry in refactorEntries)
      {
        var tempOriginalDbObject = refactorEntry.MainItem.RenamingOriginalObject;
        if (mainObjectScriptGetter == null)
          mainObjectScriptGetter = refactorEntry.MainObjectScriptGetter;
        if (mainObjectScriptGetter == null)
        {
          if (tempOriginalDbObject.OwnerObject != null)
            tempOriginalDbObject = tempOriginalDbObject.OwnerObject;
          // A sub-object is tracked through its owner, so two renamed columns of one table share
          // one pair.
          var sourceIndex = targetList.IndexOf(tempOriginalDbObject);
          if (sourceIndex == -1)
          {
            var cloneDbObject = RenameDbObject(refactorEntry.MainItem.RenamingOriginalObject, refactorEntry.MainItem.RenameWithNotValidatedText, true, nameConverter);
            // A stored procedure is not added to the lists; its alter script is made separately
            // from the renamed clone, and that clone becomes the entry's local object so
            // dependency edits are applied to it.
            if (tempOriginalDbObject is DbStoredProcedure)
            {
              mainObjectScriptGetter = () => comparisonService.GetAlterScript(cloneDbObject, null, schemaComparisonOptions, true, false, true);
              refactorEntry.MainItem.RenamingLocalObject = cloneDbObject;
            }
            else
            {
              targetList.Insert(index, tempOriginalDbObject);
              sourceList.Insert(index++, cloneDbObject);
              cloneBodies.Add(tempOriginalDbObject, cloneDbObject);
            }
          }
          else
          {
            // The owner already has a clone from an earlier entry, so that clone, or the matching
            // sub-object inside it, is renamed in place.
            var dbObject = sourceList[sourceIndex];
            if (refactorEntry.MainItem.RenamingOriginalObject.OwnerObject != null)
              dbObject = Container.Resolve<IDbObjectEditHelper>().FindSubDbObject(dbObject, refactorEntry.MainItem.RenamingOriginalObject.ObjectType, refactorEntry.MainItem.RenamingOriginalObject.Name);
            RenameDbObject(dbObject, refactorEntry.MainItem.RenameWithNotValidatedText, false, nameConverter);
          }
        }
        foreach (var refactorItem in refactorEntry.Dependencies)
        {
          // Items the user has switched off are skipped.
          if (!refactorItem.PerformRenaming)
            continue;

          IDbObject dependentDbObject = null;
          if (mainObjectScriptGetter != null && refactorEntry.MainItem.RenamingOriginalObject == refactorItem.DependentObject)
          {
            // The renamed object's own text is edited in its local copy. A snapshot is taken first
            // and copied back by the returned action after the scripts are built.
            dependentDbObject = refactorEntry.MainItem.RenamingLocalObject;
            var tempDbObject = dependentDbObject.CloneTo(null);
            executeAfterAction = () => ((DbObject)tempDbObject).CopyTo((DbObject)refactorEntry.MainItem.RenamingLocalObject, false);
          }
          else
          {
            // The first time a dependent appears, its original and an editable copy are added as a
            // pair. A copy another entry already produced as its local object is preferred over a
            // fresh clone.
            if (!targetList.Contains(refactorItem.DependentObject))
            {
              targetList.Add(refactorItem.DependentObject);

              foreach (var tempRefactorEntry in refactorEntries)
              {
                if (tempRefactorEntry.MainItem.RenamingLocalObject != null && tempRefactorEntry.MainItem.RenamingOriginalObject == refactorItem.DependentObject)
                {
                  dependentDbObject = tempRefactorEntry.MainItem.RenamingLocalObject;
                  break;
                }
              }

              if (dependentDbObject == null)
                dependentDbObject = CloneDependentObject(refactorItem, sourceList);
              sourceList.Add(dependentDbObject);
              cloneBodies.Add(refactorItem.DependentObject, dependentDbObject);
            }
            else if (cloneBodies.TryGetValue(refactorItem.DependentObject, out dependentDbObject))
              UpdateClonedDependedObject(refactorItem, sourceList, dependentDbObject);

            if (dependentDbObject == null)
              dependentDbObject = CloneDependentObject(refactorItem, sourceList);
          }

          if (!renameBodies.ContainsKey(dependentDbObject))
          {
            // Items are grouped per edited object and kept ordered by OwnStartOffset, which
            // GetRenamedSql depends on; as a set, two items with the same offset count as one.
            renameBodies[dependentDbObject] = new OrderedSet<IDbObjectRefactorItem>(
                (r1, r2) => r1.Address.OwnStartOffset.CompareTo(r2.Address.OwnStartOffset));
          }
          renameBodies[dependentDbObject].Add(refactorItem);
        }
      }

      // All edits to one object's text are applied in a single pass, with cancellation checked
      // before each object.
      foreach (var preAction in renameBodies)
      {

        if (asyncOperation != null && asyncOperation.CancelRequested)
          throw new OperationCanceledException();
        RenameTextInSourceDbObject(preAction.Key, preAction.Value, sourceList, targetList, preSourceList, preTargetList, postSourceList, postTargetList, nameConverter, refactorEntries);
      }

      // An object that has its own script getter is taken out of both lists, so the comparison
      // does not script it a second time.
      foreach (var refactorEntry in refactorEntries)
      {
        if (refactorEntry.MainObjectScriptGetter != null)
        {
          var tempDbObject = refactorEntry.MainItem.RenamingOriginalObject.OwnerObject ?? refactorEntry.MainItem.RenamingOriginalObject;
          var index2 = targetList.IndexOf(tempDbObject);
          if (index2 != -1)
          {
            sourceList.RemoveAt(index2);
            targetList.RemoveAt(index2);
          }
        }
      }


      return executeAfterAction;
    }

    /// <summary>
    /// Takes everything out of both lists, producing one alter script per schema. Each round uses
    /// the schema of the first remaining object (source list first) and moves every object of that
    /// schema from both lists into two ordered lists, keeping their order. For example, sources
    /// [a.X, b.Y, a.Z] with targets [a.X0, b.Y0] give a script for a (X, Z vs X0) and then one for
    /// b.
    /// </summary>
    private IEnumerable<string> GenerateScriptFromList(List<IDbObject> sourceList, List<IDbObject> targetList, Devart.SytaTor.Compare.IComparisonService comparisonService, ISchemaComparisonOptions schemaComparisonOptions, ISchemaObjectNameConverter nameConverter, IAsyncOperation asyncOperation)
    {
      if (asyncOperation != null && asyncOperation.CancelRequested)
        throw new OperationCanceledException();
      while (sourceList.Count != 0 || targetList.Count != 0)
      {
        string schema = sourceList.Count > 0 ? sourceList[0].Owner : targetList.Count > 0 ? targetList[0].Owner : null;
        List<IDbObject> orderedSourceList = null;
        List<IDbObject> orderedTargetList = null;
        for (int i = 0; i < sourceList.Count; i++)
        {
          var dbObject = sourceList[i];
          if (nameConverter.Compare(dbObject.Owner, schema, ValidateOptions.Default | ValidateOptions.KeepValidIdentifier | ValidateOptions.KeepIdentifierCaseSensitiveMark) == 0)
          {
            if (orderedSourceList == null)
              orderedSourceList = new List<IDbObject>();
            orderedSourceList.Add(dbObject);
            // The index is stepped back after removing so the next element is not skipped.
            sourceList.RemoveAt(i--);
          }
        }
        for (int i = 0; i < targetList.Count; i++)
        {
          var dbObject = targetList[i];
          if (nameConverter.Compare(dbObject.Owner, schema, ValidateOptions.Default | ValidateOptions.KeepValidIdentifier | ValidateOptions.KeepIdentifierCaseSensitiveMark) == 0)
          {
            if (orderedTargetList == null)
              orderedTargetList = new List<IDbObject>();
            orderedTargetList.Add(dbObject);
            targetList.RemoveAt(i--);
          }
        }
        // If nothing matched the schema, the loop stops instead of running forever; either ordered
        // list may be null when only one side had objects.
        if (orderedSourceList != null || orderedTargetList != null)
          yield return comparisonService.GetAlterScript(orderedSourceList, orderedTargetList, schemaComparisonOptions, true, false, true);
        else
          yield break;
      }
    }

    /// <summary>
    /// Raised the same way as GetEntriesDone: skipped when no handlers are attached, and queued
    /// with BeginInvoke when called from another thread.
    /// </summary>
    private void OnGenerateScriptDone(string script, Exception error, bool cancelled = false)
    {
      if (this.GenerateScriptDone != null)
      {
        var eventArgs = new GenerateScriptDoneEventArgs(script, error, cancelled);
        var invoker = ServiceManager.SyncInvoke;
        if (invoker.InvokeRequired)
          invoker.BeginInvoke(this.GenerateScriptDone, new object[] { this, eventArgs });
        else
          this.GenerateScriptDone(this, eventArgs);
      }
    }

    /// <summary>
    /// Gives the trigger parser the trigger's connection, server information and owner as context.
    /// </summary>
    protected virtual void SetTriggerDbObjectInfo(DbTrigger trigger, DbObjectsInfo dbObjectsInfo)
    {
      dbObjectsInfo.ConnectionSupport = trigger.ConnectionSupport;
      dbObjectsInfo.ServerInformation = trigger.ServerInformation;
      dbObjectsInfo.Owner = trigger.Owner;
    }

    private void DoWorkGenerateScript_OnCompleted(object sender, AsyncOperationEventArgs e)
    {
      // The script comes from the operation's GenerateScriptResult.
      OnGenerateScriptDone(((AsyncOperation)sender).GenerateScriptResult, null);
    }

    private void DoWorkGenerateScript_OnFailed(object sender, AsyncExceptionEventArgs e)
    {
      OnGenerateScriptDone(null, e.Exception);
    }

    private void DoWorkGenerateScript_OnCanceled(object sender, AsyncOperationEventArgs e)
    {
      OnGenerateScriptDone(null, null, true);
    }

    /// <summary>
    /// Worker for GenerateScriptAsync; passing the shared operation lets cancellation requests
    /// reach the script loops.
    /// </summary>
    private string DoWorkGenerateScript(IList<IDbObjectRefactorEntry> refactorEntries)
    {
      return this.GenerateScriptInternal(refactorEntries, this.asyncOperation);
    }

    /// <summary>
    /// True from the moment an async call creates its operation until that operation reports done.
    /// </summary>
    public bool IsBusy => this.asyncOperation != null && !this.asyncOperation.IsDone;

    // Methods

    public IList<IDbObjectRefactorEntry> GetEntries(IDbObject dbObject, string newName, bool allDatabases)
    {
      // Synchronous run without an operation, so it cannot be cancelled. The event is raised on
      // success and on failure; on failure null is returned instead of throwing.
      try
      {
        var result = this.GetEntriesInternal(dbObject, null, newName, allDatabases, null);
        this.OnGetEntriesDone(result, null);
        return result;
      }
      catch (Exception ex)
      {
        this.OnGetEntriesDone(null, ex);
      }
      return null;
    }

    public void GetEntriesAsync(IDbObject dbObject, string newName, bool allDatabases)
    {
      // A second call while the shared operation is still running throws.
      if (this.asyncOperation != null && !this.asyncOperation.IsDone)
        throw new InvalidOperationException("Is busy.");
      this.asyncOperation = new AsyncOperation(dbObject, null, newName);
      // The worker reads this.asyncOperation when it runs, so it sees the operation created on the
      // line before. The handlers are attached before Start is called.
      this.asyncOperation.DoWork((tempOriginalDbObject, tempLocalDbObject, tempNewName) => this.GetEntriesInternal(tempOriginalDbObject, tempLocalDbObject, tempNewName, allDatabases, this.asyncOperation));
      this.asyncOperation.Canceled += this.DoWork_OnCanceled;
      this.asyncOperation.Failed += this.DoWork_OnFailed;
      this.asyncOperation.Completed += this.DoWork_OnCompleted;
      this.asyncOperation.Start(false);
    }

    public IList<IDbObjectRefactorEntry> GetEntries(IDbObject originalDbObject, IDbObject localDbObject, bool allDatabases)
    {
      // Names come from comparing the original and local objects, so null is passed as the new
      // name.
      try
      {
        var result = this.GetEntriesInternal(originalDbObject, localDbObject, null, allDatabases, null);
        this.OnGetEntriesDone(result, null);
        return result;
      }
      catch (Exception ex)
      {
        this.OnGetEntriesDone(null, ex);
      }
      return null;
    }

    public void GetEntriesAsync(IDbObject originalDbObject, IDbObject localDbObject, bool allDatabases)
    {
      // Same guard and set-up as the name-based overload, but the operation carries the local
      // object instead of a name.
      if (this.asyncOperation != null && !this.asyncOperation.IsDone)
        throw new InvalidOperationException("Is busy.");
      this.asyncOperation = new AsyncOperation(originalDbObject, localDbObject, null);
      this.asyncOperation.DoWork((tempOriginalDbObject, tempLocalDbObject, tempNewName) => this.GetEntriesInternal(tempOriginalDbObject, tempLocalDbObject, tempNewName, allDatabases, this.asyncOperation));
      this.asyncOperation.Canceled += this.DoWork_OnCanceled;
      this.asyncOperation.Failed += this.DoWork_OnFailed;
      this.asyncOperation.Completed += this.DoWork_OnCompleted;
      this.asyncOperation.Start(false);
    }

    public void CancelAsync()
    {
      // Cancellation is cooperative: the workers check CancelRequested between objects,
      // dependencies and script parts and then throw OperationCanceledException.
      if (this.asyncOperation != null && !this.asyncOperation.IsDone)
        this.asyncOperation.Cancel();
    }

    #region IDbObjectRefactor

    /// <summary>
    /// Raised by the sync GetEntries overloads and by every outcome of GetEntriesAsync.
    /// </summary>
    public event EventHandler<GetEntriesDoneEventArgs> GetEntriesDone;

    #endregion

    /// <summary>
    /// Raised by GenerateScript and by every outcome of GenerateScriptAsync.
    /// </summary>
    public event EventHandler<GenerateScriptDoneEventArgs> GenerateScriptDone;

    public void GenerateScriptAsync(IList<IDbObjectRefactorEntry> refactorItems)
    {
      // This uses the same field as GetEntriesAsync, so a script cannot be generated while entries
      // are still being collected.
      if (this.asyncOperation != null && !this.asyncOperation.IsDone)
        throw new InvalidOperationException("Is busy.");
      this.asyncOperation = new AsyncOperation(refactorItems);
      this.asyncOperation.DoWork(DoWorkGenerateScript);
      this.asyncOperation.Canceled += this.DoWorkGenerateScript_OnCanceled;
      this.asyncOperation.Failed += this.DoWorkGenerateScript_OnFailed;
      this.asyncOperation.Completed += this.DoWorkGenerateScript_OnCompleted;
      this.asyncOperation.Start(false);
    }
  }
}
