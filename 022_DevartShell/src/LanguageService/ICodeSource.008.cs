namespace Devart.Shell.LanguageService
{
  public partial interface ICodeSource
  {
    /// <summary>The language of the source, by its moniker (part 008's template editor sets it).</summary>
    string Moniker { get; set; }
  }
}
