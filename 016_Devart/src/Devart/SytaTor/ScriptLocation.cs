using System;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// A place in a script: the script's id, the span in it, and the provider whose syntax it is.
  /// </summary>
  public class ScriptLocation : ILocation
  {
    public ScriptLocation(string id, TextSpan span, Guid provider)
    {
      Id = id;
      Span = span;
      Provider = provider;
    }

    public string Id { get; private set; }

    public TextSpan Span { get; private set; }

    public Guid Provider { get; private set; }

    public string Moniker => Id;

    public LocationType Type => LocationType.Script;
  }
}
