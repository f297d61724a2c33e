/*
 * Event data for a watch whose value changed, keeping the watch, its previous value text and
 * whether that previous value was marked correct.
 */
using System;

namespace Devart.Shell.Debugger
{
  public class WatchValueUpdatedEventArgs : EventArgs
  {
    public WatchValueUpdatedEventArgs(IWatch watch, string oldValue, bool oldIsCorrect)
    {
      Watch = watch;
      OldValue = oldValue;
      OldIsCorrect = oldIsCorrect;
    }

    public IWatch Watch { get; private set; }
    public string OldValue { get; private set; }
    public bool OldIsCorrect { get; private set; }
  }
}
