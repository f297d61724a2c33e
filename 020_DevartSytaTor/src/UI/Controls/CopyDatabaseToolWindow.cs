using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.SytaTor.SchemaTools.CopyDatabase.Automation;

namespace Devart.SytaTor.UI.Controls
{
  /// <summary>The Copy Database tool window: its id, under which the window service finds it.</summary>
  internal static class CopyDatabaseToolWindow
  {
    public static readonly Guid Id = new Guid("3F0C7C4E-5B1E-4C55-9D7E-2A6A3E1D8B41");
  }

  /// <summary>
  /// The control of the Copy Database tool window: the copy it prepares (source and target connections and one item per
  /// source database, copied under its own name), as the module's Copy Database command fills it.
  /// </summary>
  internal class CopyDatabaseUIForm : UserControl
  {
    public CopyDatabasesAutomationModel Model { get; } = new CopyDatabasesAutomationModel();

    public void SetSourceConnection(IDataConnection connection, IEnumerable<string> databases)
    {
      Model.SourceConnection = connection?.ConnectionSupport;
      Model.Items.Clear();
      foreach (string database in databases)
        Model.Items.Add(new CopyDatabaseItemModel { SourceDatabase = database, TargetDatabase = database });
    }

    public void SetTargetConnection(IDataConnection connection)
    {
      Model.TargetConnection = connection?.ConnectionSupport;
    }
  }
}
