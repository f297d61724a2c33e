namespace Devart.SytaTor
{
  public interface ICodeFormatter
  {
    /// <summary>The text laid out by the formatter's settings (the DML and DDL generators run their scripts through it).</summary>
    string FormatText(string text);

    /// <summary>The text laid out by the formatter, treated as <paramref name="settings"/> say.</summary>
    string FormatText(string text, CodeFormatterSettings settings);

    /// <summary>A word (a name, a keyword) in the case that the formatter's setting of that name gives (TextCase_Variable ...).</summary>
    string FormatWord(string word, string caseSetting);
  }
}
