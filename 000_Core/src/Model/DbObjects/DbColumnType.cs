namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// A column's data type (parts 005, 006, 007): the server's type name with its length, precision and scale. What the
  /// name means (string, number, date ...) and how it is written are the server's: the SQL Server type of 007 says.
  /// </summary>
  public abstract class DbColumnType : IDbColumnType, System.ICloneable
  {
    protected DbColumnType(string name, int length = 0, int? precision = null, int? scale = null)
    {
      Name = name;
      Length = length;
      Precision = precision;
      Scale = scale;
    }

    public string Name { get; set; }

    /// <summary>The length (-1: max); precision and scale are null where the type has none.</summary>
    public int Length { get; set; }

    public int? Precision { get; set; }

    public int? Scale { get; set; }

    int IDbColumnType.Precision => Precision ?? 0;

    int IDbColumnType.Scale => Scale ?? 0;

    public abstract bool IsString { get; }

    public abstract bool IsText { get; }

    public abstract bool IsBinary { get; }

    public abstract bool IsBlob { get; }

    public abstract bool IsNumeric { get; }

    public abstract bool IsInteger { get; }

    public abstract bool IsFloat { get; }

    public abstract bool IsLogical { get; }

    public abstract bool IsDateTime { get; }

    public abstract bool IsDateTimeOffset { get; }

    public abstract bool IsTimeSpan { get; }

    /// <summary>The value a script fills in for a column of this type when it has none (0, '', ...).</summary>
    public abstract string DefaultValue { get; }

    /// <summary>The type as a script writes it (nvarchar(50), decimal(10, 2) ...).</summary>
    public abstract string GetTypeString();

    public virtual string GetTypeString(IServerInformation serverInformation)
    {
      return GetTypeString();
    }

    public virtual string GetDisplayString()
    {
      return GetTypeString();
    }

    public virtual bool IsWider(IDbColumnType other)
    {
      return Length > other.Length || (Precision ?? 0) > other.Precision || (Scale ?? 0) > other.Scale;
    }

    public static explicit operator string(DbColumnType type)
    {
      return type?.GetTypeString();
    }

    public override string ToString()
    {
      return GetTypeString();
    }

    /// <summary>A copy of the type with its own name and sizes (the provider's type map hands out copies).</summary>
    public object Clone()
    {
      return MemberwiseClone();
    }
  }
}
