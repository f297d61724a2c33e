using QWhale.Editor;
using QWhale.Editor.TextSource;

namespace Devart.Shell
{
  /// <summary>
  /// The display lines of the text editor's syntax edit (Fkib.CreateDisplayStrings): the syntax
  /// edit's own display lines over the given lines.
  /// </summary>
  internal class CustomDisplayStrings : DisplayStrings
  {
    public CustomDisplayStrings(ISyntaxEdit owner, ITextStrings lines) : base(owner, lines)
    {
    }
  }
}
