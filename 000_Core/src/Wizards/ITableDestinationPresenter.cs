using System.Collections.Generic;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.UI.Interfaces
{
  /// <summary>
  /// What a TableDestinationControl lists, read from a connection's server: a provider registers it in its container.
  /// </summary>
  public interface ITableDestinationPresenter
  {
    /// <summary>The databases of the connection.</summary>
    IList<string> GetOwners(IDataConnection connection);

    /// <summary>The objects of the given kinds in a database of the connection.</summary>
    IList<IDbObject> GetObjects(IDataConnection connection, string owner, ListContentTypes contentTypes);
  }
}
