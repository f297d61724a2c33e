using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Builds the object explorer's path to an object model; the host's object explorer gives it (the navigator asks
  /// the container whether one is registered).
  /// </summary>
  public interface IDbObjectPathBuilder
  {
    NavigationPath BuildPath(IDataConnectionSupport connectionSupport, IDbObjectModel model);
  }
}
