namespace Devart.SytaTor
{
  public partial interface IAsyncSqlOperation
  {
  }
}
