using System.Collections.Generic;

namespace Devart.SytaTor.DbObjectModels
{
  /// <summary>
  /// The base of the object models (parts 008, 015, 016): a named object of a kind, from a location, inside its parent
  /// reference, with its properties, references and members.
  /// </summary>
  public partial class DbObjectModel : IDbObjectModel
  {
    public DbObjectModel(ObjectModelName name, DbObjectType type, ILocation location)
    {
      ModelName = name;
      Type = type;
      Location = location;
    }

    public ObjectModelName ModelName { get; }

    public string Name { get => ModelName.Name; set => ModelName.Name = value; }

    public DbObjectType Type { get; }

    public ILocation Location { get; }

    public DbObjectReference Parent { get; set; }

    IDbObjectReference IDbObjectModel.Parent { get => Parent; set => Parent = (DbObjectReference)value; }

    public DbObjectProperties Properties { get; } = new DbObjectProperties();

    public IList<IDbObjectReference> References { get; } = new List<IDbObjectReference>();

    public IDictionary<DbObjectType, IList<IDbObjectModel>> Members { get; } = new Dictionary<DbObjectType, IList<IDbObjectModel>>();

    public override string ToString() => Name;
  }
}
