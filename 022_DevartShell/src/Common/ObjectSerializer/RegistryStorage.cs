using System;
using Microsoft.Win32;
using Devart.Shell.Core.Win32;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Common.ObjectSerializer {
  /// <summary>
  /// Keeps a stack of open keys; the top key is the current node for every read and write.
  /// </summary>
  public class RegistryStorage : IObjectStorage {
    // LIFO container for RegistryKey(s)
    Stack<RegistryKey> keystack = new Stack<RegistryKey>();
    // ctor
    public RegistryStorage(RegistryKey rootKey) {
      keystack.Push(rootKey);
    }
    public RegistryStorage(RegistryKey rootkey, string Path) {
      keystack.Push(rootkey.CreateSubKey(Path));
    }
    /// <summary>
    /// Leaves the stack empty, so any member that reads RegistryKey throws
    /// InvalidOperationException until a key has been pushed.
    /// </summary>
    public RegistryStorage() { }

    #region IObjectStorage Members
    /// <summary>
    /// Returns storeage type
    /// </summary>
    public StorageType Type {
      get { return StorageType.Registry; }
    }
    /// <summary>
    /// Returns value of the named option
    /// </summary>
    public object this[string name] {
      get {
        // Returns null for a value name that does not exist.
        return RegistryKey.GetValue(name);
      }
      set {
        RegistryKey.SetValue(name, value);
      }
    }
    /// <summary>
    /// Method checks whether options contains the option with the specified name. 
    /// </summary>
    /// <param name="name">Required option name</param>
    public bool Contains(string name) {
      // Matches both value names and subkey names, with ordinal, case-sensitive comparison.
      string[] names = RegistryKey.GetValueNamesSafe();
      foreach (string index in names)
        if (index == name)
          return true;
      names = RegistryKey.GetSubKeyNames();
      foreach (string index in names)
        if (index == name)
          return true;
      return false;
    }
    /// <summary>
    /// Opens subsection with the specified name for serialization.
    /// If subsection does not exists and createNew is set it will be created.
    /// </summary>
    public virtual void OpenSubNode(string name, bool createNew) {
      // With createNew the subkey is opened or created for writing. Otherwise it is opened
      // read-only, and both an open failure and a missing key become KeyNotFoundException.
      RegistryKey rk;
      if (createNew) {
        rk = RegistryKey.CreateSubKey(name);
      }
      else {
        try {
          rk = RegistryKey.OpenSubKey(name);
        }
        catch {
          throw new KeyNotFoundException(string.Format("Can not retrive the subnode with '{0}' name.", name));
        }
      }
      if (rk == null)
        throw new KeyNotFoundException(string.Format("Can not retrive the subnode with '{0}' name.", name));
      keystack.Push(rk);
    }
    /// <summary>
    /// This method must be called after OpenSubNode 
    /// when all options within the subnode were serialized.
    /// </summary>
    public void CloseSubNode() {
      // Closes and pops the current key. Calls must pair with OpenSubNode: called at the root,
      // this closes the caller's root key.
      if (RegistryKey != null)
        RegistryKey.Close();
      keystack.Pop();
    }
    /// <summary>
    /// Returns children names
    /// </summary>
    public string[] GetChildrenNames() {
      // Value names come first, then subkey names; a name used for both appears twice.
      string[] valueNames = RegistryKey.GetValueNamesSafe();
      string[] keyName = RegistryKey.GetSubKeyNames();
      string[] res = new string[valueNames.Length + keyName.Length];
      valueNames.CopyTo(res, 0);
      keyName.CopyTo(res, valueNames.Length);
      return res;
    }
    #endregion

    /// <summary>
    /// Getter for current registry key
    /// </summary>
    protected RegistryKey RegistryKey {
      get { return keystack.Peek(); }
    }
  }
}
