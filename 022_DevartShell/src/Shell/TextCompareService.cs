/*
 * Compares two texts line by line with a single built-in engine and shows them in a split control
 * where differing lines are coloured. The engine fills a table of longest common subsequence
 * lengths over line suffixes. It then walks both texts once, turning each run of equal lines into
 * an identical block and each stretch between such runs into a source-only, target-only or
 * modified block. The control reruns the comparison on its current texts whenever the texts are
 * set or difference colouring is switched, then colours the non-identical blocks on each side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// Text comparison with the program's own engine: the texts are compared line by line, and the compare
  /// control shows them side by side with the lines that differ coloured.
  /// </summary>
  public sealed class TextCompareService : ITextCompareService
  {
    private readonly LineCompareEngine engine = new LineCompareEngine();

    /// <summary>
    /// Only the internal engine type is served, and any other type gives null.
    /// </summary>
    public ITextCompareEngine GetEngine(TextCompareEngineType engineId) => engineId == TextCompareEngineType.Internal ? engine : null;

    public ITextCompareEngine[] GetEngines() => new ITextCompareEngine[] { engine };

    /// <summary>
    /// The id comparison is case-sensitive, so only "Internal" gets a control.
    /// </summary>
    public ITextCompareControl CreateControl(string engineId, object language) => engineId == engine.Id ? new TextCompareControl(engine) : null;

    /// <summary>
    /// The blocks of lines that two texts share or differ in.
    /// </summary>
    public sealed class CompareResults : ITextCompareResults
    {
      public CompareResults(IList<ITextBlock> blocks)
      {
        Blocks = blocks;
      }

      public IList<ITextBlock> Blocks { get; }
    }

    private sealed class TextBlock : ITextBlock
    {
      public ComparisonState State { get; set; }

      public int SourceStartLine { get; set; }

      public int SourceEndLine { get; set; }

      public int TargetStartLine { get; set; }

      public int TargetEndLine { get; set; }
    }

    /// <summary>
    /// Compares lines through their longest common subsequence; a run of lines is identical, only in the
    /// source, only in the target, or modified where both sides changed. End lines are exclusive.
    /// </summary>
    private sealed class LineCompareEngine : ITextCompareEngine
    {
      public TextEngineCaps Capabilities => TextEngineCaps.CanProvideResults | TextEngineCaps.SupportsInplaceControl;

      public string Id => "Internal";

      public string Name => "Internal";

      public bool SymbolPrecision { get; set; }

      public ITextCompareResults CompareTexts(string sourceText, string targetText)
      {
        string[] source = Lines(sourceText), target = Lines(targetText);
        // common[i, j] is the length of the longest common subsequence of the source lines from i
        // on and the target lines from j on; the extra last row and column stand for empty
        // suffixes and stay zero, and the table holds (m+1)×(n+1) ints for m and n lines.
        int[,] common = new int[source.Length + 1, target.Length + 1];
        // The table is filled from the ends backwards, so each cell reads only cells already
        // computed.
        for (int i = source.Length - 1; i >= 0; i--)
          for (int j = target.Length - 1; j >= 0; j--)
            common[i, j] = source[i] == target[j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);

        List<ITextBlock> blocks = new List<ITextBlock>();
        int s = 0, t = 0;
        while (s < source.Length || t < target.Length)
        {
          int s0 = s, t0 = t;
          // Example: source a, b, c against target a, x, c gives identical [0,1)/[0,1), then
          // modified [1,2)/[1,2), then identical [2,3)/[2,3).
          if (s < source.Length && t < target.Length && source[s] == target[t])
          {
            while (s < source.Length && t < target.Length && source[s] == target[t])
            {
              s++;
              t++;
            }
            blocks.Add(new TextBlock { State = ComparisonState.Identical, SourceStartLine = s0, SourceEndLine = s, TargetStartLine = t0, TargetEndLine = t });
            continue;
          }
          // Up to the next common line, the side whose step keeps the longer common subsequence moves on.
          while ((s < source.Length || t < target.Length) && !(s < source.Length && t < target.Length && source[s] == target[t]))
          {
            // On a tie the source steps first: in the example, at b against x both steps keep one
            // common line, so b is passed; at c against x, passing c would lose it, so x is
            // passed.
            if (t == target.Length || (s < source.Length && common[s + 1, t] >= common[s, t + 1]))
              s++;
            else
              t++;
          }
          // A stretch where only one side moved is an insertion or a deletion, and one where both
          // moved is a modification.
          ComparisonState state = s == s0 ? ComparisonState.OnlyInTarget : t == t0 ? ComparisonState.OnlyInSource : ComparisonState.Modified;
          blocks.Add(new TextBlock { State = state, SourceStartLine = s0, SourceEndLine = s, TargetStartLine = t0, TargetEndLine = t });
        }
        return new CompareResults(blocks);
      }

      public void RunCommandLine(string commandLineFormat, string filePath1, string filePath2, string title1, string title2)
      {
        throw new NotSupportedException("The internal engine has no command line.");
      }

      /// <summary>
      /// Null or empty text has no lines; "\r\n" becomes "\n" before the split, so "a\r\n" gives
      /// "a" and an empty last line.
      /// </summary>
      internal static string[] Lines(string text) => string.IsNullOrEmpty(text) ? new string[0] : text.Replace("\r\n", "\n").Split('\n');
    }

    /// <summary>
    /// The source and target side by side; a line that differs is coloured while ShowDifferences is set.
    /// </summary>
    private sealed class TextCompareControl : ITextCompareControl
    {
      private readonly LineCompareEngine engine;
      private readonly RichTextBox source = new RichTextBox { Dock = DockStyle.Fill, WordWrap = false, ReadOnly = true };
      private readonly RichTextBox target = new RichTextBox { Dock = DockStyle.Fill, WordWrap = false, ReadOnly = true };
      private FontSize fontValue = FontSize.Medium;
      private bool showDifferences = true;
      private bool showWhiteSpaces;
      private bool showLineNumbers;

      public TextCompareControl(LineCompareEngine engine)
      {
        this.engine = engine;
      }

      public event TextComparePropertyChangedEventHandler PropertyChanged;

      public TextCompareControlType ActiveEditorType => source.Focused ? TextCompareControlType.Source : target.Focused ? TextCompareControlType.Target : TextCompareControlType.None;

      /// <summary>
      /// These are the two properties whose setters raise PropertyChanged.
      /// </summary>
      public TextCompareControlProperties Capabilities => TextCompareControlProperties.WordWrap | TextCompareControlProperties.Font;

      public bool ReadOnly
      {
        get => source.ReadOnly;
        // The getter reads only the source box, while the setter keeps both boxes the same.
        set => source.ReadOnly = target.ReadOnly = value;
      }

      public bool ShowDifferences
      {
        get => showDifferences;
        set
        {
          showDifferences = value;
          Colour();
        }
      }

      public bool WordWrap
      {
        get => source.WordWrap;
        set
        {
          source.WordWrap = target.WordWrap = value;
          PropertyChanged?.Invoke(this, new TextComparePropertiesEventArgs(TextCompareControlProperties.WordWrap));
        }
      }

      public bool ShowLineNumbers
      {
        get => showLineNumbers;
        set => showLineNumbers = value;
      }

      public FontSize FontValue
      {
        get => fontValue;
        set
        {
          fontValue = value;
          // Small maps to 8 points, Large to 12, and any other size to 10.
          source.Font = target.Font = new Font(FontFamily.GenericMonospace, value == FontSize.Small ? 8f : value == FontSize.Large ? 12f : 10f);
          PropertyChanged?.Invoke(this, new TextComparePropertiesEventArgs(TextCompareControlProperties.Font));
        }
      }

      public bool ShowWhiteSpaces
      {
        get => showWhiteSpaces;
        set => showWhiteSpaces = value;
      }

      public void Create(IWin32Window parentControl)
      {
        SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
        split.Panel1.Controls.Add(source);
        split.Panel2.Controls.Add(target);
        // A parent that is not a Control object is found from its window handle.
        Control parent = parentControl as Control ?? Control.FromHandle(parentControl.Handle);
        parent.Controls.Add(split);
        // Reassigning the current size applies the font to both boxes and raises PropertyChanged.
        FontValue = fontValue;
      }

      public void SetTexts(string sourceText, string targetText, IOptionGroup options)
      {
        source.Text = sourceText ?? string.Empty;
        target.Text = targetText ?? string.Empty;
        Colour();
      }

      private void Colour()
      {
        foreach (RichTextBox box in new[] { source, target })
        {
          // Selecting everything and painting it with the box's own back colour removes the marks
          // left by an earlier comparison.
          box.SelectAll();
          box.SelectionBackColor = box.BackColor;
        }
        if (!showDifferences)
          return;
        // The comparison is rerun on the texts as the boxes now hold them; the cast holds because
        // the engine always returns CompareResults.
        foreach (ITextBlock block in ((CompareResults)engine.CompareTexts(source.Text, target.Text)).Blocks.Where(b => b.State != ComparisonState.Identical))
        {
          Mark(source, block.SourceStartLine, block.SourceEndLine, Color.FromArgb(255, 204, 204));
          Mark(target, block.TargetStartLine, block.TargetEndLine, Color.FromArgb(204, 255, 204));
        }
        // Collapsing each selection to the start leaves no text selected after marking.
        source.Select(0, 0);
        target.Select(0, 0);
      }

      private static void Mark(RichTextBox box, int startLine, int endLine, Color colour)
      {
        // A side with an empty range, such as the source of a target-only block, gets no marks.
        for (int line = startLine; line < endLine; line++)
        {
          int start = box.GetFirstCharIndexFromLine(line);
          // A line the box does not have gives -1 and is skipped.
          if (start < 0)
            continue;
          box.Select(start, box.Lines[line].Length);
          box.SelectionBackColor = colour;
        }
      }
    }
  }
}
