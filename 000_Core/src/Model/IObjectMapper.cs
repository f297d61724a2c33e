namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// Maps what an object source reads to the objects of a repository (008, 016 set it on a repository).
  /// </summary>
  public partial interface IObjectMapper
  {
  }
}
