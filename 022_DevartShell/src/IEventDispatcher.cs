using System;

namespace Devart.Shell
{
  /// <summary>
  /// Runs a subscriber's action asynchronously on the dispatcher's thread.
  /// </summary>
  public interface IEventDispatcher
  {
    void BeginInvoke(Delegate method, object argument);
  }
}
