namespace Devart.SytaTor.DbObjectModels.SqlServer
{
  /// <summary>A SQL Server column's model (part 009): a column, generated always as the row's start or end time or not.</summary>
  public class SqlColumnModel : ColumnModel
  {
    public SqlColumnModel(ObjectModelName name, ILocation location)
      : base(name, location)
    {
    }

    public TemporalColumnType GeneratedAsRow { get; set; }
  }

  /// <summary>How a column of a system-versioned table is generated (GENERATED ALWAYS AS ROW START / END).</summary>
  public enum TemporalColumnType
  {
    None,
    RowStart,
    RowEnd
  }

  /// <summary>How an object is encrypted or signed (ENCRYPTION BY ... / ADD SIGNATURE BY ...).</summary>
  public enum CryptoSpecification
  {
    Certificate,
    AsymmetricKey,
    SymmetricKey,
    Password
  }

  /// <summary>One item of a key's or signature's crypto list: its kind, the password, the certificate or key used.</summary>
  public class CryptoSpecItem
  {
    public CryptoSpecification Specification { get; set; }

    public string Password { get; set; }

    public IDbObjectReference Encryptor { get; set; }
  }

  /// <summary>A promoted path of a selective XML index: its name, XPath, and SQL or XQuery type.</summary>
  public class PromotedNodePathItem
  {
    public bool IsSingleton { get; set; }

    public PromotedNodePathType Type { get; set; }

    public string PathName { get; set; }

    public string NodePath { get; set; }

    public string XsdType { get; set; }

    public int Maxlenght { get; set; }
  }

  public enum PromotedNodePathType
  {
    Sql,
    XQuery
  }

  /// <summary>A word of a full-text stoplist, in its language (LCID).</summary>
  public class SqlFullTextStopword
  {
    public int Language { get; set; }

    public string Word { get; set; }
  }
}
