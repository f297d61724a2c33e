/*
 * Holds assembly configuration elements keyed by name in an add/remove/clear map, so configuration
 * can add, remove or clear entries by name.
 */
using System.Configuration;

namespace Devart.Shell
{
  public class AssemblyConfigElementCollection : ConfigurationElementCollection
  {
    public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.AddRemoveClearMap;

    public AssemblyConfigElement this[int index]
    {
      get => (AssemblyConfigElement)this.BaseGet(index);
      set
      {
        // An element already at the index is removed first, then the new one is inserted at that
        // position.
        if (this.BaseGet(index) != null)
        {
          this.BaseRemoveAt(index);
        }
        this.BaseAdd(index, value);
      }
    }

    protected override ConfigurationElement CreateNewElement() => new AssemblyConfigElement();

    protected override object GetElementKey(ConfigurationElement element) => ((AssemblyConfigElement)element).Name;
  }
}
