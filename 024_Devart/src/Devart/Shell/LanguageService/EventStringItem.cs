using Devart.Shell.Common;
using QWhale.Editor.TextSource;

namespace Devart.Shell.LanguageService
{
  /// <summary>
  /// A line of CustomTextStrings that does not hold its text: it reads and writes line Index of
  /// the shared EventStringList, so the list's change events see every edit.
  /// </summary>
  internal sealed class EventStringItem : StringItem
  {
    private readonly EventStringList lines;

    public EventStringItem(EventStringList lines, int index)
    {
      this.lines = lines;
      Index = index;
    }

    /// <summary>The line of the list this item stands for; moved when lines are inserted or removed before it.</summary>
    public int Index { get; set; }

    public override string String
    {
      get { return lines[Index]; }
      set
      {
        if (lines[Index] == value) return;
        lines[Index] = value ?? string.Empty;
        OnStringChanged();
      }
    }
  }
}
