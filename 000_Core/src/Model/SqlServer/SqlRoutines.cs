using System;
using System.Data;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>
  /// A SQL Server stored procedure by its database, schema and name on a connection, as the debugger runs it and
  /// the summaries show it. Its text and parameters are read from the server by the provider's describer.
  /// </summary>
  public partial class SqlProcedure : DbStoredProcedure, IDbProcedure
  {
    public SqlProcedure(IDataConnectionSupport connectionSupport, string database, string schemaName, string name)
      : base("Procedure", name, database, schemaName)
    {
      ConnectionSupport = connectionSupport;
    }

    public override string NameWithSchema => Quote(SchemaName) + "." + Quote(Name);

    public override string FullName => string.IsNullOrEmpty(Owner) ? NameWithSchema : Quote(Owner) + "." + NameWithSchema;

    /// <summary>Created WITH ENCRYPTION: the server keeps no readable text of it.</summary>
    public bool IsEncrypted { get; set; }

    /// <summary>The name that calls it (a stored-procedure command), or EXEC with that name.</summary>
    public string GetCommandText(CommandType commandType)
    {
      return commandType == CommandType.StoredProcedure ? FullName : "EXEC " + FullName;
    }

    public override string GetDdlText(IOptionGroup options) => throw new NotSupportedException();
    public override string GetDropText(IOptionGroup options) => throw new NotSupportedException();
    public override string GetAlterText(IDbObject existing, IOptionGroup options) => throw new NotSupportedException();

    private static string Quote(string name)
    {
      return "[" + name.Replace("]", "]]") + "]";
    }
  }

  /// <summary>A SQL Server function, with the members the debugger and the summaries read.</summary>
  public abstract partial class SqlFunction : DbStoredProcedure
  {
    protected SqlFunction(string name, string database, string schemaName)
      : base("Function", name, database, schemaName)
    {
    }

    /// <summary>The server's type code: FN scalar, IF inline table, TF table, FS/FT/AF from an assembly (CLR).</summary>
    public string FunctionType { get; set; }

    /// <summary>It returns a table (inline, multi-statement or CLR table-valued): it is selected FROM.</summary>
    public bool IsTableType => FunctionType == "IF" || FunctionType == "TF" || FunctionType == "FT";
  }

  /// <summary>What the debugger may run of a routine; a null routine (the other kind, cast with as) may not.</summary>
  public static class SqlObjectExtensions
  {
    /// <summary>A procedure is debugged in its text, which an encrypted one doesn't give.</summary>
    public static bool CanDebug(this SqlProcedure procedure)
    {
      return procedure != null && !procedure.IsEncrypted;
    }

    /// <summary>A function written in T-SQL (not from an assembly) can be run under the debugger.</summary>
    public static bool CanLaunchDebug(this SqlFunction function)
    {
      return function != null && (function.FunctionType == "FN" || function.FunctionType == "IF" || function.FunctionType == "TF");
    }

    /// <summary>A function returning one value (T-SQL or CLR), not a table.</summary>
    public static bool IsScalar(this SqlFunction function)
    {
      return function != null && (function.FunctionType == "FN" || function.FunctionType == "FS");
    }
  }
}
