using System.Configuration;

namespace Devart.Shell
{
  /// <summary>
  /// Один элемент конфигурации, несущий в себе имя сборки
  /// </summary>
  public class AssemblyConfigElement : ConfigurationElement
  {
    /// <summary>
    /// Имя сборки
    /// </summary>
    [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
    public string Name
    {
      // Reads the value stored under the "name" key; as the collection key it must be unique
      // within one collection.
      get => (string)this["name"];
      set => this["name"] = value;
    }
  }
}
