using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Devart.SytaTor
{
  public delegate void ConnectionEventHandler(object sender, IDataConnection connection);
}

namespace Devart.SytaTor.Integration
{
  /// <summary>The types of the host's own assemblies (SSMS's SQL Studio SDK, SFC), reached by name.</summary>
  internal static class AddinUtils
  {
    /// <summary>The loaded assembly of that simple name; null, or an error where throwOnError, when none is loaded.</summary>
    public static Assembly GetAssembly(string name, bool throwOnError)
    {
      Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
      if (assembly == null && throwOnError)
        throw new FileNotFoundException("The host's assembly is not loaded.", name);
      return assembly;
    }

    public static Type CreateType(string assemblyName, string typeName) => GetAssembly(assemblyName, true).GetType(typeName, true);
  }
}

namespace Devart.SytaTor.Integration.Interfaces
{
  /// <summary>The object explorer as the add-in sees it (Ssms/ObjectExplorerHelper, the explorer service in the host).</summary>
  public interface IObjectExplorerHelper
  {
    System.Windows.Forms.TreeView GetObjectExplorerTree();
  }

  /// <summary>The kind of an object explorer's node, by the path of its URN.</summary>
  public enum NodeType
  {
    UNKNOWN, SERVER, DATABASES, SYSTEM_DATABASES, DATABASE, TABLES, TABLE, COLUMN, VIEWS, VIEW, UDFS, UDF, PROCEDURES,
    PROCEDURE, USER, ROLE, INDEX, PROGRAMMABILITY
  }
}
