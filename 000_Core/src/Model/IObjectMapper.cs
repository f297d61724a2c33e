using System.Collections.Generic;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// Maps what an object source reads to the objects of a repository (the snapshot and server sources set it on a repository).
  /// </summary>
  public interface IObjectMapper
  {
    // Reads the named properties of models from the source and writes changed models back (SnapshotMapper).
    void Load(IList<IDbObjectModel> objects, params string[] properties);

    void Save(IList<IDbObjectModel> originalObjects, IList<IDbObjectModel> modifiedObjects);
  }
}
