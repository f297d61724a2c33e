/*
 * Supplies the shared summary-window behavior for database objects: resolving parent, icon and
 * child nodes, building DDL text and a one-row property table. Text and properties both first
 * describe the object through an IDbObjectDescriber from the provider's IoC container, which the
 * Container property fetches lazily using the Provider each subclass returns. Synchronization
 * options are resolved lazily from the comparison service's own container, tuned once and then
 * cached. GetText forces UseCreateOrReplace on and restores it afterwards, so the cached options
 * object is shared state that must be left as it was found.
 */
using System;

using Devart.Shell;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjectControllers;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.SummaryControllers
{
  public abstract class DbObjectSummaryController : SummaryController
  {
    /// <summary>
    /// Filled on first read of Container; a null result from ServiceManager is not cached, so the
    /// lookup repeats on the next read.
    /// </summary>
    private IIocContainer container;
    /// <summary>
    /// Resolved and tuned once; while no comparison service is available it stays null, and
    /// resolution is tried again on each access.
    /// </summary>
    private ISchemaComparisonOptions synchronizationOptions;

    public DbObjectSummaryController()
      : base()
    {
    }

    /// <summary>
    /// Returns null when there is no container or no comparison service, so every caller checks
    /// before use.
    /// </summary>
    protected ISchemaComparisonOptions SynchronizationOptions
    {
      get
      {
        if (synchronizationOptions == null)
        {
          var comparisonService = Container == null ? null : Container.Resolve<IComparisonService>();
          if (comparisonService != null)
          {
            synchronizationOptions = comparisonService.Container.Resolve<ISchemaComparisonOptions>();
            TuneSynchronizationOptions(synchronizationOptions);
          }
        }
        return synchronizationOptions;
      }
    }

    /// <summary>
    /// Selects which provider's container Container fetches; it is read only while that cache is
    /// empty.
    /// </summary>
    protected abstract Guid Provider { get; }

    protected IIocContainer Container
    {
      get
      {
        if (container == null)
          container = ServiceManager.GetContainer(Provider);
        return container;
      }
    }

    /// <summary>
    /// An object that sits in a collection reports the collection as its parent, so the tree runs
    /// object, then collection, then owner; otherwise the owner object is the parent.
    /// </summary>
    public override ISummaryObject GetParent(ISummaryObject summaryObject)
    {
      var dbObject = summaryObject as DbObject;
      if (dbObject.Collection != null)
        return dbObject.Collection;

      return dbObject.OwnerObject;
    }

    /// <summary>
    /// Lookup order: with the Dependencies feature on, a dependency node takes the icon of the
    /// object it references; a db object asks its node factory by object type; a collection asks by
    /// item type plus "Folder" (item type "Table" gives key "TableFolder"); anything else falls to
    /// the base.
    /// </summary>
    public override int GetIconIndex(ISummaryObject summaryObject)
    {
      var dbObject = summaryObject as DbObject;

      if (ServiceManager.Features.IsAvailable("Dependencies"))
      {
        var dependency = summaryObject as DbDependency;
        if (dependency != null)
          dbObject = dependency.ReferencedObject;
      }

      if (dbObject != null)
        return dbObject.ConnectionSupport.DbObjectNodeFactory.GetNodeImageIndex(dbObject.ObjectType);

      var dbObjectCollection = summaryObject as DbObjectCollection;
      if (dbObjectCollection != null)
        return dbObjectCollection.ConnectionSupport.DbObjectNodeFactory.GetNodeImageIndex(dbObjectCollection.ItemType + "Folder");

      return base.GetIconIndex(summaryObject);
    }

    /// <summary>
    /// Dependency children exist only when the Dependencies feature is on and the object has a
    /// dependency object; "Dependency" and "TableDependency" return what it depends on, "Dependent"
    /// and "TableDependent" what depends on it, and all other names go to the base.
    /// </summary>
    public override ISummaryObject GetChild(ISummaryObject summaryObject, string childName)
    {
      var dbObject = (DbObject)summaryObject;

      if (ServiceManager.Features.IsAvailable("Dependencies"))
        if (dbObject.DependencyObject != null)
          switch (childName)
          {
            case "Dependency":
            case "TableDependency":
              return dbObject.DependencyObject.Dependencies;
            case "Dependent":
            case "TableDependent":
              return dbObject.DependencyObject.Dependents;
          }

      return base.GetChild(summaryObject, childName);
    }

    protected override string GetText(ISummaryObject summaryObject,
      bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
    {
      var dbObject = (IDbObject)summaryObject;
      // Describes first so the DDL below is built from loaded metadata; forceRefresh is handed to
      // the describer.
      DescribeDbObject(dbObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);

      var script = (string)null;
      
      // Keeps the prior value for restoring; it stays null when the option is unsupported, which
      // also tells the finally block to leave the options untouched.
      var useCreateOrReplaceOption = default(bool?);
      if (SynchronizationOptions != null && SynchronizationOptions.IsOptionSupported("UseCreateOrReplace"))
      {
        useCreateOrReplaceOption = SynchronizationOptions.GetValue<bool>("UseCreateOrReplace");
        SynchronizationOptions.SetValue("UseCreateOrReplace", true);
      }
      try
      {
        // Top-level objects try the comparison service's alter script first; a
        // NotSupportedException or a null script falls back to the object's own DDL, which owned
        // sub-objects use directly.
        if (dbObject.OwnerObject == null)
        {
          var comparisonService = Container == null ? null : Container.Resolve<IComparisonService>();
          try
          {
            if (comparisonService != null)
              script = comparisonService.GetAlterScript(dbObject, null, SynchronizationOptions, true, false, true);
          }
          catch (NotSupportedException)
          {
          }
          if (script == null)
            script = dbObject.GetDdlText(SynchronizationOptions);
        }
        else
          script = dbObject.GetDdlText(SynchronizationOptions);
      }
      finally
      {
        // Restores the shared cached options even if script generation throws, so later
        // comparisons see the earlier setting.
        if (useCreateOrReplaceOption.HasValue)
          SynchronizationOptions.SetValue("UseCreateOrReplace", useCreateOrReplaceOption.Value);
      }

      // Under the Autotest feature the script is reformatted, except for source objects, triggers,
      // events and views.
      if (ServiceManager.Features.IsAvailable("Autotest") && !(dbObject is DbSourceObject) && dbObject.ObjectType != "Trigger" && dbObject.ObjectType != "Event" && dbObject.ObjectType != "View")
      {
        var codeFormatter = container.Resolve<ICodeFormatter>();
        if (codeFormatter != null)
          script = codeFormatter.FormatText(script);
      }

      return script;
    }

    protected override ISummaryProperties GetProperties(ISummaryObject summaryObject,
      bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
    {
      var dbObject = (IDbObject)summaryObject;
      DescribeDbObject(dbObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);

      // Columns come from GetPropertySchema and the single row from GetDataRow, so subclasses
      // shape the grid by overriding those two.
      var result = new SummaryProperties();
      foreach (var column in GetPropertySchema(summaryObject))
        result.Columns.Add(column);

      result.Values.Add(GetDataRow(summaryObject));

      return result;
    }

    /// <summary>
    /// An invalid connection gives null; the sub-object, scoped by the main object type, is created
    /// only once the main object resolves, and a main object that fails to resolve gives null.
    /// </summary>
    protected override ISummaryObject CreateSummaryObject(
      IDataConnectionSupport connectionSupport, string mainObjectFullName,
      string mainObjectType, string subObjectFullName, string subObjectType)
    {
      if (!string.IsNullOrEmpty(mainObjectFullName))
      {
        if (!connectionSupport.DataConnection.IsValid)
          return null;

        var result = connectionSupport.CreateObjectByType(mainObjectFullName, true, true, false, null, mainObjectType);
        if ((result != null) && !string.IsNullOrEmpty(subObjectFullName))
          return connectionSupport.CreateObjectByType(subObjectFullName, true, true, false, mainObjectType, subObjectType);
        return result;
      }

      throw new NotImplementedException();
    }

    /// <summary>
    /// Does nothing when no container is available. The handler receives the describer before it
    /// runs; OnGroupDescribing is attached for this one call and detached in finally, even when
    /// describing throws.
    /// </summary>
    protected internal virtual void DescribeDbObject(IDbObject dbObject,
      bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
    {
      if (Container == null)
        return;

      var describer = Container.Resolve<IDbObjectDescriber>();
      if (onStartInternalOperationHandler != null)
        onStartInternalOperationHandler(describer);
      describer.ForceRefresh = forceRefresh;

      describer.GroupDescribing += OnGroupDescribing;

      try
      {
        describer.DescribeSingleObject(dbObject);
      }
      finally
      {
        describer.GroupDescribing -= OnGroupDescribing;
      }
    }

    /// <summary>
    /// Called for each group the describer is about to load; this base lets every group through,
    /// and overrides set e.Cancel to skip one.
    /// </summary>
    protected virtual void OnGroupDescribing(object sender, GroupDescribingEventArgs e)
    {
    }

    /// <summary>
    /// Lets the provider's script generation helper adjust the options; runs once, when they are
    /// first cached, and Container is non-null then because the options were reached through it.
    /// </summary>
    protected virtual void TuneSynchronizationOptions(IOptionGroup options)
    {
      var optionsHelper = Container.Resolve<IDbObjectScriptGenerationHelper>();
      optionsHelper.TuneSynchronizationOptions(options);
    }
  }
}
