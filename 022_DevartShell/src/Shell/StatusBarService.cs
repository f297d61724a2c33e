/*
 * Builds a status strip on first use, with a stretching text label, a hidden progress bar and a
 * position label, and updates these through the service calls. Each member reaches the strip
 * through Bar, so the first call of any kind creates it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// The program's status bar: a text, the caret's line, column and character, and a progress bar; a main window
  /// shows it by adding Bar to its controls. The bar is made when first used.
  /// </summary>
  public sealed class StatusBarService : IStatusBarService
  {
    private StatusStrip bar;
    private ToolStripStatusLabel text;
    private ToolStripStatusLabel position;
    private ToolStripProgressBar progress;

    public StatusStrip Bar
    {
      get
      {
        if (bar == null)
        {
          text = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
          position = new ToolStripStatusLabel();
          progress = new ToolStripProgressBar { Visible = false };
          bar = new StatusStrip();
          // The lookups below rely on this order: the text at 0, the progress bar at 1 and the
          // position at 2.
          bar.Items.AddRange(new ToolStripItem[] { text, progress, position });
        }
        return bar;
      }
    }

    public Bitmap Animation
    {
      get => Bar.Items[0].Image as Bitmap;
      // The image goes on the text label, which is the first item.
      set => Bar.Items[0].Image = value;
    }

    public void SetText(string text) => SetText(text, false);

    public void SetText(string text, bool highLight)
    {
      Bar.Items[0].Text = text;
      this.text.ForeColor = highLight ? SystemColors.HighlightText : SystemColors.ControlText;
      this.text.BackColor = highLight ? SystemColors.Highlight : SystemColors.Control;
    }

    public void SetLineColumnChar(int line, int column, int character)
    {
      Bar.Items[2].Text = string.Format("Ln {0}    Col {1}    Ch {2}", line, column, character);
    }

    public void Progress(bool inProgress, string label, int complete, int total)
    {
      Bar.Items[1].Visible = inProgress;
      if (inProgress)
      {
        text.Text = label;
        progress.Maximum = total > 0 ? total : 1;
        // The maximum is at least 1 and the value is clamped into range: a total of 0 with 5
        // complete gives maximum 1 and value 1, and 150 of 100 gives 100.
        progress.Value = Math.Max(0, Math.Min(complete, progress.Maximum));
      }
    }

    public void Clear()
    {
      // SetText runs first because it creates the strip, so the position and progress fields are
      // set before they are used.
      SetText(string.Empty);
      position.Text = string.Empty;
      progress.Visible = false;
    }
  }
}
