namespace Devart.SytaTor
{
  /// <summary>Shorter forms of the name converter's and server information's members that the script and DML generators call.</summary>
  public static class ModelExtensions006
  {
    /// <summary>The name as a script writes it, quoted where the server needs it (the SQL Server script builder).</summary>
    public static string Validate(this ISchemaObjectNameConverter converter, string name)
    {
      return converter.Validate(name, ValidateOptions.NoneValidateOption);
    }

    /// <summary>A property of the server (the SQL Server DML generator asks for IsSqlAzure with no arguments).</summary>
    public static object GetProperty(this IServerInformation serverInformation, string name, params object[] args)
    {
      return serverInformation.GetProperty(name);
    }

    /// <summary>A property of the server as a value of its type (Delimiter, AnsiQuotes ...; the DDL generator).</summary>
    public static T GetProperty<T>(this IServerInformation serverInformation, string name)
    {
      return (T)serverInformation.GetProperty(name);
    }
  }
}
