using System.Collections.Generic;
using System.Data;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    private static readonly Dictionary<DataTable, List<object>> dataTableReferences = new Dictionary<DataTable, List<object>>();

    /// <summary>Notes that <paramref name="owner"/> holds the table (a summary's rows).</summary>
    public static void AddReferenceToDataTable(DataTable table, object owner)
    {
      lock (dataTableReferences)
      {
        List<object> owners;
        if (!dataTableReferences.TryGetValue(table, out owners))
          dataTableReferences.Add(table, owners = new List<object>());
        owners.Add(owner);
      }
    }

    /// <summary>Notes that <paramref name="owner"/> no longer holds the table; the last owner's release disposes of it.</summary>
    public static void ReleaseDataTable(DataTable table, object owner)
    {
      lock (dataTableReferences)
      {
        List<object> owners;
        if (!dataTableReferences.TryGetValue(table, out owners) || !owners.Remove(owner) || owners.Count > 0)
          return;
        dataTableReferences.Remove(table);
      }
      table.Dispose();
    }
  }
}
