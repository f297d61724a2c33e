/*
 * Reads and writes primitive values in little-endian binary form, each Write overload paired with
 * a Read method that expects the same layout. Strings are a two-byte character count followed by
 * UTF-16 code units, and streams carry a four-byte length prefix. Guids are copied byte for byte
 * from their marshaled structure form.
 */
using System;
using System.Text;
using System.IO;
using Encoding = System.Text.Encoding;

namespace System.IO.BinarySerialization {
  internal class BinStream {
    public static void Write(Stream stream, object data) {
      // Marshals the struct into unmanaged memory and copies out its Marshal.SizeOf bytes; Read
      // reverses this, so both sides must use the same type layout.
      int len = System.Runtime.InteropServices.Marshal.SizeOf(data);
      IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(len);

      try {
        System.Runtime.InteropServices.Marshal.StructureToPtr(data, ptr, false);
        byte[] buf = new byte[len];

        for (int i = 0; i < len; i++) {
          buf[i] = System.Runtime.InteropServices.Marshal.ReadByte(ptr, i);
        }

        stream.Write(buf, 0, len);
      }
      finally {
        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
      }
    }

    public static object Read(Stream stream, Type type) {
      int len = System.Runtime.InteropServices.Marshal.SizeOf(type);
      byte[] buf = new byte[len];
      stream.Read(buf, 0, len);

      IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(len);
      for (int i = 0; i < len; i++) {
        System.Runtime.InteropServices.Marshal.WriteByte(ptr, i, buf[i]);
      }
      object res = System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, type);
      System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
      return res;
    }

    // Stream
    public static void Write(Stream stream, Stream data) {
      // Null and empty streams both write only a zero length, and ReadMemoryStream returns null
      // for zero, so an empty stream reads back as null.
      int len = data == null ? 0 : (int) data.Length;
      WriteLong(stream, len);
      if (len != 0) {
        byte[] buf = new byte[len];
        data.Seek(0, SeekOrigin.Begin);
        data.Read(buf, 0, len);
        stream.Write(buf, 0, len);
      }
    }

    public static MemoryStream ReadMemoryStream(Stream stream) {
      int len = ReadInt(stream);
      if (len == 0) return null;

      byte[] buf = new byte[len];
      stream.Read(buf, 0, len);
      // Passing false makes the returned MemoryStream read-only.
      return new MemoryStream(buf, false);
    }

    public static int SizeOfMemoryStream(Stream stream) {
      return sizeof(int) + (int) stream.Length;
    }

    // byte
    public static void Write(Stream stream, byte data) {
      stream.WriteByte(data);
    }

    public static byte ReadByte(Stream stream) {
      return (byte) stream.ReadByte();
    }

    // Word
    public static void Write(Stream stream, int data) {
      // Only the low 16 bits are written: 0x12345 becomes bytes 0x45, 0x23, and ReadUInt16 returns
      // 0x2345. An int needs WriteLong to keep all four bytes.
      byte[] buf = new byte[2];
      buf[0] = (byte) ((data) & 0xFF);
      buf[1] = (byte) ((data >> 8) & 0xFF);
      stream.Write(buf, 0, 2);
    }

    public static int ReadUInt16(Stream stream) {
      return stream.ReadByte() | (stream.ReadByte() << 8);
    }

    // Integer
    public static void WriteLong(Stream stream, int data) {
      byte[] buf = new byte[4];
      buf[0] = (byte) ((data) & 0xFF);
      data >>= 8;
      buf[1] = (byte) ((data) & 0xFF);
      data >>= 8;
      buf[2] = (byte) ((data) & 0xFF);
      data >>= 8;
      buf[3] = (byte) ((data) & 0xFF);
      stream.Write(buf, 0, 4);
    }

    public static int ReadInt(Stream stream) {
      return stream.ReadByte() | (stream.ReadByte() << 8) | (stream.ReadByte() << 16) | (stream.ReadByte() << 24);
    }

    // bool
    public static void Write(Stream stream, bool data) {
      stream.WriteByte(data ? (byte) 1 : (byte) 0);
    }

    public static bool ReadBool(Stream stream) {
      return stream.ReadByte() != 0;
    }

    // Type
    public static void Write(Stream stream, Type data) {
      BinStream.Write(stream, data.AssemblyQualifiedName);
    }

    /// <summary>
    /// Type.GetType returns null when the stored name cannot be resolved.
    /// </summary>
    public static Type ReadType(Stream stream) {
      return Type.GetType(BinStream.ReadString(stream));
    }

    // string
    public static void Write(Stream stream, string data) {
      if (data == null)
        data = String.Empty;

      char[] chars = data.ToCharArray();
      int len = chars.Length;
      if (len > 0xFFFF)
        throw new ArgumentOutOfRangeException("data");
      // Example: "AB" is written as 02 00 41 00 42 00, with the count and each code unit low byte
      // first, which Encoding.Unicode decodes on read.
      stream.WriteByte((byte) (len));
      stream.WriteByte((byte) (len >> 8));
      foreach (char c in chars) {
        stream.WriteByte((byte) (c & 0xFF));
        stream.WriteByte((byte) (c >> 8));
      }
    }

    public static string ReadString(Stream stream) {
      // At end of stream the first ReadByte returns -1, and OR-ing -1 with anything stays -1, so
      // the check below returns an empty string.
      int len = stream.ReadByte() | (stream.ReadByte() << 8);
      if (len < 0)
        return String.Empty;
      byte[] buf = new byte[len * 2];
      stream.Read(buf, 0, buf.Length);
      return Encoding.Unicode.GetString(buf);
    }

    // GUID
    public static void Write(Stream stream, Guid data) {
      BinStream.Write(stream, (object) data);
    }

    public static Guid ReadGuid(Stream stream) {
      return (Guid) BinStream.Read(stream, typeof(Guid));
    }
  }
}
