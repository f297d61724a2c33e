/*
 * Keeps the text of named output panes in memory, appends to them as output arrives, and mirrors
 * the active pane into a single read-only text window. Pane names are compared without regard to
 * case. Each change to a pane or to the active pane rewrites the whole window text and then
 * scrolls to its end, unless scrolling was turned off for that pane. The window is created only
 * when it is first requested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// Named output panes that collect lines, and the window that shows the active pane.
  /// </summary>
  public sealed class OutputService : IOutputService
  {
    private readonly Dictionary<string, StringBuilder> panes = new Dictionary<string, StringBuilder>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Names of panes whose scroll to the end has been turned off through SetScroll.
    /// </summary>
    private readonly HashSet<string> unscrolled = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private OutputWindow window;
    private string activePane;

    public string ActivePane
    {
      get => activePane;
      set
      {
        activePane = value;
        window?.Fill(this);
      }
    }

    public IWindow Window => window ?? (window = new OutputWindow(this));

    /// <summary>
    /// The text a pane has collected.
    /// </summary>
    public string GetText(string paneName) => panes.TryGetValue(paneName, out StringBuilder text) ? text.ToString() : string.Empty;

    public void SetScroll(string paneName, bool enabled)
    {
      if (enabled)
        unscrolled.Remove(paneName);
      else
        unscrolled.Add(paneName);
    }

    public void StartGroup(string paneName, string startText, bool activatePane) => OutputString(paneName, startText + Environment.NewLine, activatePane);

    public void EndGroup(string paneName, string endText, bool activatePane) => OutputString(paneName, endText + Environment.NewLine, activatePane);

    public void OutputString(string paneName, string text, bool activatePane)
    {
      if (!panes.TryGetValue(paneName, out StringBuilder pane))
        panes[paneName] = pane = new StringBuilder();
      pane.Append(text);
      // A pane becomes active when asked, or when none is active yet, so the first pane written to
      // is the one shown.
      if (activatePane || activePane == null)
        activePane = paneName;
      window?.Fill(this);
    }

    /// <summary>
    /// Writes the error as "location(line,column): description".
    /// </summary>
    public void OutputErrorString(string paneName, string text, IError error)
    {
      string line = error == null ? text : string.Format("{0}({1},{2}): {3}", error.Location ?? error.Moniker, error.Line, error.Column, text ?? error.Description);
      OutputString(paneName, line + Environment.NewLine, false);
    }

    public void Clear(string paneName)
    {
      // Only the text goes: a cleared pane that was active stays active and shows as empty until
      // it is written to again.
      panes.Remove(paneName);
      window?.Fill(this);
    }

    public void Load()
    {
    }

    public void Unload()
    {
      // The pane texts and the window are dropped, while the active pane name and the scroll
      // settings are kept.
      window?.Dispose();
      window = null;
      panes.Clear();
    }

    private sealed class OutputWindow : Form, IWindow
    {
      private readonly TextBox text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = System.Windows.Forms.ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9f) };

      public OutputWindow(OutputService service)
      {
        Text = "Output";
        Size = new Size(640, 240);
        Controls.Add(text);
        Fill(service);
      }

      public void Fill(OutputService service)
      {
        string pane = service.activePane;
        text.Text = pane == null ? string.Empty : service.GetText(pane);
        if (pane != null && !service.unscrolled.Contains(pane))
        {
          text.SelectionStart = text.TextLength;
          text.ScrollToCaret();
        }
      }

      public string Caption
      {
        get => Text;
        set => Text = value;
      }

      public IHelpContext HelpContext { get; set; }

      void IWindow.Activate()
      {
        Show();
        Activate();
      }

      bool IWindow.Close()
      {
        // Hiding rather than closing keeps the same form for the next time the window is shown.
        Hide();
        return true;
      }

      public void ShowNoActivate() => Show();
    }
  }
}
