using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// What the data export's table page (005) uses of the object picker: several chosen objects (given as objects, as
  /// names, or as lists of names by object type), the first of them and their count, and the settings of the page.
  /// </summary>
  public partial class TableDestinationControl
  {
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
