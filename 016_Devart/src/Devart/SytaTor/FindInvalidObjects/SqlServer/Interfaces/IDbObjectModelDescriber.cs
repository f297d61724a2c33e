namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces
{
  /// <summary>
  /// Describes the objects of a database once and answers the object model of an object by its full name (the object
  /// model creator asks it for triggers).
  /// </summary>
  public interface IDbObjectModelDescriber
  {
    bool ModelsDescribed { get; }

    void Describe(string database);

    IDbObjectModel GetDbObjectModel(string fullName);
  }
}
