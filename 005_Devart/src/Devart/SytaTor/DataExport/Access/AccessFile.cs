using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.DataExport.Access
{
  /// <summary>
  /// An Access database file: whether it exists, and a new empty one made through the Jet catalog (ADOX), which only
  /// Windows has; elsewhere Create fails with the catalog's error, as the OleDb connection would.
  /// </summary>
  internal class AccessFile
  {
    public static bool Exists(string path)
    {
      return File.Exists(path);
    }

    public void Create(string path)
    {
      Type catalogType = Type.GetTypeFromProgID("ADOX.Catalog");
      if (catalogType == null)
        throw new COMException("ADOX.Catalog is not registered: an Access database can't be created on this machine.");
      object catalog = Activator.CreateInstance(catalogType);
      try
      {
        object connection = catalogType.InvokeMember("Create", System.Reflection.BindingFlags.InvokeMethod, null, catalog,
          new object[] { "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path });
        if (connection != null)
          connection.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, connection, null);
      }
      finally
      {
        Marshal.FinalReleaseComObject(catalog);
      }
    }
  }
}
