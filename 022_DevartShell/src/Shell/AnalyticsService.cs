using System;

namespace Devart.Shell
{
  /// <summary>
  /// Usage reports go to the maker only, so this shell sends nothing: errors handed to it are written to the
  /// trace log, and events and features are dropped.
  /// </summary>
  public sealed class AnalyticsService : IAnalyticsService
  {
    public void Track(string eventName, object properties)
    {
    }

    public void Track(Exception exception, object properties) => Common.Tracer.WriteException(exception);

    public void TrackFeature(string feature)
    {
    }

    public void Flush()
    {
    }
  }
}
