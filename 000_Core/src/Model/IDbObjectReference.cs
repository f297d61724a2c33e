namespace Devart.SytaTor
{
  /// <summary>A reference to a database object by name, inside its parent reference (parts 009, 016).</summary>
  public partial interface IDbObjectReference
  {
    string Name { get; }

    IDbObjectReference Parent { get; }

    DbObjectType Type { get; }

    string Description { get; }
  }
}
