using Devart.Shell;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
  /// <summary>
  /// Makes the model of a described database object (part 008's CrudDirector resolves it from the provider's container;
  /// the provider's layer registers it).
  /// </summary>
  public interface IDbObjectTransformer
  {
    IDbObjectModel ToModelFromDbObject(IIocContainer container, IDbObject dbObject);
  }
}
