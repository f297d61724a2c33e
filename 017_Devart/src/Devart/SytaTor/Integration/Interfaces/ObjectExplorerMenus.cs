using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration.Interfaces
{
  /// <summary>Gives whether a menu item is enabled and visible, asked each time its menu is about to show.</summary>
  public delegate void UpdateMenuEventHandler(out bool enable, out bool visible);

  /// <summary>An item of the object explorer's context menus (Ssms/MenuItemBase).</summary>
  public interface IDbExplorerMenuItem
  {
    string Name { get; }
  }

  /// <summary>
  /// Adds the add-in's items to the object explorer's context menus of a kind of node (Ssms/ObjectExplorerMenuHandler):
  /// items are added before Start, which attaches them to each node's menu as it is first selected.
  /// </summary>
  [Guid("64A12199-750E-4B24-A1F3-DC5C1BB26CCB")]
  public interface IObjectExplorerMenuHandler
  {
    IDbExplorerMenuItem AddMenuItem(object cmd, NodeType nodeType);

    IDbExplorerMenuItem AddSubMenuItem(IDbExplorerMenuItem item, object cmd);

    IDbExplorerMenuItem AddMenuItem(string text, Image icon, NodeType nodeType, EventHandler handler, UpdateMenuEventHandler updateTextHandler);

    IDbExplorerMenuItem AddSubMenuItem(IDbExplorerMenuItem item, string text, Image icon, EventHandler handler, UpdateMenuEventHandler updateTextHandler);

    void AddSeparator(IDbExplorerMenuItem item);

    void RemoveSubMenuItems(IDbExplorerMenuItem item);

    void Start();
  }

  /// <summary>Puts the marks (INodeExtension) on the object explorer's nodes (Ssms/ObjectExplorerNodeExtensionManager).</summary>
  [Guid("4B516C07-14A0-4548-8F89-F7559089FD1E")]
  public interface IObjectExplorerNodeExtensionManager
  {
    void AddExtension(INodeExtension ext);

    void RemoveExtension(INodeExtension ext);

    INodeExtension FindExtension(string urn);

    void Clear();

    void BeginUpdate();

    void EndUpdate();
  }
}

namespace Devart.SytaTor
{
  /// <summary>Whether two connection strings sign in to the same server as the same login (asked from the SQL provider's container).</summary>
  public interface IConnectionStringComparer
  {
    bool CompareLogins(string connectionString1, string connectionString2, string database);
  }

  /// <summary>
  /// SQL Server's connection strings: the same server (data source) and the same login (Windows authentication on
  /// both, or the same user); where a database is given, both are on it. One that can't be read throws
  /// InvalidConnectionStringException.
  /// </summary>
  internal class SqlConnectionStringComparer : IConnectionStringComparer
  {
    public bool CompareLogins(string connectionString1, string connectionString2, string database)
    {
      SqlConnectionStringBuilder first = Parse(connectionString1), second = Parse(connectionString2);
      if (!string.Equals(first.DataSource, second.DataSource, StringComparison.OrdinalIgnoreCase) || first.IntegratedSecurity != second.IntegratedSecurity)
        return false;
      if (!first.IntegratedSecurity && !string.Equals(first.UserID, second.UserID, StringComparison.OrdinalIgnoreCase))
        return false;
      return database == null
        || string.Equals(first.InitialCatalog, database, StringComparison.OrdinalIgnoreCase) && string.Equals(second.InitialCatalog, database, StringComparison.OrdinalIgnoreCase);
    }

    private static SqlConnectionStringBuilder Parse(string connectionString)
    {
      try
      {
        return new SqlConnectionStringBuilder(connectionString ?? string.Empty);
      }
      catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidOperationException)
      {
        throw new InvalidConnectionStringException(ex.Message, ex);
      }
    }
  }
}
