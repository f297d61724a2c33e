using System.Collections;
using System.Collections.Generic;

namespace Devart.SytaTor.DbObjectModels
{
  /// <summary>
  /// A model's property values by code (part 008): a model class names each code with a public byte constant ending in
  /// "Property" (the snapshot writes the property under that name). Enumerates the codes that hold a value, in order.
  /// </summary>
  public class DbObjectProperties : IEnumerable<byte>
  {
    private readonly SortedDictionary<byte, object> values = new SortedDictionary<byte, object>();

    public T GetProperty<T>(byte code)
    {
      return values.TryGetValue(code, out object value) ? (T)value : default(T);
    }

    public void SetProperty(byte code, object value)
    {
      values[code] = value;
    }

    public IEnumerator<byte> GetEnumerator() => values.Keys.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
