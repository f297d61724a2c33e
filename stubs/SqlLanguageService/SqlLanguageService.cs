// Stand-in for the product's SQL language service (an engine that none of the parts holds): ILanguageService makes SQL
// sources that keep the text of the editor they are set on, with the rule their parse starts from and the database
// their script runs in; they colour nothing, and a parse finds no words or contours, only the outline regions of the
// text (QWhale's SQL parser stand-in), and tells that it ran.
using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.Shell;
using Devart.Shell.LanguageService;
using Devart.SytaTor;

namespace SqlLanguageService
{
  public static class SqlLanguageServiceHost
  {
    /// <summary>Registers the language service, as the SQL Server provider does in the program.</summary>
    public static void Register()
    {
      ServiceManager.RegisterService<ILanguageService, SqlLanguageService>();
    }
  }

  public sealed partial class SqlLanguageService : ILanguageService, IService
  {
    public ICodeSource CreateSource() => new SqlSource();

    public void Load()
    {
    }

    public void Unload()
    {
    }
  }

  public sealed class SqlSource : IDbSource, IDbScriptState, IDisposable
  {
    private readonly QWhale.Syntax.SqlParser parser = new QWhale.Syntax.SqlParser();

    public event EventHandler Parsed;

    public bool IsDirty { get; set; }

    public string Moniker { get; set; }

    public ITextBuffer TextBuffer { get; set; }

    public object CodeColorizer => null;

    public IIocContainer Container => ServiceManager.GetContainer(Constants.SqlProviderId);

    public IList<TextSpan> Contours { get; } = new List<TextSpan>();

    public SourceOptions Options { get; set; }

    public QWhale.Syntax.ISyntaxTree Tree => parser.SyntaxTree;

    public StartParseRule StartParseRule { get; set; }

    public IDbScriptState ScriptState => this;

    public string Database { get; set; }

    public string GetWord(Point position) => string.Empty;

    public void Parse()
    {
      IsDirty = false;
      parser.Strings = new QWhale.Editor.TextSource.TextStrings { Text = TextBuffer?.Text ?? string.Empty };
      parser.ReparseText();
      Parsed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The editor that closes disposes its source, which lets go of the editor's text.</summary>
    public void Dispose() => TextBuffer = null;
  }
}
