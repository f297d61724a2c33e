using System;

namespace Devart.Shell
{
  /// <summary>
  /// Base class for event args of PresentationEvent with Sender sent and payload
  /// </summary>
  internal class EventArgs<TUEvent> : EventArgs
  {
    private readonly TUEvent value;

    /// <summary>
    /// Wraps a single value; Value returns it unchanged, including null.
    /// </summary>
    public EventArgs(TUEvent value)
    {
      this.value = value;
    }

    public TUEvent Value
    {
      get { return this.value; }
    }
  }
}
