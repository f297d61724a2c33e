// Stand-in for Wintellect.PowerCollections (not served): Pair, written from the project's callers.
namespace Wintellect.PowerCollections
{
  /// <summary>
  /// Two values kept together. A value type, so a default Pair has both values at their defaults.
  /// </summary>
  public struct Pair<TFirst, TSecond>
  {
    public TFirst First;
    public TSecond Second;

    public Pair(TFirst first, TSecond second)
    {
      First = first;
      Second = second;
    }
  }
}
