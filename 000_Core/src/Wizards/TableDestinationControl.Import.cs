using System;
using Devart.Shell;

namespace Devart.SytaTor.Wizards
{
  /// <summary>A control where a wizard's page chooses where data goes (a provider's TableDestinationControl).</summary>
  public interface IDestination
  {
    event EventHandler<PropertyChangedEventArgs<DestinationProperty>> PropertyChanged;

    object GetProperty(DestinationProperty property);

    void SetProperty(DestinationProperty property, object value);
  }

  /// <summary>
  /// What the data import's target page uses of the object picker: the target table, chosen from the list or,
  /// where none of the listed tables has the name given (TableName, or Table set as a name), a new table of that name
  /// in the chosen database, which the connection's provider makes; the schema and whether the list shows.
  /// </summary>
  public partial class TableDestinationControl : IDestination
  {
    private string tableName;
    private string schema;

    private object GetTargetProperty(DestinationProperty property)
    {
      switch (property)
      {
        case DestinationProperty.TableName:
          return tableName;
        case DestinationProperty.Schema:
          return schema;
        case DestinationProperty.ShowDatabaseObjectList:
          return objects.Visible;
        default:
          if (objects.SelectedItem is IDbTable selected)
            return selected;
          if (string.IsNullOrEmpty(tableName) || connection == null)
            return null;
          return connection.ConnectionSupport.CreateObjectByType(tableName, false, false, true,
            (string)GetProperty(DestinationProperty.Owner), "Table");
      }
    }

    private void SetTargetProperty(DestinationProperty property, object value)
    {
      switch (property)
      {
        case DestinationProperty.TableName:
          tableName = value as string;
          objects.SelectedIndex = -1;
          break;
        case DestinationProperty.Schema:
          schema = value as string;
          break;
        case DestinationProperty.ShowDatabaseObjectList:
          objects.Visible = (bool)value;
          break;
        default:
          if (value is IDbObject item)
          {
            SetProperty(DestinationProperty.SelectedItem, item);
            tableName = item.Name;
            break;
          }
          tableName = value as string;
          objects.SelectedIndex = -1;
          for (int i = 0; i < objects.Items.Count; i++)
            if (((IDbObject)objects.Items[i]).Name == tableName)
              objects.SelectedIndex = i;
          break;
      }
    }
  }
}
