using System.Collections.Generic;
using Devart.SytaTor.DbObjectModels;

namespace Devart.SytaTor
{
  public partial interface IDbObjectModel
  {
    // A database object as a model (parts 008, 009, 016): its name (as given and as the provider writes it), kind, the
    // object it lives in, its properties by code, the objects it references and its member objects by kind.
    string Name { get; }

    DbObjectType Type { get; }

    ObjectModelName ModelName { get; }

    IDbObjectReference Parent { get; set; }

    DbObjectProperties Properties { get; }

    IList<IDbObjectReference> References { get; }

    IDictionary<DbObjectType, IList<IDbObjectModel>> Members { get; }
  }
}
