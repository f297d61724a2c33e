using System.Collections.Generic;

namespace Devart.SytaTor.FindInvalidObjects.Models
{
  /// <summary>
  /// Holds the source text of invalid objects, keyed by the object; an object that was never added reads as null.
  /// </summary>
  public class TextCache
  {
    private readonly Dictionary<object, string> texts = new Dictionary<object, string>();

    public void AddObject(object key, string text)
    {
      lock (texts)
        texts[key] = text;
    }

    public string GetObjectText(object key)
    {
      string text;
      lock (texts)
        return texts.TryGetValue(key, out text) ? text : null;
    }

    public void Clear()
    {
      lock (texts)
        texts.Clear();
    }
  }
}
