using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Common.ObjectSerializer
{
  /// <summary>
  /// IObjectStorage based on HashTables
  /// </summary>
  public class HashTableStorage : IObjectStorage
  {
    /// <summary>
    /// Create HashTableStorage based on an empty hashtable
    /// </summary>
    public HashTableStorage()
      : this(new Hashtable())
    {
    }

    /// <summary>
    /// Create HashTableStorage based on a hashtable
    /// </summary>
    /// <param name="hashtable">Hashtable to base on</param>
    public HashTableStorage(Hashtable hashtable)
    {
      // The root table stays at the bottom of the stack; CloseSubNode calls must match the
      // OpenSubNode calls, or Peek will fail on an empty stack.
      storageStack.Push(hashtable);
    }

    /// <summary>
    /// Type of the object storage
    /// </summary>
    public StorageType Type
    {
      get { return StorageType.HashTable; }
    }

    /// <summary>
    /// Indexer on storage
    /// </summary>
    /// <param name="name">Value's name</param>
    /// <returns>Object with given name</returns>
    public object this[string name]
    {
      get { return storageStack.Peek()[name]; }
      set { storageStack.Peek()[name] = value; }
    }

    Stack<Hashtable> storageStack = new Stack<Hashtable>();
    /// <summary>
    /// Does storage contains a value
    /// </summary>
    /// <param name="name">Value's name</param>
    /// <returns>True if storage contains value with given name</returns>
    public bool Contains(string name)
    {
      return storageStack.Peek().ContainsKey(name);
    }

    /// <summary>
    /// Opens a true subnode or a fake subnode preserving the tree structure
    /// </summary>
    /// <param name="name">Subnode name</param>
    /// <param name="createNew">True if new node need to be created if it does not exist</param>
    public void OpenSubNode(string name, bool createNew)
    {
      // A missing key, or a value that is not a Hashtable, gives a new empty table.
      Hashtable subnode = storageStack.Peek()[name] as Hashtable ?? new Hashtable();
      // Without createNew, the new table is not attached to its parent, so anything written under
      // it is lost when it is closed.
      if (createNew)
        storageStack.Peek()[name] = subnode;
      storageStack.Push(subnode);
    }

    /// <summary>
    /// Closes last opened subnode
    /// </summary>
    public void CloseSubNode()
    {
      storageStack.Pop();
    }

    /// <summary>
    /// Gets all nodes or values of the current subnode
    /// </summary>
    /// <returns>Array of names of nodes/values</returns>
    public string[] GetChildrenNames()
    {
      // Lists the keys of values and subnodes alike, in the hashtable's own order, which is not
      // fixed.
      string[] keys = new string[storageStack.Peek().Keys.Count];
      storageStack.Peek().Keys.CopyTo(keys, 0);

      return keys;
    }
  }
}
