using System;
using System.Text;
using ConverterRegistry;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using Xunit;

namespace Devart.SqlBackupReader.Tests
{
  public class ColumnValueTests
  {
    /// <summary>
    /// A row's column bytes turned into values by the converters of their types, as the connection's registry holds
    /// them and the row reader asks them (in-row data, no page cache).
    /// </summary>
    [Fact]
    public void ColumnBytesAreReadAsValuesOfTheirTypes()
    {
      var registry = new ConverterRegistry2();

      Assert.Equal(42, Read(registry, SqlType.Int, BitConverter.GetBytes(42)));
      // datetime: 1/300 s ticks since midnight, then days since 1900-01-01.
      byte[] dateTime = new byte[8];
      BitConverter.GetBytes(300 * 3600).CopyTo(dateTime, 0);
      BitConverter.GetBytes(45000).CopyTo(dateTime, 4);
      Assert.Equal(new DateTime(1900, 1, 1).AddDays(45000).AddHours(1), Read(registry, SqlType.Datetime, dateTime));
      // In-row nvarchar: the bytes decoded as UTF-16.
      Assert.Equal("Orders", Read(registry, SqlType.Nvarchar, Encoding.Unicode.GetBytes("Orders")));
      Assert.Null(registry.GetConverter(12345));
    }

    private static object Read(ConverterRegistry2 registry, SqlType type, byte[] bytes)
    {
      var converter = registry.GetConverter((int)type);
      var column = new ColumnInfo("c", (int)type, bytes.Length, 0, 1, 0, 0, 0, converter);
      return converter.ReadWithOptions(new PartitionData(new ByteData(bytes), 0, bytes.Length, 0), column, null);
    }
  }
}
