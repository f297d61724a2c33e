using System;
using System.IO;
using System.IO.BinarySerialization;

namespace Devart.Shell
{
  /// <summary>
  /// Reads and writes the values of the shell's binary caches (service registry, IoC container,
  /// image repository) in the little-endian format of <see cref="BinStream"/>. Each Read must be
  /// matched by the Write of the same kind.
  /// </summary>
  public static class StreamHelper
  {
    /// <summary>Writes the low 16 bits.</summary>
    public static void WriteShort(this Stream stream, int value)
    {
      BinStream.Write(stream, value);
    }

    public static int ReadShort(this Stream stream)
    {
      return BinStream.ReadUInt16(stream);
    }

    public static void WriteInt(this Stream stream, int value)
    {
      BinStream.WriteLong(stream, value);
    }

    public static int ReadInt(this Stream stream)
    {
      return BinStream.ReadInt(stream);
    }

    /// <summary>Writes the string as 16-bit length and UTF-16 characters; null is written as empty.</summary>
    public static void WriteString(this Stream stream, string value)
    {
      BinStream.Write(stream, value);
    }

    public static string ReadString(this Stream stream)
    {
      return BinStream.ReadString(stream);
    }

    public static void WriteBool(this Stream stream, bool value)
    {
      BinStream.Write(stream, value);
    }

    public static bool ReadBool(this Stream stream)
    {
      return BinStream.ReadBool(stream);
    }

    public static void WriteValue(this Stream stream, int value)
    {
      BinStream.WriteLong(stream, value);
    }

    public static void WriteValue(this Stream stream, Guid value)
    {
      BinStream.Write(stream, value);
    }

    /// <summary>Writes the whole content of data with its length in front; null is written as empty.</summary>
    public static void WriteValue(this Stream stream, Stream data)
    {
      BinStream.Write(stream, data);
    }

    public static Guid ReadGuid(this Stream stream)
    {
      return BinStream.ReadGuid(stream);
    }

    /// <summary>Reads a block written by WriteValue(Stream); null for an empty block.</summary>
    public static MemoryStream ReadMemoryStream(this Stream stream)
    {
      return BinStream.ReadMemoryStream(stream);
    }
  }
}
