using Microsoft.Win32;

namespace Devart.Shell.Common.ObjectSerializer
{
  /// <summary>
  /// Implements IObjectStorage as registry storage for categories.
  /// </summary>
  public class CategoryRegistryStorage : RegistryStorage
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CategoryRegistryStorage"/> class
    /// </summary>
    public CategoryRegistryStorage(RegistryKey rootKey)
      : base(rootKey)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CategoryRegistryStorage"/> class
    /// </summary>
    public CategoryRegistryStorage(RegistryKey rootkey, string path)
      : base(rootkey, path)
    {
    }

    /// <summary>
    /// Creates new empty key if subnode doesn't exist or open it if createNew is false.
    /// </summary>
    /// <param name="name">SubNode name</param>
    /// <param name="createNew">True if new empty node needs to be created.</param>
    public override void OpenSubNode(string name, bool createNew)
    {
      // When createNew is true, deletes any existing subkey tree so the node starts empty; a
      // missing subkey raises no error.
      if (createNew)
        RegistryKey.DeleteSubKeyTree(name, false);

      base.OpenSubNode(name, createNew);
    }
  }
}
