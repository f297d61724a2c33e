/*
 * Drives the go-to-line dialog inside its own modal loop: steps queued from Shown press OK on an
 * empty entry, then type a line and press OK again, and the checks run after ShowDialog returns.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Devart.Shell.Tests
{
  public class GotoLineFormTests
  {
    [Fact]
    public void GotoLineFormWarnsOnEmptyEntryAndReturnsTheLineTyped()
    {
      // The program's shell has no window: its messages go to its output.
      using (var shell = new ProgramShell())
      using (var form = new GotoLineForm { LinesNumber = 100 })
      {
        Control lineNumber = form.Controls.Find("tbLineNumber", true).Single();
        var ok = (IButtonControl)form.AcceptButton;
        bool stayedOpen = false;
        form.Shown += (s, e) => form.BeginInvoke((MethodInvoker)(() =>
        {
          lineNumber.Text = string.Empty;
          ok.PerformClick();
          // Queued again so the first click is fully handled before the form's visibility is read.
          form.BeginInvoke((MethodInvoker)(() =>
          {
            stayedOpen = form.Visible;
            lineNumber.Text = "42";
            ok.PerformClick();
          }));
        }));

        Assert.Equal(DialogResult.OK, form.ShowDialog());
        Assert.True(stayedOpen);
        Assert.Contains(TextEditorSR.GotoLineForm_EmptyTextWarning, shell.Output);
        // The line typed, 42, comes back as 41, so CurrentLine is zero-based.
        Assert.Equal(41, form.CurrentLine);
      }
    }
  }
}
