// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): a command parameter and the
// parameter collection, written from the callers in 025. A name may be given with or without its @ prefix.
using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public class SQLiteParameter : DbParameter
  {
    private DbType dbType = DbType.String;
    private bool dbTypeSet;

    public SQLiteParameter()
    {
    }

    public SQLiteParameter(string parameterName, object value)
    {
      ParameterName = parameterName;
      Value = value;
    }

    public SQLiteParameter(string parameterName, DbType dbType)
    {
      ParameterName = parameterName;
      DbType = dbType;
    }

    public override DbType DbType
    {
      get { return dbType; }
      set
      {
        dbType = value;
        dbTypeSet = true;
      }
    }

    public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

    public override bool IsNullable { get; set; }

    public override string ParameterName { get; set; } = string.Empty;

    public override int Size { get; set; }

    public override string SourceColumn { get; set; } = string.Empty;

    public override bool SourceColumnNullMapping { get; set; }

    public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

    public override object Value { get; set; }

    public override void ResetDbType()
    {
      dbType = DbType.String;
      dbTypeSet = false;
    }

    internal SqliteParameter ToInner()
    {
      SqliteParameter result = new SqliteParameter();
      result.ParameterName = ParameterName;
      if (dbTypeSet)
        result.DbType = dbType;
      if (Size > 0)
        result.Size = Size;
      // SQLite binds NULL for DBNull; a parameter whose value was never set is NULL too.
      result.Value = Value ?? DBNull.Value;
      return result;
    }
  }

  public class SQLiteParameterCollection : DbParameterCollectionBase<SQLiteParameter>
  {
    public SQLiteParameter Add(string parameterName, DbType dbType)
    {
      return Add(new SQLiteParameter(parameterName, dbType));
    }

    public SQLiteParameter AddWithValue(string parameterName, object value)
    {
      return Add(new SQLiteParameter(parameterName, value));
    }
  }
}
