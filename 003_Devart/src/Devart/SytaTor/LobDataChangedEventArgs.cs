using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// Tells the data viewer that the current large value of a provider changed; with ForceUpdate the viewer
  /// refreshes at once instead of after its short delay.
  /// </summary>
  public class LobDataChangedEventArgs : EventArgs
  {
    public LobDataChangedEventArgs(bool forceUpdate)
    {
      ForceUpdate = forceUpdate;
    }

    public bool ForceUpdate { get; }
  }
}
