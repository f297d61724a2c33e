using System.Collections.Generic;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// Reads the named properties of models from a source and writes changed models back to it (parts 008, 016; 008's
  /// SnapshotMapper is registered as one, by the name "SnapshotMapper").
  /// </summary>
  public interface IObjectMapper
  {
    void Load(IList<IDbObjectModel> objects, params string[] properties);

    void Save(IList<IDbObjectModel> originalObjects, IList<IDbObjectModel> modifiedObjects);
  }
}
