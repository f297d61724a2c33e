using System.Runtime.InteropServices;

namespace Devart.Shell
{
  /// <summary>
  /// Shell service giving access to the loosely-coupled events (see <see cref="EventAggregator"/>).
  /// </summary>
  [Guid("c33065d0-0591-4dd8-a912-33d41b15e96f")]
  public interface IEventsService : IEventAggregator
  {
  }
}
