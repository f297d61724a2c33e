using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.UI.Interfaces;
using System.Collections;
using System.Linq;

namespace Devart.SytaTor.Wizards
{
  /// <summary>The values of a TableDestinationControl that its page sets and reads.</summary>
  public enum DestinationProperty
  {
    /// <summary>The provider (a Guid) whose connections the control works with.</summary>
    AssociateConnection,
    /// <summary>The connection (an IDataConnection) whose objects are listed.</summary>
    DataConnection,
    /// <summary>The database (a string) whose objects are listed.</summary>
    Owner,
    /// <summary>The chosen object (an IDbObject).</summary>
    SelectedItem,
    // The names the data export's page uses: two of the members above, then its own.
    Connection = DataConnection,
    Provider = AssociateConnection,
    SelectedObjects = 4,
    ForcedConnectionSwitch = 5,
    // The names the data import's page uses (TableDestinationControl.Import.cs): the database, then its own.
    Database = Owner,
    Table = 6,
    TableName = 7,
    Schema = 8,
    ShowDatabaseObjectList = 9
  }

  /// <summary>The kinds of object that a TableDestinationControl lists.</summary>
  [Flags]
  public enum ListContentTypes
  {
    Procedure = 1,
    Function = 2,
    Table = 4,
    View = 8
  }

  /// <summary>
  /// The object picker of the wizard pages (the debug wizard; the data export and import name it too): a database of the connection and,
  /// below it, the objects of the chosen kinds in that database, which its presenter (the provider's) reads from the
  /// server, less those that the filter refuses. A change of database or of the chosen object raises PropertyChanged.
  /// </summary>
  public partial class TableDestinationControl : UserControl, ISupportInitialize
  {
    private readonly ComboBox owners = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Name = "owners" };
    private readonly ListBox objects = new ListBox { Dock = DockStyle.Fill, Name = "objects", DisplayMember = "FullName" };
    private IDataConnection connection;
    private Guid provider;
    private int initializing;
    private bool filling;

    public TableDestinationControl(bool multiSelect)
    {
      objects.SelectionMode = multiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
      Controls.Add(objects);
      Controls.Add(owners);
      owners.SelectedIndexChanged += (sender, e) => { if (!filling) SetProperty(DestinationProperty.Owner, owners.SelectedItem); };
      objects.SelectedIndexChanged += (sender, e) => { if (!filling) OnPropertyChanged(DestinationProperty.SelectedItem); };
    }

    public event EventHandler<PropertyChangedEventArgs<DestinationProperty>> PropertyChanged;

    /// <summary>Reads the databases and objects of a connection (the provider's, from its container).</summary>
    public ITableDestinationPresenter DestinationPresenter { get; set; }

    /// <summary>Whether a name of an object that doesn't exist yet may be given (this control lists existing ones only).</summary>
    public bool AllowCreation { get; set; }

    public ListContentTypes ListContentType { get; set; }

    /// <summary>The objects listed: those it accepts (all when null).</summary>
    public Predicate<IDbObject> DbObjectsFilter { get; set; }

    /// <summary>An object is chosen.</summary>
    public bool IsReady
    {
      get { return objects.SelectedItem != null; }
    }

    public object GetProperty(DestinationProperty property)
    {
      switch (property)
      {
        case DestinationProperty.AssociateConnection:
          return provider;
        case DestinationProperty.DataConnection:
          return connection;
        case DestinationProperty.Owner:
          return owners.SelectedItem as string;
        case DestinationProperty.SelectedObjects:
        case DestinationProperty.ForcedConnectionSwitch:
          return GetSelectionProperty(property);
        case DestinationProperty.Table:
        case DestinationProperty.TableName:
        case DestinationProperty.Schema:
        case DestinationProperty.ShowDatabaseObjectList:
          return GetTargetProperty(property);
        default:
          return objects.SelectedItem;
      }
    }

    public void SetProperty(DestinationProperty property, object value)
    {
      switch (property)
      {
        case DestinationProperty.AssociateConnection:
          provider = (Guid)value;
          return;
        case DestinationProperty.DataConnection:
          connection = (IDataConnection)value;
          FillOwners();
          break;
        case DestinationProperty.Owner:
          filling = true;
          Select(owners, value as string);
          filling = false;
          FillObjects();
          break;
        case DestinationProperty.SelectedObjects:
        case DestinationProperty.ForcedConnectionSwitch:
          SetSelectionProperty(property, value);
          break;
        case DestinationProperty.Table:
        case DestinationProperty.TableName:
        case DestinationProperty.Schema:
        case DestinationProperty.ShowDatabaseObjectList:
          SetTargetProperty(property, value);
          break;
        default:
          IDbObject item = value as IDbObject;
          if (item != null && item.Owner != (string)GetProperty(DestinationProperty.Owner))
            SetProperty(DestinationProperty.Owner, item.Owner);
          filling = true;
          objects.SelectedIndex = item == null ? -1 : FindObject(item);
          filling = false;
          break;
      }
      OnPropertyChanged(property);
    }

    /// <summary>Between BeginInit and EndInit the lists are not read; EndInit reads them for the values set.</summary>
    public void BeginInit()
    {
      initializing++;
    }

    public void EndInit()
    {
      if (initializing > 0 && --initializing == 0)
      {
        object selected = objects.SelectedItem;
        FillOwners();
        if (selected != null)
          SetProperty(DestinationProperty.SelectedItem, selected);
      }
    }

    private void FillOwners()
    {
      if (initializing > 0 || connection == null || DestinationPresenter == null)
        return;
      string owner = owners.SelectedItem as string ?? connection.ConnectionSupport.Database;
      // Read first: when the server can't be read, the lists keep what they show.
      IList<string> names = DestinationPresenter.GetOwners(connection);
      filling = true;
      try
      {
        owners.Items.Clear();
        foreach (string name in names)
          owners.Items.Add(name);
        Select(owners, owner);
      }
      finally
      {
        filling = false;
      }
      FillObjects();
    }

    private void FillObjects()
    {
      if (initializing > 0 || connection == null || DestinationPresenter == null)
        return;
      string owner = owners.SelectedItem as string;
      IList<IDbObject> found = owner == null ? new IDbObject[0] : DestinationPresenter.GetObjects(connection, owner, ListContentType);
      filling = true;
      try
      {
        objects.Items.Clear();
        foreach (IDbObject item in found)
          if (DbObjectsFilter == null || DbObjectsFilter(item))
            objects.Items.Add(item);
      }
      finally
      {
        filling = false;
      }
    }

    private static void Select(ComboBox box, string text)
    {
      int index = text == null ? -1 : box.FindStringExact(text);
      if (index < 0 && text != null)
        index = box.Items.Add(text);
      box.SelectedIndex = index;
    }

    private int FindObject(IDbObject item)
    {
      for (int i = 0; i < objects.Items.Count; i++)
        if (ReferenceEquals(objects.Items[i], item) || ((IDbObject)objects.Items[i]).FullName == item.FullName)
          return i;
      // Not listed (yet): it is added, so that the page's object stays chosen.
      return objects.Items.Add(item);
    }

    private void OnPropertyChanged(DestinationProperty property)
    {
      if (initializing == 0)
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs<DestinationProperty>(property));
    }

    // What the data export's table page uses of the object picker: several chosen objects (given as objects, as
    // names, or as lists of names by object type), the first of them and their count, and the settings of the page.
    private bool forcedConnectionSwitch;

    /// <summary>Raised when the connection manager opens (true) and when it closes (false).</summary>
    public event EventHandler<Devart.Shell.EventArgs<bool>> ConnectionManagerShow;

    public bool AllowChangeDatabase
    {
      get { return owners.Enabled; }
      set { owners.Enabled = value; }
    }

    /// <summary>The control sizes its height to its lists (else it fills what its parent gives it).</summary>
    public bool AutoHeight { get; set; }

    public bool ShowConnections { get; set; }

    public bool ShowServerVersion { get; set; }

    public bool ShowConnectionButtons { get; set; }

    public int SelectedCount
    {
      get { return objects.SelectedItems.Count; }
    }

    public IDbObject GetFirstSelectedObject()
    {
      return objects.SelectedItems.Count > 0 ? (IDbObject)objects.SelectedItems[0] : null;
    }

    /// <summary>Scrolls the list to the first chosen object.</summary>
    public void MakeSelectedVisible()
    {
      if (objects.SelectedIndices.Count > 0)
        objects.TopIndex = objects.SelectedIndices[0];
    }

    protected virtual void OnConnectionManagerShow(bool shown)
    {
      ConnectionManagerShow?.Invoke(this, new Devart.Shell.EventArgs<bool>(shown));
    }

    private object GetSelectionProperty(DestinationProperty property)
    {
      if (property == DestinationProperty.ForcedConnectionSwitch)
        return forcedConnectionSwitch;
      return objects.SelectedItems.Cast<IDbObject>().ToList();
    }

    /// <summary>
    /// Chooses the objects given: objects, one name, or names by object type (IDictionary of type and names); the names are
    /// matched with the listed objects' names and full names.
    /// </summary>
    private void SetSelectionProperty(DestinationProperty property, object value)
    {
      if (property == DestinationProperty.ForcedConnectionSwitch)
      {
        forcedConnectionSwitch = value is bool && (bool)value;
        return;
      }
      filling = true;
      try
      {
        objects.ClearSelected();
        if (value is string)
          SelectByName((string)value);
        else if (value is IDictionary<string, IList<string>>)
        {
          foreach (IList<string> names in ((IDictionary<string, IList<string>>)value).Values)
            if (names != null)
              foreach (string name in names)
                SelectByName(name);
        }
        else if (value is IEnumerable)
        {
          foreach (IDbObject item in ((IEnumerable)value).OfType<IDbObject>())
            objects.SetSelected(FindObject(item), true);
        }
      }
      finally
      {
        filling = false;
      }
    }

    private void SelectByName(string name)
    {
      if (string.IsNullOrEmpty(name))
        return;
      for (int i = 0; i < objects.Items.Count; i++)
      {
        var item = (IDbObject)objects.Items[i];
        if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(item.FullName, name, StringComparison.OrdinalIgnoreCase))
        {
          objects.SetSelected(i, true);
          return;
        }
      }
    }
  }
}
