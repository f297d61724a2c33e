using System.Collections;
using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor.Data;
using Devart.SytaTor.SummaryControllers;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// The objects of one type that an object holds (a table's columns, constraints, indexes, triggers),
  /// shown in the summary window as a folder of them. Its items are found by position or by name.
  /// </summary>
  public partial interface IDbObjectCollection : IEnumerable
  {
    string ItemType { get; }

    IServerInformation ServerInformation { get; }
  }

  public class DbObjectCollection : CollectionBase, IDbObjectCollection, ISummaryObject, IContainerObject
  {
    private readonly IDataConnectionSupport connectionSupport;

    public DbObjectCollection(IDbObject ownerObject, string itemType, string name)
    {
      OwnerObject = ownerObject;
      ItemType = itemType;
      Name = name;
    }

    /// <summary>A folder of a connection's objects, owned by no object.</summary>
    protected DbObjectCollection(IDataConnectionSupport connectionSupport, string itemType, string name)
      : this((IDbObject)null, itemType, name)
    {
      this.connectionSupport = connectionSupport;
    }

    public IDbObject OwnerObject { get; }

    public string ItemType { get; }

    /// <summary>The folder's caption.</summary>
    public string Name { get; }

    public IDataConnectionSupport ConnectionSupport => connectionSupport ?? OwnerObject?.ConnectionSupport;

    public IServerInformation ServerInformation => OwnerObject?.ServerInformation ?? ConnectionSupport?.ServerInformation;

    /// <summary>The folder holds the server's own (system) objects.</summary>
    public bool IsSystem { get; set; }

    /// <summary>The items were listed (CreateChildren ran).</summary>
    public bool Filled { get; private set; }

    /// <summary>The folder's children are its items, which it holds.</summary>
    public virtual void CreateChildren(IList children, IDbCommandExtension command, bool forceRefresh, SchemaType schemaType, IAsyncOperation operation)
    {
      if (children != null)
        foreach (object item in List)
          children.Add(item);
      Filled = true;
    }

    public SummaryTypes SupportedTypes => SummaryTypes.Properties;

    public IDbObject this[int index] => (IDbObject)List[index];

    public IDbObject this[string name]
    {
      get
      {
        int index = IndexOf(name);
        return index < 0 ? null : this[index];
      }
    }

    public int Add(IDbObject item)
    {
      return List.Add(item);
    }

    void IDbObjectCollection.Add(IDbObject item)
    {
      Add(item);
    }

    int IDbObjectCollection.IndexOf(IDbObject item)
    {
      return List.IndexOf(item);
    }

    public int IndexOf(string name)
    {
      for (int i = 0; i < Count; i++)
        if (this[i].Name == name)
          return i;
      return -1;
    }

    /// <summary>A copy of the list for a copy of its owner: the same items, held apart.</summary>
    public DbObjectCollection CloneFor(IDbObject ownerObject)
    {
      var copy = CreateEmpty(ownerObject);
      copy.InnerList.AddRange(InnerList);
      return copy;
    }

    protected virtual DbObjectCollection CreateEmpty(IDbObject ownerObject)
    {
      return new DbObjectCollection(ownerObject, ItemType, Name);
    }

    protected override void OnInsertComplete(int index, object value)
    {
      if (value is DbObject item && item.Collection == null)
        item.Collection = this;
    }
  }

  /// <summary>A table's columns, in order; the data import moves a column to another place and finds one by name.</summary>
  public class DbColumnCollection : DbObjectCollection, IDbColumnCollection
  {
    public DbColumnCollection(IDbObject ownerObject, string name)
      : base(ownerObject, "Column", name)
    {
    }

    protected override DbObjectCollection CreateEmpty(IDbObject ownerObject)
    {
      return new DbColumnCollection(ownerObject, Name);
    }

    public new IDbColumn this[int index]
    {
      get { return (IDbColumn)List[index]; }
      set { List[index] = value; }
    }

    public new IDbColumn this[string name] => (IDbColumn)base[name];

    public bool IsReadOnly => false;

    public void Move(int oldIndex, int newIndex)
    {
      IDbColumn column = this[oldIndex];
      RemoveAt(oldIndex);
      Insert(newIndex, column);
    }

    public void Add(IDbColumn item)
    {
      List.Add(item);
    }

    public void Insert(int index, IDbColumn item)
    {
      List.Insert(index, item);
    }

    public bool Remove(IDbColumn item)
    {
      int index = List.IndexOf(item);
      if (index >= 0)
        RemoveAt(index);
      return index >= 0;
    }

    public bool Contains(IDbColumn item)
    {
      return List.Contains(item);
    }

    public int IndexOf(IDbColumn item)
    {
      return List.IndexOf(item);
    }

    public void CopyTo(IDbColumn[] array, int arrayIndex)
    {
      List.CopyTo(array, arrayIndex);
    }

    public new IEnumerator<IDbColumn> GetEnumerator()
    {
      foreach (IDbColumn column in List)
        yield return column;
    }
  }
}
