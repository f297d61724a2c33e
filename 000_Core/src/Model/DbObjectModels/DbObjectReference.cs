namespace Devart.SytaTor.DbObjectModels
{
  /// <summary>
  /// A reference to an object by kind and name inside its parent reference (parts 008, 009, 015, 016), holding the
  /// object itself once known; without a name of its own it takes the object's name and kind.
  /// </summary>
  public class DbObjectReference : IDbObjectReference
  {
    private string name;
    private DbObjectType type;

    public string Name
    {
      get => name ?? Object?.Name;
      set => name = value;
    }

    public DbObjectType Type
    {
      get => type ?? Object?.Type;
      set => type = value;
    }

    public string Description { get; set; }

    public IDbObjectReference Parent { get; set; }

    public DbObjectModel Object { get; set; }

    public ILocation Location { get; set; }

    public override string ToString() => Object != null ? Object.ToString() : Name;
  }
}
