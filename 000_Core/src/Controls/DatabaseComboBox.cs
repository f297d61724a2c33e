using System.Collections;
using Devart.Shell.Controls;

namespace Devart.SytaTor.Controls
{
  /// <summary>
  /// Gives the databases of a connection for a DatabaseComboBox (the schema tools' connection pages resolve it from the provider's
  /// container).
  /// </summary>
  public interface IDatabaseComboBoxPresenter
  {
    ICollection GetDatabases(IDataConnectionSupport connectionSupport, bool refresh);
  }

  /// <summary>The databases of a connection as the connection lists them (the system ones included).</summary>
  public class DatabaseComboBoxPresenter : IDatabaseComboBoxPresenter
  {
    public ICollection GetDatabases(IDataConnectionSupport connectionSupport, bool refresh)
    {
      if (connectionSupport == null)
        return new string[0];
      if (!connectionSupport.IsOpen)
        connectionSupport.Open();
      return connectionSupport.GetDatabaseNames(true);
    }
  }

  /// <summary>
  /// A combo box of the databases of ConnectionSupport, filled by the Presenter (or by ObjectsGetter where the page
  /// sets one); a new connection empties the list so that it is filled again when it drops down.
  /// </summary>
  public class DatabaseComboBox : ImageComboBoxWithActiveItem
  {
    private IDataConnectionSupport connectionSupport;
    private IDatabaseComboBoxPresenter presenter;

    public IDatabaseComboBoxPresenter Presenter
    {
      get { return presenter; }
      set
      {
        presenter = value;
        if (ObjectsGetter == null)
          ObjectsGetter = GetDatabases;
      }
    }

    public IDataConnectionSupport ConnectionSupport
    {
      get { return connectionSupport; }
      set
      {
        connectionSupport = value;
        Initialized = false;
      }
    }

    private ICollection GetDatabases(bool refresh)
    {
      return presenter?.GetDatabases(connectionSupport, refresh);
    }
  }
}
