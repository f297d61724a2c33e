namespace Devart.SytaTor
{
  public partial interface IAsyncSqlOperation
  {
    /// <summary>Where the operation reports its errors (the data import's direct strategy of 006 takes them).</summary>
    Devart.Shell.IErrorProvider ErrorProvider { get; set; }
  }
}
