using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using AllocationBitmaps;
using BackupFormat;
using BlockTags;
using ChannelRecords;
using DataPages;
using Devart.SqlBackupReader;
using ExtendedDescriptors;
using PageAddresses;
using ProtocolFrames;
using SessionRecords;
using ShortPairs;
using SqlBackupSetLoading;
using StreamHeaders;
using StreamKinds;
using Xunit;

namespace Devart.SqlBackupReader.Tests
{
  public class BackupSetTests : IDisposable
  {
    private readonly string folder = Path.Combine(Path.GetTempPath(), "backup-tests-" + Guid.NewGuid().ToString("N"));

    public BackupSetTests() => Directory.CreateDirectory(folder);

    public void Dispose() => Directory.Delete(folder, true);

    [Fact]
    public void FileTooShortOrOfAnotherFormatIsReportedAsNoBackup()
    {
      string shortFile = Write("short.bak", new byte[10]);
      byte[] sqlite = new byte[4096];
      Encoding.ASCII.GetBytes("SQLite format 3\0").CopyTo(sqlite, 0);
      string otherFile = Write("other.bak", sqlite);

      var errors = new List<Exception>();
      Assert.Null(BackupSetBuilder.ReadBackupSets(new[] { shortFile, otherFile }, null, (sender, e) => errors.Add(e.GetException())));

      Assert.Equal(new[] { shortFile, otherFile }, errors.Cast<MtfStructureException>().Select(e => e.FileName));
      Assert.Equal("Cannot read backup file '" + shortFile + "'", errors[0].Message);
    }

    /// <summary>
    /// A backup file made of the format's own structures: the tape block, the set block with the session's names and id,
    /// and the log block whose catalog stream holds the set's descriptor.
    /// </summary>
    [Fact]
    public void BackupSetIsListedFromItsTapeFormatBlocks()
    {
      Guid session = Guid.NewGuid();
      var file = new List<byte>();
      file.AddRange(Block(new byte[Marshal.SizeOf(typeof(BlockHeader))], BlockFormatter.TapeTag));

      byte[] set = Strings(Marshal.SizeOf(typeof(SessionHeader)), typeof(SessionHeader), "SessionName", "Sales backup", "UserName", "sa", "Endpoint", "");
      Put(set, typeof(SessionHeader), "SessionId", session);
      file.AddRange(Block(set, BlockFormatter.SetTag));

      byte[] descriptor = Strings(Marshal.SizeOf(typeof(ExtendedDescriptor)), typeof(ExtendedDescriptor), "Title", "Sales", "Subtitle", "SERVER1");
      Put(descriptor, typeof(ExtendedDescriptor), "Owner.Signature", BlockFormatter.ParseFourCc("SCIN"));
      Put(descriptor, typeof(ExtendedDescriptor), "Owner.Version", (uint)descriptor.Length);
      Put(descriptor, typeof(ExtendedDescriptor), "Latency", 0x0B000000u);
      Put(descriptor, typeof(ExtendedDescriptor), "Code", (byte)110);
      Put(descriptor, typeof(ExtendedDescriptor), "BodyHash", new byte[] { 31, 160, 222, 167, 173 });
      Put(descriptor, typeof(ExtendedDescriptor), "Info.BackupTypeCode", (byte)'D');
      Put(descriptor, typeof(ExtendedDescriptor), "Info.CollationId", 53256);
      file.AddRange(Block(new byte[Marshal.SizeOf(typeof(BlockHeader))], BlockFormatter.LogTag, descriptor));

      SqlBackupSet backup = Assert.Single(BackupSetBuilder.ReadBackupSets(new[] { Write("sales.bak", file.ToArray()) }, null, null));
      Assert.Equal(session, backup.ID);
      Assert.Equal("Sales backup", backup.Name);
      Assert.Equal("Sales", backup.DatabaseName);
      Assert.Equal("SERVER1", backup.ServerName);
      Assert.Equal(BackupType.Database, backup.BackupType);
      Assert.Equal(SqlServerVersion.SqlServer2012, backup.ServerVersion);
      Assert.Equal("11.00.0000", backup.ServerVersionString);
      Assert.Equal(110, backup.CompatibilityLevel);
      Assert.Equal(53256, backup.Collation);
      Assert.Equal(new DateTime(2024, 3, 15, 10, 30, 45), backup.Date);
      // No data block gave the database's boot page, so the set can't be opened as a connection.
      Assert.False(backup.IsComplete);
      using (var connection = new SqlBackupConnection { BackupSet = backup })
      {
        Assert.Equal("Invalid connection parameters.", Assert.Throws<InvalidOperationException>(() => connection.Open()).Message);
        Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
      }
    }

    /// <summary>
    /// An IAM page: its slot 0 holds the header with the first page of the range it maps, its slot 1 the bitmap of
    /// the range's allocated pages; one page is yielded for each set bit.
    /// </summary>
    [Fact]
    public void IamPageYieldsThePagesOfTheSetBitsOfItsBitmap()
    {
      byte[] page = new byte[8192];
      Put(page, typeof(ChannelRecord), "Scale", (short)2);
      byte[] frame = new byte[Marshal.SizeOf(typeof(ProtocolFrame))];
      Put(frame, typeof(ProtocolFrame), "Origin.fileId", (short)1);
      Put(frame, typeof(ProtocolFrame), "Origin.pageId", 16);
      frame.CopyTo(page, 96);
      byte[] bitmap = { 0, 0, 0, 0, 0x05, 0x00, 0x80 };
      Put(bitmap, typeof(ShortPair), "High", (short)bitmap.Length);
      bitmap.CopyTo(page, 96 + frame.Length);
      BitConverter.GetBytes((ushort)96).CopyTo(page, 8190);
      BitConverter.GetBytes((ushort)(96 + frame.Length)).CopyTo(page, 8188);

      var pages = new List<PageAddress>();
      var allocated = new AllocationBitEnumerator(new DataPage(page));
      while (allocated.MoveNext())
        pages.Add(allocated.Current);
      Assert.Equal(new[] { new PageAddress(1, 16), new PageAddress(1, 18), new PageAddress(1, 39) }, pages);
    }

    private string Write(string name, byte[] content)
    {
      string path = Path.Combine(folder, name);
      File.WriteAllBytes(path, content);
      return path;
    }

    /// <summary>
    /// A block: its header (the start of <paramref name="fixedPart"/>) gives its tag and the offset of its streams; the
    /// streams follow, each with its stream header and aligned to 4 bytes, the last one the pad stream.
    /// </summary>
    private static byte[] Block(byte[] fixedPart, uint tag, byte[] catalog = null)
    {
      byte[] start = Align(fixedPart);
      Put(start, typeof(BlockHeader), "Signature", tag);
      Put(start, typeof(BlockHeader), "Version", (ushort)start.Length);
      var block = new List<byte>(start);
      if (catalog != null)
        block.AddRange(Stream(StreamKind.CatalogInfo, catalog));
      block.AddRange(Stream(StreamKind.Pad, new byte[0]));
      return block.ToArray();
    }

    private static byte[] Stream(uint kind, byte[] data)
    {
      byte[] header = new byte[Marshal.SizeOf(typeof(StreamHeader))];
      Put(header, typeof(StreamHeader), "Signature", kind);
      Put(header, typeof(StreamHeader), "Length", (ulong)data.Length);
      return Align(header.Concat(data).ToArray());
    }

    /// <summary>
    /// A structure of <paramref name="size"/> bytes followed by Unicode strings, each named by a (length, offset) field.
    /// </summary>
    private static byte[] Strings(int size, Type type, params string[] fieldsAndValues)
    {
      var bytes = new List<byte>(new byte[size]);
      var refs = new List<(string, int, int)>();
      for (int i = 0; i < fieldsAndValues.Length; i += 2)
      {
        byte[] text = Encoding.Unicode.GetBytes(fieldsAndValues[i + 1]);
        refs.Add((fieldsAndValues[i], text.Length, bytes.Count));
        bytes.AddRange(text);
      }
      byte[] result = bytes.ToArray();
      foreach (var (field, length, offset) in refs)
      {
        Put(result, type, field + ".Major", (ushort)length);
        Put(result, type, field + ".Minor", (ushort)offset);
      }
      return result;
    }

    private static byte[] Align(byte[] bytes) => bytes.Concat(new byte[(4 - bytes.Length % 4) % 4]).ToArray();

    /// <summary>Writes a value at the offset of a (nested) field of a marshalled structure.</summary>
    private static void Put(byte[] target, Type type, string path, object value)
    {
      int at = 0;
      foreach (string name in path.Split('.'))
      {
        at += (int)Marshal.OffsetOf(type, name);
        type = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FieldType;
      }
      byte[] bytes = value is Guid guid ? guid.ToByteArray() : value is byte[] raw ? raw : value is byte b ? new[] { b }
        : (byte[])typeof(BitConverter).GetMethod("GetBytes", new[] { value.GetType() }).Invoke(null, new[] { value });
      Buffer.BlockCopy(bytes, 0, target, at, bytes.Length);
    }
  }
}
