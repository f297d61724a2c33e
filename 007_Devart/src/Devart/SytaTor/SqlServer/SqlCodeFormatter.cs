namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// Stand-in for the product's SQL formatter (its formatting engine and profiles are not among these files): the
  /// SQL Server provider's ICodeFormatter, which the script, DDL and DML generators and the schema export resolve from
  /// the provider's container. It leaves the text and the words as they are written.
  /// </summary>
  public class SqlCodeFormatter : ICodeFormatter
  {
    public string FormatText(string text) => text;

    public string FormatText(string text, CodeFormatterSettings settings) => text;

    public string FormatWord(string word, string caseSetting) => word;
  }
}
