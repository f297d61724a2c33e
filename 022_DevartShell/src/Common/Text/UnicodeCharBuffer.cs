using System;
using System.Runtime.InteropServices;

namespace Devart.Shell.Common.Text
{
  /// <summary>
  /// Holds consecutive null-terminated strings of UTF-16 characters. offset marks where the next
  /// read or write starts (in characters).
  /// </summary>
  public class UnicodeCharBuffer : CharBuffer
  {
    internal char[] buffer;
    internal int offset;

    public UnicodeCharBuffer(int size)
    {
      this.buffer = new char[size];
    }

    public override IntPtr AllocCoTaskMem()
    {
      // The caller owns the returned memory and must release it with Marshal.FreeCoTaskMem.
      IntPtr nativeBuffer = Marshal.AllocCoTaskMem(this.buffer.Length * 2);
      Marshal.Copy(this.buffer, 0, nativeBuffer, this.buffer.Length);
      return nativeBuffer;
    }

    public override string GetString()
    {
      int iEnd = this.offset;
      while ((iEnd < this.buffer.Length) && (this.buffer[iEnd] != 0))
        iEnd++;

      string s = new string(this.buffer, this.offset, iEnd - this.offset);

      // Skip past the end of the string
      if (iEnd < this.buffer.Length)
        iEnd++;

      this.offset = iEnd;
      return s;
    }

    public override void PutCoTaskMem(IntPtr ptr)
    {
      // Overwrites the whole buffer and rewinds, so the next read starts from the beginning.
      Marshal.Copy(ptr, this.buffer, 0, this.buffer.Length);
      this.offset = 0;
    }

    public override void PutString(string s)
    {
      // The string is truncated to the space left, as in AnsiCharBuffer.
      int count = Math.Min(s.Length, this.buffer.Length - this.offset);
      s.CopyTo(0, this.buffer, this.offset, count);
      this.offset += count;

      if (this.offset < this.buffer.Length)
        this.buffer[this.offset++] = (char)0;
    }
  }
}
