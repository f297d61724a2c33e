using Devart.Shell.LanguageService;

namespace Devart.SytaTor
{
  /// <summary>
  /// The SQL code source that a provider's language service creates (ILanguageService.CreateSource): where its parse
  /// starts and the state the script runs in (the database of the execution history's preview).
  /// </summary>
  public interface IDbSource : ICodeSource
  {
    StartParseRule StartParseRule { get; set; }

    IDbScriptState ScriptState { get; }
  }

  /// <summary>Where the parse of a source starts: the whole script.</summary>
  public enum StartParseRule
  {
    Script
  }

  /// <summary>The state that a script's statements run in.</summary>
  public interface IDbScriptState
  {
    string Database { get; set; }
  }
}
