using QWhale.Editor;
using QWhale.Editor.TextSource;

namespace Devart.Shell
{
  /// <summary>
  /// The display lines of the text editor's syntax edit (CustomSyntaxEdit.CreateDisplayStrings): the syntax
  /// edit's own display lines over the given lines, laid out again when word wrap changes.
  /// </summary>
  internal class CustomDisplayStrings : DisplayStrings, IWordWrap
  {
    public CustomDisplayStrings(ISyntaxEdit owner, ITextStrings lines) : base(owner, lines)
    {
    }

    /// <summary>Lays the lines out again after the word-wrap option changed.</summary>
    public void UpdateWordWrap()
    {
      UpdateNeeded();
    }
  }
}
