/*
 * Abstract base for readers that supply a per-database query (GetQuery), turn its rows into object
 * models (Read) and register them in a shared IServerReaderContext. A fetch runs BeforeFetch,
 * which starts an empty collection keyed by type; AddModel then files each model in both the
 * context and that collection, and AfterFetch passes the collection to the context. Context must
 * be assigned before any of this runs. Helpers build references to other objects, convert column
 * values, and find previously read models with a scan that resumes from a caller-held index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Repository;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.ServerReaders
{
  internal abstract class SqlServerReader : IServerReader
  {
    /// <summary>
    /// Names of other readers, created on the first AddDependsOn call.
    /// </summary>
    private List<string> dependsOn;
    private string _name;
    private IServerReaderContext _context;
    private SortedList<DbObjectType, IDescribeModelCollection> modelCollection;

    public abstract string GetQuery(string databaseName);

    public abstract void Read(IDataReader reader);

    public SqlServerReader(string readerName) => this.Name = readerName;

    public string Name
    {
      get => this._name;
      private set => this._name = value;
    }

    public IServerReaderContext Context
    {
      get => this._context;
      set => this._context = value;
    }

    protected ILocation Location => this.Context.Parent.Location;

    protected IPropertiesCache PropertiesCache => this.Context.PropertiesCache;

    public IServerInformation ServerInformation => this.Context?.ServerInfo;

    public IList<string> DependsOn
    {
      // Returns a read-only wrapper, or an empty list when no names were added.
      get => this.dependsOn != null ? this.dependsOn.AsReadOnly() : CollectionUtils.GetEmptyList<string>();
    }

    public void AddDependsOn(string readerName)
    {
      if (this.dependsOn == null)
        this.dependsOn = new List<string>();
      this.dependsOn.Add(readerName);
    }

    public virtual void BeforeFetch()
    {
      // Must run before AddModel, which files models in this collection; each fetch starts a new
      // one.
      this.modelCollection = new SortedList<DbObjectType, IDescribeModelCollection>();
    }

    public virtual void AfterFetch()
    {
      this.Context.SetCollection(this, this.modelCollection);
    }

    protected void AddModel(IDbObjectModel model, DbObjectType extraType = null)
    {
      this.Context.AddModel(model);
      // Combining the type with extraType through | puts models added with an extra type in a
      // separate bucket from plain ones of the same type.
      DbObjectType key = model.Type;
      if (extraType != null)
        key |= extraType;
      IDescribeModelCollection modelCollection;
      // A bucket is created the first time its key appears.
      if (!this.modelCollection.TryGetValue(key, out modelCollection))
      {
        modelCollection = new ListModelCollection();
        this.modelCollection.Add(key, modelCollection);
      }
      modelCollection.Add(model);
    }

    protected IDbObjectReference CreateReference(
      string name,
      DbObjectType referenceType,
      string description,
      ILocation location)
    {
      DbObjectReference reference = new DbObjectReference
      {
        Description = description,
        Name = name,
        Location = location,
        Type = referenceType
      };
      // Database-level types get a parent reference to the context's current database, built by a
      // recursive call with DbObjectType.Database.
      if (DbObjectType.DatabaseLevelObjects.Contains(referenceType))
        reference.Parent = this.CreateReference(this.Context.GetDatabaseName(), DbObjectType.Database);
      return reference;
    }

    protected IDbObjectReference CreateReference(
      string name,
      DbObjectType referenceType,
      string description = null)
    {
      return this.CreateReference(name, referenceType, description, this.Location);
    }

    protected IDbObjectReference CreateReference(
      DbObjectType referenceType,
      string description,
      IDataReader reader,
      string fieldName)
    {
      string stringValue = SqlServerReader.GetStringValue<string>(reader, fieldName, null);
      // A NULL or empty column yields null, not a reference.
      return string.IsNullOrEmpty(stringValue) ? null : this.CreateReference(stringValue, referenceType, description);
    }

    protected IDbObjectReference BindReference(
      IDbObjectModel referencedModel,
      string objectName,
      DbObjectType objectType,
      string description)
    {
      // A missing referenced model raises BindServerModelsException instead of dropping the
      // reference.
      if (referencedModel == null)
        throw new BindServerModelsException();
      // The reference takes the referenced model's Location, not this reader's.
      IDbObjectReference reference = this.CreateReference(objectName, objectType, description, referencedModel.Location);
      referencedModel.AddReference(reference);
      return reference;
    }

    protected IDbObjectReference BindReference(
      IDbObjectModel referencedModel,
      DbObjectType referenceType,
      string description,
      IDataReader reader,
      string fieldName)
    {
      if (referencedModel == null)
        throw new BindServerModelsException();
      // When the column is NULL or empty, nothing is added and null is returned.
      IDbObjectReference reference = this.CreateReference(referenceType, description, reader, fieldName);
      if (reference != null)
        referencedModel.AddReference(reference);
      return reference;
    }

    /// <summary>
    /// Converts to any T, not only string: a Nullable target converts to its underlying type, since
    /// ChangeType cannot target Nullable, e.g. a column holding 5 read as int? becomes int 5, then
    /// boxed. DBNull returns defaultValue; invariant culture keeps text such as "1.5" parsed the
    /// same in every locale.
    /// </summary>
    protected static T GetStringValue<T>(IDataReader reader, string name, T defaultValue = default (T))
    {
      int ordinal = reader.GetOrdinal(name);
      if (reader.IsDBNull(ordinal))
        return defaultValue;
      object obj = reader.GetValue(ordinal);
      Type conversionType = typeof (T);
      Type underlyingType = Nullable.GetUnderlyingType(conversionType);
      if (underlyingType != null)
        conversionType = underlyingType;
      return (T) Convert.ChangeType(obj, conversionType, CultureInfo.InvariantCulture);
    }

    protected static IDbObjectModel FindModel(
      IDescribeModelCollection models,
      ref int lastIndex,
      Predicate<IDbObjectModel> predicate)
    {
      // Searches only from lastIndex onward and sets lastIndex to the match itself, so repeated
      // lookups of one model find it again. Example: models [a, b, c] with lastIndex 0: finding b
      // sets lastIndex 1, and a later search for a returns null.
      for (int index = lastIndex; index < models.Count; ++index)
      {
        IDbObjectModel model = models[index];
        if (predicate(model))
        {
          lastIndex = index;
          return model;
        }
      }
      // lastIndex is left unchanged when nothing matches.
      return null;
    }

    protected static IDbObjectModel FindDatabaseObjectModel(
      IDescribeModelCollection models,
      string objectName,
      ref int lastIndex)
    {
      return SqlServerReader.FindModel(models, ref lastIndex, model => model.Name == objectName);
    }

    protected static IDbObjectModel FindSchemaObjectModel(
      IDescribeModelCollection models,
      string schemaName,
      string objectName,
      ref int lastIndex)
    {
      // Names are compared with ==, which is ordinal and case-sensitive.
      return SqlServerReader.FindModel(models, ref lastIndex, model => model.Name == objectName && model.Parent.Name == schemaName);
    }

    protected static IDbObjectModel FindTableObjectModel(
      IDescribeModelCollection models,
      string schemaName,
      string tableName,
      string objectName,
      ref int lastIndex)
    {
      // Matches the object, its parent table, and that table's parent schema.
      return SqlServerReader.FindModel(models, ref lastIndex, model => model.Name == objectName && model.Parent.Name == tableName && model.Parent.Parent.Name == schemaName);
    }
  }
}
