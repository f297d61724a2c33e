namespace Devart.SytaTor.Data
{
  /// <summary>
  /// The name 015's object model creator reads from a connection support (the server's name).
  /// </summary>
  public partial interface IContainerObject
  {
    string Name { get; }
  }
}
