namespace Devart.SytaTor.Data
{
  public partial interface IDbDataTable
  {
  }
}
