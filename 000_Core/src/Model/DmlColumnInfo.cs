namespace Devart.SytaTor
{
  public partial class DmlColumnInfo
  {
  }
}
