using Devart.Shell;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>The describer runs as an asynchronous operation, which the summary follows and cancels.</summary>
  public partial interface IDbObjectDescriber : IAsyncOperation
  {
  }
}
