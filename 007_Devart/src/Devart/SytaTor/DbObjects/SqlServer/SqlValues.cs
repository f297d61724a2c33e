using System.IO;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>The base types a sql_variant value can have, as the server numbers them (sys.types' system_type_id).</summary>
  public enum SqlVariantType
  {
    Image = 34, Text = 35, UniqueIdentifier = 36, Date = 40, Time = 41, DateTime2 = 42, DateTimeOffset = 43,
    TinyInt = 48, SmallInt = 52, Int = 56, SmallDateTime = 58, Real = 59, Money = 60, DateTime = 61, Float = 62,
    NText = 99, Bit = 104, Decimal = 106, Numeric = 108, SmallMoney = 122, BigInt = 127, VarBinary = 165,
    VarChar = 167, Binary = 173, Char = 175, Timestamp = 189, NVarChar = 231, NChar = 239, Xml = 241
  }

  /// <summary>
  /// A large value that a script reads from a file on the server (OPENROWSET BULK) rather than holding it: the data
  /// editor and import hand one in for a value kept in a file.
  /// </summary>
  public class LobInfo
  {
    public LobInfo(string filePath)
    {
      FilePath = filePath;
    }

    public string FilePath { get; }
  }

  /// <summary>A large value read as a stream (a text or binary column's data as the provider gives it).</summary>
  public interface IBlobStream
  {
    long Length { get; }

    int Read(byte[] buffer, int offset, int count);
  }

  /// <summary>The connection of a SQL Server backup file read as a database (025's reader): its CLR values come as bytes.</summary>
  public interface ISqlBackupConnectionSupport : IDataConnectionSupport
  {
  }
}
