using System.Collections.Generic;

namespace Devart.SytaTor
{
  public partial interface IDbObjectManager
  {
    /// <summary>Takes an object created on the server (a table the data import made, 005) into the connection's objects.</summary>
    void AddObject(IDbObject dbObject);
  }

  public partial class DbObjectManager
  {
    private readonly List<IDbObject> objects = new List<IDbObject>();

    public void AddObject(IDbObject dbObject)
    {
      objects.Add(dbObject);
    }
  }
}
