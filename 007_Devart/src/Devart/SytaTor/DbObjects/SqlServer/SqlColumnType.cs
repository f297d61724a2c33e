using System;
using System.Collections.Generic;
using System.Globalization;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>
  /// A SQL Server data type by its name (int, nvarchar, decimal, datetime2 ...), with the length, precision and scale a
  /// column gives it: what kind of value it holds, the value a script fills in for it, and how a script writes it
  /// (nvarchar(50), nvarchar(max), decimal(10, 2), datetime2(3)). A length of -1 is max. A name the server doesn't
  /// know is a CLR type (hierarchyid, geometry, geography or a user's).
  /// </summary>
  public class SqlColumnType : DbColumnType
  {
    private static readonly HashSet<string> Known = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
      "bigint", "int", "smallint", "tinyint", "bit", "decimal", "numeric", "money", "smallmoney", "float", "real",
      "date", "time", "datetime", "datetime2", "smalldatetime", "datetimeoffset", "char", "varchar", "text", "nchar",
      "nvarchar", "ntext", "binary", "varbinary", "image", "timestamp", "rowversion", "uniqueidentifier", "xml",
      "sql_variant", "sysname"
    };

    public SqlColumnType()
      : base(null)
    {
    }

    public SqlColumnType(string name, int length = 0, int precision = 0, int scale = 0)
      : base(name, length, precision, scale)
    {
    }

    /// <summary>The column of this type, when it belongs to one.</summary>
    public SqlColumn Column { get; set; }

    private string Key => (Name ?? string.Empty).ToLowerInvariant();

    public override bool IsString => Key == "char" || Key == "varchar" || Key == "nchar" || Key == "nvarchar" || Key == "sysname" || IsText;

    /// <summary>A type of Unicode text (nchar, nvarchar, ntext, sysname).</summary>
    public bool IsUnicodeString => Key == "nchar" || Key == "nvarchar" || Key == "ntext" || Key == "sysname";

    public bool IsXml => Key == "xml";

    public bool IsMoney => IsMoneyType(Key);

    /// <summary>float or real, whose values are approximate.</summary>
    public bool IsApproximateNumeric => IsFloatType(Key);

    public override bool IsText => Key == "text" || Key == "ntext";

    public override bool IsBinary => Key == "binary" || Key == "varbinary" || Key == "image" || Key == "timestamp" || Key == "rowversion";

    public override bool IsBlob => IsText || Key == "image" || Key == "xml" || Length == -1;

    public override bool IsNumeric => IsInteger || IsFloat || Key == "decimal" || Key == "numeric" || IsMoneyType(Key);

    public override bool IsInteger => Key == "bigint" || Key == "int" || Key == "smallint" || Key == "tinyint";

    public override bool IsFloat => IsFloatType(Key);

    public override bool IsLogical => Key == "bit";

    public override bool IsDateTime => Key == "date" || Key == "datetime" || Key == "datetime2" || Key == "smalldatetime" || IsDateTimeOffset;

    public override bool IsDateTimeOffset => Key == "datetimeoffset";

    public override bool IsTimeSpan => Key == "time";

    /// <summary>A type the server implements in the CLR, or a user's CLR type.</summary>
    public bool IsClr => !string.IsNullOrEmpty(Name) && !Known.Contains(StripLength(Name));

    public override string DefaultValue
    {
      get
      {
        if (IsNumeric || IsLogical)
          return "0";
        if (Key == "uniqueidentifier")
          return "NEWID()";
        if (IsBinary)
          return "0x";
        return IsString && Key.StartsWith("n", StringComparison.Ordinal) ? "N''" : "''";
      }
    }

    public static bool IsFloatType(string typeName)
    {
      string name = StripLength(typeName);
      return string.Equals(name, "float", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "real", StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsMoneyType(string typeName)
    {
      string name = StripLength(typeName);
      return string.Equals(name, "money", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "smallmoney", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The name of the provider's type (Devart.Data.SqlServer.SqlType, numbered as SqlDbType): int, nvarchar, sql_variant ...</summary>
    public static string GetTypeName(Devart.Data.SqlServer.SqlType type)
    {
      string name = Enum.IsDefined(typeof(Devart.Data.SqlServer.SqlType), type) ? type.ToString() : ((System.Data.SqlDbType)(int)type).ToString();
      return name == "Variant" ? "sql_variant" : name.ToLowerInvariant();
    }

    /// <summary>The type a column or parameter names (nvarchar(50), decimal(10,2), varbinary(max) ...).</summary>
    public static SqlColumnType ToSqlColumnType(string typeString)
    {
      string name = StripLength(typeString);
      SqlColumnType type = new SqlColumnType(name);
      int open = typeString.IndexOf('(');
      if (open < 0)
        return type;
      string[] sizes = typeString.Substring(open + 1).TrimEnd(')', ' ').Split(',');
      if (string.Equals(sizes[0].Trim(), "max", StringComparison.OrdinalIgnoreCase))
        type.Length = -1;
      else if (type.Key == "decimal" || type.Key == "numeric")
      {
        type.Precision = int.Parse(sizes[0], CultureInfo.InvariantCulture);
        if (sizes.Length > 1)
          type.Scale = int.Parse(sizes[1], CultureInfo.InvariantCulture);
      }
      else if (type.Key == "time" || type.Key == "datetime2" || type.Key == "datetimeoffset")
        type.Scale = int.Parse(sizes[0], CultureInfo.InvariantCulture);
      else
        type.Length = int.Parse(sizes[0], CultureInfo.InvariantCulture);
      return type;
    }

    public override string GetTypeString()
    {
      switch (Key)
      {
        case "char":
        case "varchar":
        case "nchar":
        case "nvarchar":
        case "binary":
        case "varbinary":
          if (Name.IndexOf('(') >= 0)
            return Name;
          return Length == -1 ? Name + "(max)" : Length > 0 ? string.Format(CultureInfo.InvariantCulture, "{0}({1})", Name, Length) : Name;
        case "decimal":
        case "numeric":
          return Precision > 0 ? string.Format(CultureInfo.InvariantCulture, "{0}({1}, {2})", Name, Precision, Scale) : Name;
        case "time":
        case "datetime2":
        case "datetimeoffset":
          return Scale > 0 && Scale != 7 ? string.Format(CultureInfo.InvariantCulture, "{0}({1})", Name, Scale) : Name;
        default:
          return Name;
      }
    }

    /// <summary>The type as a script for the server writes it; the options don't change how SQL Server names a type.</summary>
    public string GetTypeString(IServerInformation serverInformation, IOptionGroup options)
    {
      return GetTypeString(serverInformation);
    }

    public static explicit operator SqlColumnType(string typeString)
    {
      return ToSqlColumnType(typeString);
    }

    private static string StripLength(string typeName)
    {
      int open = typeName?.IndexOf('(') ?? -1;
      return (open < 0 ? typeName ?? string.Empty : typeName.Substring(0, open)).Trim();
    }

    /// <summary>geometry and geography.</summary>
    public bool IsSpatial => Key == "geometry" || Key == "geography";
  }
}
