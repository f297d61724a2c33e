using System.Collections.Generic;

namespace Devart.SytaTor.Repository
{
  /// <summary>Reads the named properties of models from the source and writes changed models back (008's SnapshotMapper).</summary>
  public partial interface IObjectMapper
  {
    void Load(IList<IDbObjectModel> objects, params string[] properties);

    void Save(IList<IDbObjectModel> originalObjects, IList<IDbObjectModel> modifiedObjects);
  }
}
