using System.Configuration;

namespace Devart.Shell
{
  /// <summary>
  /// Custom configuration section listing assemblies.
  /// </summary>
  public class AssembliesConfigSection : ConfigurationSection
  {
    /// <summary>
    /// An AssemblyConfigElementCollection object that is a collection 
    /// of elements representing assemblies.
    /// </summary>
    [ConfigurationProperty("assemblies", IsDefaultCollection = false)]
    [ConfigurationCollection(typeof(AssemblyConfigElementCollection),
        AddItemName = "assembly")
    ]
    public AssemblyConfigElementCollection Assemblies
    {
      get
      {
        // Reads the "assemblies" element. Its entries are written as <assembly> items, per
        // AddItemName on this property.
        AssemblyConfigElementCollection assembliesCollection =
            (AssemblyConfigElementCollection)base["assemblies"];
        return assembliesCollection;
      }
    }
  }
}
