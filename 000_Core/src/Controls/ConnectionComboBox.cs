using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Devart.Shell;

namespace Devart.SytaTor.Controls
{
  /// <summary>
  /// A combo box of the connections of one provider: the provider's default connection, the ones set
  /// with SetValue, or the objects that ObjectsGetter gives; the value is the chosen IDataConnection.
  /// </summary>
  public class ConnectionComboBox : ComboBoxEdit
  {
    private Guid provider;

    public ConnectionComboBox()
    {
      Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
    }

    public new RepositoryItemConnectionComboBox Properties => (RepositoryItemConnectionComboBox)base.Properties;

    /// <summary>Whether no connection may be chosen.</summary>
    public bool CanBeEmpty { get; set; } = true;

    /// <summary>Whether the list is made again each time it is filled.</summary>
    public bool ForceRefresh { get; set; }

    /// <summary>Whether the list has been filled.</summary>
    public bool Initialized { get; set; }

    /// <summary>Gives the objects of the list in place of the provider's connections (its argument: refill).</summary>
    public Func<bool, ICollection> ObjectsGetter { get; set; }

    public Guid Provider
    {
      get { return provider; }
      set
      {
        provider = value;
        Initialized = false;
        InitializeConnections();
      }
    }

    /// <summary>Fills the list: the getter's objects, else the provider's default connection, keeping the chosen one.</summary>
    public void InitializeConnections()
    {
      if (Initialized && !ForceRefresh)
        return;
      object selected = EditValue as IDataConnection;
      List<object> items = new List<object>();
      ICollection objects = ObjectsGetter?.Invoke(ForceRefresh);
      if (objects != null)
        items.AddRange(objects.Cast<object>());
      else if (provider != Guid.Empty)
      {
        IDataConnection defaultConnection = ServiceManager.TryGetService<IDataConnectionService>()?.GetDefaultConnection(provider);
        if (defaultConnection != null)
          items.Add(defaultConnection);
      }
      if (selected != null && !items.Contains(selected))
        items.Add(selected);
      Properties.Items.Clear();
      Properties.Items.Add(ManagerItem);
      foreach (object item in items)
        Properties.Items.Add(item);
      Initialized = true;
    }

    /// <summary>Chooses a connection, adding it to the list when it is not there.</summary>
    public void SetValue(IDataConnection connection)
    {
      if (connection != null && !Properties.Items.Contains(connection))
        Properties.Items.Add(connection);
      EditValue = connection;
    }

    /// <summary>
    /// The list's first entry, the connection manager's (the wizards' connection pages count the connections from the
    /// second); no connection manager window is part of the program, so choosing it keeps the chosen connection.
    /// </summary>
    public static readonly object ManagerItem = new ManagerEntry();

    protected override void OnEditValueChanging(DevExpress.XtraEditors.Controls.ChangingEventArgs e)
    {
      if (e.NewValue == ManagerItem)
      {
        e.Cancel = true;
        return;
      }
      base.OnEditValueChanging(e);
    }

    private sealed class ManagerEntry
    {
      public override string ToString() => "<Manage Connections...>";
    }

    protected override RepositoryItem CreateDefaultProperties()
    {
      return new RepositoryItemConnectionComboBox();
    }

    /// <summary>Raised with true when the connection manager opens from the box and with false when it closes.</summary>
    public event EventHandler<EventArgs<bool>> ManagerShow;
  }

  /// <summary>The settings of a ConnectionComboBox.</summary>
  public class RepositoryItemConnectionComboBox : RepositoryItemComboBox
  {
    public bool Initialized { get; set; }
  }
}
