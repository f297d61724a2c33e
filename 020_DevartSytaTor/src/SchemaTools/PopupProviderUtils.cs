using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Devart.Shell;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.SchemaTools
{
  /// <summary>
  /// What a command of an explorer's popup menu is invoked on (the instance: an object, a connection, a node of the
  /// explorer's tree or a list of them) as the schema tools' commands read it.
  /// </summary>
  internal static class PopupProviderUtils
  {
    /// <summary>The database objects of the instance: the objects themselves or those of the nodes.</summary>
    public static List<IDbObject> GetDbObjects(object instance)
    {
      return Items(instance).OfType<IDbObject>().ToList();
    }

    /// <summary>The database of the node's object (the object itself when it is one), found on its connection.</summary>
    public static IDbObject GetDatabase(INode node)
    {
      IDbObject dbObject = node?.NodeObject as IDbObject;
      if (dbObject == null || dbObject is IDatabase)
        return dbObject;
      return dbObject.ConnectionSupport?.FindDatabase(dbObject.Owner, null);
    }

    /// <summary>What Copy Database starts from: the selected databases and connections.</summary>
    public static List<object> GetCopyDatabaseObjects(object instance)
    {
      return Items(instance).Where(item => item is IDatabase || item is IDataConnectionSupport || item is IDataConnection).ToList();
    }

    /// <summary>The connections of the items, each once, in their order.</summary>
    public static List<IDataConnectionSupport> GetConnections(IEnumerable<object> items)
    {
      return items.Select(item => item as IDataConnectionSupport ?? (item as IDataConnection)?.ConnectionSupport ?? (item as IDbObject)?.ConnectionSupport)
        .Where(connection => connection != null).Distinct().ToList();
    }

    private static IEnumerable<object> Items(object instance)
    {
      if (instance is INode node)
        instance = node.NodeObject;
      if (instance is IEnumerable items && !(instance is string) && !(instance is IDbObject))
      {
        foreach (object item in items)
          yield return item is INode itemNode ? itemNode.NodeObject : item;
      }
      else if (instance != null)
        yield return instance;
    }
  }
}
