using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// How the code formatter treats one text (the DDL generator of 006 gives one per object): quoted identifiers in
  /// double quotes, the batch delimiter of a routine's source, and whether the text is checked for syntax first.
  /// </summary>
  public class CodeFormatterSettings
  {
    public CodeFormatterSettings(IIocContainer container)
    {
      Container = container;
    }

    public IIocContainer Container { get; }

    public bool AnsiQuotes { get; set; }

    public string Delimiter { get; set; }

    public bool SyntaxCheckEnabled { get; set; }
  }
}
