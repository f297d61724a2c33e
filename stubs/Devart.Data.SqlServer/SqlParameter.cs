// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): a command parameter, its
// collection and the server's type codes, written from the callers in 004, 007 and 011. A parameter is a
// System.Data.SqlClient parameter underneath, so output values come back in it.
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Data.SqlServer.SqlTypes;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  /// <summary>
  /// The server's type codes, numbered as SqlDbType and as the schema table's ProviderType column gives them.
  /// Geography is the code of CLR types (a geography column); Tag marks no valid type.
  /// </summary>
  public enum SqlType
  {
    Tag = -1,
    Binary = 1,
    Char = 3,
    NText = 11,
    UniqueIdentifier = 14,
    Text = 18,
    Timestamp = 19,
    VarBinary = 21,
    Xml = 25,
    Geography = 29,
    Structured = 30,
    Time = 32,
  }

  public class SqlParameter : DbParameter
  {
    public SqlParameter()
      : this(new Client.SqlParameter())
    {
    }

    public SqlParameter(string parameterName, object value)
      : this()
    {
      ParameterName = parameterName;
      Value = value;
    }

    internal SqlParameter(Client.SqlParameter inner)
    {
      Inner = inner;
    }

    internal Client.SqlParameter Inner { get; }

    public SqlType SqlType
    {
      get { return (SqlType)(int)Inner.SqlDbType; }
      set { Inner.SqlDbType = (SqlDbType)(int)value; }
    }

    public override DbType DbType
    {
      get { return Inner.DbType; }
      set { Inner.DbType = value; }
    }

    public override ParameterDirection Direction
    {
      get { return Inner.Direction; }
      set { Inner.Direction = value; }
    }

    public override bool IsNullable
    {
      get { return Inner.IsNullable; }
      set { Inner.IsNullable = value; }
    }

    public override string ParameterName
    {
      get { return Inner.ParameterName; }
      set { Inner.ParameterName = value; }
    }

    public override int Size
    {
      get { return Inner.Size; }
      set { Inner.Size = value; }
    }

    public override string SourceColumn
    {
      get { return Inner.SourceColumn; }
      set { Inner.SourceColumn = value; }
    }

    public override bool SourceColumnNullMapping
    {
      get { return Inner.SourceColumnNullMapping; }
      set { Inner.SourceColumnNullMapping = value; }
    }

    public override DataRowVersion SourceVersion
    {
      get { return Inner.SourceVersion; }
      set { Inner.SourceVersion = value; }
    }

    /// <summary>A value of this provider's SqlTypes is handed on as its plain value, a null one as DBNull.</summary>
    public override object Value
    {
      get { return Inner.Value; }
      set { Inner.Value = SqlTypeConverter.ToClientValue(value); }
    }

    public override void ResetDbType()
    {
      Inner.ResetDbType();
    }
  }

  public class SqlParameterCollection : DbParameterCollectionBase<SqlParameter>
  {
    public SqlParameter Add(string parameterName, object value)
    {
      return Add(new SqlParameter(parameterName, value));
    }
  }
}
