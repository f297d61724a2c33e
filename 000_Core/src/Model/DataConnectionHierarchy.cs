using System;
using System.Collections;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor
{
  /// <summary>The tree of a connection's objects: its databases, their folders (object collections) and objects.</summary>
  public interface IDataConnectionHierarchy : Devart.Shell.IHierarchy
  {
    IDataConnectionSupport ConnectionSupport { get; }

    SchemaType SchemaType { get; set; }
  }
}

namespace Devart.SytaTor.DbObjects
{
  /// <summary>A node of a connection's object tree that shows a database object (not a folder).</summary>
  public interface IDbObjectNode : Devart.Shell.INode
  {
  }
}

namespace Devart.Shell.Common.Hierarchy.External
{
  /// <summary>
  /// The objects of one database of a connection as a tree (the Generate Script wizard's "StructureHierarchy"): the
  /// database at the top, then the folders and objects each object lists (IContainerObject.CreateChildren), less the
  /// folders and objects that the skip functions leave out. Children are read when a node is expanded.
  /// </summary>
  public class DataConnectionHierarchy : HierarchyBase, IDataConnectionHierarchy
  {
    private readonly string databaseName;
    private readonly Func<string, IDbObjectCollection, bool> skipCollectionItem;
    private readonly Func<string, IDbObject, bool> skipChildrenItem;

    public DataConnectionHierarchy(IDataConnectionSupport connectionSupport, string databaseName,
      Func<string, IDbObjectCollection, bool> skipCollectionItem, Func<string, IDbObject, bool> skipChildrenItem)
      : base(null, false)
    {
      ConnectionSupport = connectionSupport;
      this.databaseName = databaseName;
      this.skipCollectionItem = skipCollectionItem;
      this.skipChildrenItem = skipChildrenItem;
    }

    public IDataConnectionSupport ConnectionSupport { get; }

    public SchemaType SchemaType { get; set; }

    protected override bool CaseSensitiveNodeText => false;

    protected override IList CreateChildren(object instance, bool force, IAsyncOperation asyncOperation)
    {
      var children = new ArrayList();
      if (instance == null)
      {
        IDbObject database = ConnectionSupport.FindDatabase(string.IsNullOrEmpty(databaseName) ? ConnectionSupport.Database : databaseName, null);
        if (database != null)
          children.Add(database);
        return children;
      }
      var container = instance as IContainerObject;
      if (container == null)
        return children;
      var all = new ArrayList();
      container.CreateChildren(all, null, force, SchemaType, asyncOperation);
      foreach (object child in all)
      {
        if (child is IDbObjectCollection collection && skipCollectionItem != null && skipCollectionItem(collection.ItemType, collection))
          continue;
        if (child is IDbObject dbObject && skipChildrenItem != null && skipChildrenItem(dbObject.ObjectType, dbObject))
          continue;
        children.Add(child);
      }
      return children;
    }

    protected override INode CreateNode(INode parentNode, object instance)
    {
      return instance is IDbObject ? new DbObjectNode(instance) : new ObjectNode(instance);
    }

    protected override void SetNodes(INode node, IList list, bool clearEmpty = true)
    {
      if (node == null)
        base.SetNodes(null, list, clearEmpty);
      else if (node is Node owner)
        owner.Nodes = list;
    }

    protected override IList GetNodes(INode node)
    {
      return node == null ? base.GetNodes(null) : (node as Node)?.Nodes;
    }

    protected override object GetObjectId(object instance)
    {
      return instance;
    }

    protected override bool IsSameObject(object newObject, object oldObject)
    {
      return ReferenceEquals(newObject, oldObject) || (newObject is IDbObject a && oldObject is IDbObject b && a.ObjectType == b.ObjectType && a.FullName == b.FullName);
    }

    protected override void ChangeNodeObject(INode node, object newObject)
    {
      ((Node)node).NodeObject = newObject;
    }

    /// <summary>A node of an object or a folder, shown by its name.</summary>
    private class ObjectNode : Node
    {
      public ObjectNode(object nodeObject)
        : base(nodeObject)
      {
      }

      public override string DisplayText => (NodeObject as IDbObjectCollection)?.Name ?? (NodeObject as IDbObject)?.Name ?? base.DisplayText;
    }

    private sealed class DbObjectNode : ObjectNode, IDbObjectNode
    {
      public DbObjectNode(object nodeObject)
        : base(nodeObject)
      {
      }
    }
  }
}
