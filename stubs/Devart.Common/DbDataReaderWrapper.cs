// Stand-in for Devart.Common (the maker's common core of its data providers, not served): a DbDataReaderBase
// that hands every call on to another ADO.NET reader. The readers of stubs/Devart.Data.SqlServer and
// stubs/Devart.Data.SQLite are this over the served providers' readers.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
  /// <summary>
  /// Passes every reader call on to the wrapped ADO.NET reader and keeps only two flags itself:
  /// Read sets the row flag from the inner Read and EndOfData to its opposite, and NextResult
  /// clears the row flag and sets EndOfData when no further result exists; HasRows asks the inner
  /// reader instead of the base's EndOfData test.
  /// </summary>
  public class DbDataReaderWrapper : DbDataReaderBase
  {
    private bool endOfData;
    private bool onRow;

    public DbDataReaderWrapper(DbDataReader inner, CommandBehavior behavior)
      : base(behavior)
    {
      Inner = inner;
    }

    protected DbDataReader Inner { get; }

    public override bool EndOfData => endOfData;
    protected override bool IsValidRow => onRow;
    public override bool HasRows => Inner.HasRows;
    public override object this[int ordinal] => Inner[ordinal];
    public override object this[string name] => Inner[name];
    public override int Depth => Inner.Depth;
    public override int FieldCount => Inner.FieldCount;
    public override bool IsClosed => Inner.IsClosed;
    public override int RecordsAffected => Inner.RecordsAffected;

    public override bool Read()
    {
      onRow = Inner.Read();
      endOfData = !onRow;
      return onRow;
    }

    public override bool NextResult()
    {
      onRow = false;
      endOfData = !Inner.NextResult();
      return !endOfData;
    }

    public override void Close() => Inner.Close();
    public override DataTable GetSchemaTable() => Inner.GetSchemaTable();
    public override string GetName(int ordinal) => Inner.GetName(ordinal);
    public override int GetOrdinal(string name) => Inner.GetOrdinal(name);
    public override string GetDataTypeName(int ordinal) => Inner.GetDataTypeName(ordinal);
    public override Type GetFieldType(int ordinal) => Inner.GetFieldType(ordinal);
    public override bool IsDBNull(int ordinal) => Inner.IsDBNull(ordinal);
    public override object GetValue(int ordinal) => Inner.GetValue(ordinal);
    public override int GetValues(object[] values) => Inner.GetValues(values);
    public override bool GetBoolean(int ordinal) => Inner.GetBoolean(ordinal);
    public override byte GetByte(int ordinal) => Inner.GetByte(ordinal);
    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => Inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
    public override char GetChar(int ordinal) => Inner.GetChar(ordinal);
    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => Inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    public override DateTime GetDateTime(int ordinal) => Inner.GetDateTime(ordinal);
    public override decimal GetDecimal(int ordinal) => Inner.GetDecimal(ordinal);
    public override double GetDouble(int ordinal) => Inner.GetDouble(ordinal);
    public override float GetFloat(int ordinal) => Inner.GetFloat(ordinal);
    public override Guid GetGuid(int ordinal) => Inner.GetGuid(ordinal);
    public override short GetInt16(int ordinal) => Inner.GetInt16(ordinal);
    public override int GetInt32(int ordinal) => Inner.GetInt32(ordinal);
    public override long GetInt64(int ordinal) => Inner.GetInt64(ordinal);
    public override string GetString(int ordinal) => Inner.GetString(ordinal);

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        Inner.Dispose();
      base.Dispose(disposing);
    }
  }
}
