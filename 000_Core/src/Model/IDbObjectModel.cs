using System.Collections.Generic;
using Devart.SytaTor.DbObjectModels;

namespace Devart.SytaTor
{
  /// <summary>
  /// A database object as a model: its name (as given and as the provider writes it), kind, the
  /// object it lives in, its properties by code, the objects it references and its member objects by kind.
  /// </summary>
  public partial interface IDbObjectModel
  {
    string Name { get; }

    DbObjectType Type { get; }

    ObjectModelName ModelName { get; }

    IDbObjectReference Parent { get; set; }

    DbObjectProperties Properties { get; }

    IList<IDbObjectReference> References { get; }

    IDictionary<DbObjectType, IList<IDbObjectModel>> Members { get; }
  }
}
