/*
 * Immutable description of one source statement: line, column, offset, length and text, fixed at
 * construction.
 */
namespace Devart.Shell.Debugger
{
  public class DebugStatementInfo
  {
    private readonly int line;
    private readonly int column;
    private readonly int offset;
    private readonly int length;

    private readonly string text;

    /// <summary>
    /// Values are stored as given, with no range checks.
    /// </summary>
    public DebugStatementInfo(int line, int column, int offset, int length, string text)
    {
      this.line = line;
      this.column = column;
      this.offset = offset;
      this.length = length;
      this.text = text;
    }

    public int Line
    {
      get { return line; }
    }

    public int Column
    {
      get { return column; }
    }

    public int Offset
    {
      get { return offset; }
    }

    public int Length
    {
      get { return length; }
    }

    public string Text
    {
      get { return text; }
    }
  }
}
