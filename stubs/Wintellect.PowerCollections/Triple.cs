// Stand-in for Wintellect.PowerCollections (not served): Triple, written from the project's callers.
namespace Wintellect.PowerCollections
{
  /// <summary>
  /// Three values kept together. A value type, so a default Triple has all three values at their defaults.
  /// </summary>
  public struct Triple<TFirst, TSecond, TThird>
  {
    public TFirst First;
    public TSecond Second;
    public TThird Third;

    public Triple(TFirst first, TSecond second, TThird third)
    {
      First = first;
      Second = second;
      Third = third;
    }
  }
}
