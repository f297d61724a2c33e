namespace Devart.SytaTor
{
  /// <summary>
  /// Where a reference stands (in a script: its span), as 016 reads it.
  /// </summary>
  public partial interface IDbObjectReference
  {
    ILocation Location { get; }
  }
}
