namespace Devart.SytaTor.Data
{
  /// <summary>The data import's direct strategy (006) runs its statements through the executor as an SQL operation.</summary>
  public partial interface ISqlExecutor : IAsyncSqlOperation
  {
  }
}
