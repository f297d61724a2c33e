/*
 * Moves strings between managed code and COM task memory through a fixed-size buffer. CreateBuffer
 * chooses the ANSI byte buffer when the platform's default char size is 1, and the Unicode variant
 * otherwise. AnsiCharBuffer keeps a byte array and a cursor, offset. PutString appends
 * null-terminated strings at the cursor, and GetString reads them back in the same order. The
 * CoTaskMem methods copy the whole buffer to or from native memory.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell.Common.Text
{
  /// <summary>
  /// CharBuffer objects are expected to be Marshalled as char[]. It will keep track of the  
  /// currentPosition relative to the beginning.
  /// </summary>
  public abstract class CharBuffer
  {
    public abstract IntPtr AllocCoTaskMem(); 
    public abstract void PutCoTaskMem(IntPtr ptr);
    public abstract string GetString();
    public abstract void PutString(string s);

    protected CharBuffer() { }

    public static CharBuffer CreateBuffer(int size)
    {
      if (Marshal.SystemDefaultCharSize == 1)
        return new AnsiCharBuffer(size);
      else
        return new UnicodeCharBuffer(size);
    }
  }

  public class AnsiCharBuffer : CharBuffer
  {
    internal byte[] buffer;
    internal int offset;

    public AnsiCharBuffer(int size)
    {
      this.buffer = new byte[size];
    }

    /// <summary>
    /// The returned block comes from Marshal.AllocCoTaskMem, so the caller owns it and must release
    /// it with Marshal.FreeCoTaskMem. The cursor is not moved.
    /// </summary>
    public override IntPtr AllocCoTaskMem()
    {
      IntPtr nativeBuffer = Marshal.AllocCoTaskMem(this.buffer.Length);
      Marshal.Copy(this.buffer, 0, nativeBuffer, this.buffer.Length);
      return nativeBuffer;
    }

    /// <summary>
    /// Reads from the cursor up to the next zero byte or the buffer's end, then moves past the
    /// terminator when one was found.
    /// </summary>
    public override string GetString()
    {
      int iEnd = this.offset;
      while ((iEnd < this.buffer.Length) && (this.buffer[iEnd] != 0))
        iEnd++;

      string s = System.Text.Encoding.Default.GetString(this.buffer, this.offset, iEnd - this.offset);

      // Skip past the end of the string
      if (iEnd < this.buffer.Length) 
        iEnd++;

      this.offset = iEnd;

      return s;
    }

    /// <summary>
    /// Reloads the whole buffer from native memory and rewinds the cursor so GetString starts at
    /// the beginning.
    /// </summary>
    public override void PutCoTaskMem(IntPtr ptr)
    {
      Marshal.Copy(ptr, this.buffer, 0, this.buffer.Length);
      this.offset = 0;
    }

    /// <summary>
    /// Example with an 8-byte buffer: "ab" fills bytes 0–1, a zero goes to byte 2, and offset
    /// becomes 3. "cdef" then fills bytes 3–6 with a zero at byte 7. Longer text is cut off at the
    /// buffer's end, and the zero is dropped when no room is left.
    /// </summary>
    public override void PutString(string s)
    {
      byte[] cc = System.Text.Encoding.Default.GetBytes(s);
      int count = Math.Min(cc.Length, this.buffer.Length - this.offset);
      System.Array.Copy(cc, 0, this.buffer, this.offset, count);
      this.offset += count;

      if (this.offset < this.buffer.Length) 
        this.buffer[this.offset++] = 0;
    }
  }
}
