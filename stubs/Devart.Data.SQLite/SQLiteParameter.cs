// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): a command parameter and the
// parameter collection, written from the callers in 025. A name may be given with or without its @ prefix.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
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

    internal static string BareName(string name)
    {
      return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '$') ? name.Substring(1) : name;
    }
  }

  public class SQLiteParameterCollection : DbParameterCollection
  {
    private readonly List<SQLiteParameter> items = new List<SQLiteParameter>();

    public new SQLiteParameter this[int index]
    {
      get { return items[index]; }
      set { items[index] = value; }
    }

    public new SQLiteParameter this[string parameterName]
    {
      get { return (SQLiteParameter)GetParameter(parameterName); }
      set { SetParameter(parameterName, value); }
    }

    public SQLiteParameter Add(SQLiteParameter parameter)
    {
      items.Add(parameter);
      return parameter;
    }

    public SQLiteParameter Add(string parameterName, DbType dbType)
    {
      return Add(new SQLiteParameter(parameterName, dbType));
    }

    public SQLiteParameter AddWithValue(string parameterName, object value)
    {
      return Add(new SQLiteParameter(parameterName, value));
    }

    public override int Count
    {
      get { return items.Count; }
    }

    public override object SyncRoot
    {
      get { return ((ICollection)items).SyncRoot; }
    }

    public override bool IsFixedSize
    {
      get { return false; }
    }

    public override bool IsReadOnly
    {
      get { return false; }
    }

    public override bool IsSynchronized
    {
      get { return false; }
    }

    public override int Add(object value)
    {
      items.Add((SQLiteParameter)value);
      return items.Count - 1;
    }

    public override void AddRange(Array values)
    {
      foreach (object value in values)
        Add(value);
    }

    public override void Clear()
    {
      items.Clear();
    }

    public override bool Contains(object value)
    {
      return items.Contains(value as SQLiteParameter);
    }

    public override bool Contains(string value)
    {
      return IndexOf(value) >= 0;
    }

    public override void CopyTo(Array array, int index)
    {
      ((ICollection)items).CopyTo(array, index);
    }

    public override IEnumerator GetEnumerator()
    {
      return items.GetEnumerator();
    }

    public override int IndexOf(object value)
    {
      return items.IndexOf(value as SQLiteParameter);
    }

    public override int IndexOf(string parameterName)
    {
      string name = SQLiteParameter.BareName(parameterName);
      return items.FindIndex(p => string.Equals(SQLiteParameter.BareName(p.ParameterName), name, StringComparison.OrdinalIgnoreCase));
    }

    public override void Insert(int index, object value)
    {
      items.Insert(index, (SQLiteParameter)value);
    }

    public override void Remove(object value)
    {
      items.Remove(value as SQLiteParameter);
    }

    public override void RemoveAt(int index)
    {
      items.RemoveAt(index);
    }

    public override void RemoveAt(string parameterName)
    {
      items.RemoveAt(CheckedIndexOf(parameterName));
    }

    protected override DbParameter GetParameter(int index)
    {
      return items[index];
    }

    protected override DbParameter GetParameter(string parameterName)
    {
      return items[CheckedIndexOf(parameterName)];
    }

    protected override void SetParameter(int index, DbParameter value)
    {
      items[index] = (SQLiteParameter)value;
    }

    protected override void SetParameter(string parameterName, DbParameter value)
    {
      items[CheckedIndexOf(parameterName)] = (SQLiteParameter)value;
    }

    private int CheckedIndexOf(string parameterName)
    {
      int index = IndexOf(parameterName);
      if (index < 0)
        throw new IndexOutOfRangeException("No parameter named '" + parameterName + "'.");
      return index;
    }
  }
}
