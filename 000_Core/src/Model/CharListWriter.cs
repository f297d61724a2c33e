using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Devart.SytaTor
{
  /// <summary>
  /// A growing buffer of characters (parts 006, 008, 020: the schema export fills one per output block and hands its
  /// raw array to the file stream).
  /// </summary>
  public class CharList : List<char>
  {
    public CharList(int capacity)
      : base(capacity)
    {
    }

    /// <summary>The characters written so far, at the start of an array at least Count long.</summary>
    public char[] RawData => ToArray();

    public void AddRange(string text)
    {
      base.AddRange(text);
    }
  }

  /// <summary>A writer into a CharList (the script builders of 006 and 008 write scripts into it).</summary>
  public class CharListWriter : TextWriter
  {
    private readonly CharList buffer;

    public CharListWriter(CharList buffer)
    {
      this.buffer = buffer;
    }

    public override Encoding Encoding => Encoding.Unicode;

    /// <summary>Makes room for <paramref name="charCount"/> more characters at once.</summary>
    public void PrePlace(int charCount)
    {
      if (buffer.Capacity < buffer.Count + charCount)
        buffer.Capacity = buffer.Count + charCount;
    }

    public override void Write(char value)
    {
      buffer.Add(value);
    }

    public override void Write(string value)
    {
      if (value != null)
        buffer.AddRange(value);
    }
  }
}
