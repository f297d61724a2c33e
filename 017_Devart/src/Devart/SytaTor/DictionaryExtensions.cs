using System.Collections;

namespace Devart.SytaTor
{
  public static class DictionaryExtensions
  {
    /// <summary>The value under the key, or the default given when the dictionary has none.</summary>
    public static T GetValueOrDefault<T>(this IDictionary dictionary, object key, T defaultValue)
    {
      return dictionary.Contains(key) ? (T)dictionary[key] : defaultValue;
    }
  }
}
