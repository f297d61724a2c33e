using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
  /// <summary>
  /// The host's window layout manager: what changes in the host as the add-in's windows
  /// take the edit or the debug layout (DebugLayoutManager: the host's debugging UI context).
  /// </summary>
  internal abstract class WindowLayoutManager
  {
    public abstract WindowsLayout Layout { get; set; }
  }
}
