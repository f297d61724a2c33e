using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// Objects' definition texts kept while a generator or a search runs (parts 006, 015, 016), by object; Clear lets them
  /// go when the run ends. The describer of a DDL generator is given one for the product it runs in.
  /// </summary>
  public class TextCache
  {
    private readonly Dictionary<object, string> texts = new Dictionary<object, string>();

    public TextCache()
    {
    }

    public TextCache(IProductInfo productInfo)
    {
      ProductInfo = productInfo;
    }

    public IProductInfo ProductInfo { get; }

    public void AddObject(object dbObject, string text)
    {
      texts[dbObject] = text;
    }

    public string GetObjectText(object dbObject)
    {
      string text;
      return texts.TryGetValue(dbObject, out text) ? text : null;
    }

    public void Clear()
    {
      texts.Clear();
    }
  }
}
