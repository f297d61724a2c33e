/*
 * Exercises the text editor module through the shell's ServiceManager.TextEditors service. Each
 * test except the HexFormatter one starts a ProgramShell and creates an editor through the
 * service. It casts the editor to the editor interface and to a Control, so the using block
 * disposes the control, and then checks one behaviour. Protected Control handlers are called by
 * reflection, which feeds the editor keys and change notices the way the control would receive
 * them.
 */
using System.Windows.Forms;
using Xunit;

namespace Devart.Shell.Tests
{
  public class TextEditorTests
  {
    [Fact]
    public void ShellLoadsTextEditorModuleWhoseServiceCreatesEachEditor()
    {
      // The program's shell finds the module with MEF among the program's assemblies and loads it; the editors
      // use its services, and the host's command bars.
      using (new ProgramShell())
      {
        // The service is read inside the ProgramShell block, where the shell has loaded the
        // module; IsType requires exactly TextEditorService, not a subclass.
        ITextEditorService service = ServiceManager.TextEditors;
        Assert.IsType<TextEditorService>(service);
        // Seven editor kinds are each created, given a two-line text that contains markup, and
        // read back; the CodeEditor and Hex kinds have their own tests below.
        foreach (TextEditorType type in new[] { TextEditorType.TextEditor, TextEditorType.XmlEditor, TextEditorType.EntityMappingEditor,
          TextEditorType.HtmlPreview, TextEditorType.ExecPlan, TextEditorType.Null, TextEditorType.RawText })
        {
          var editor = (ITextEditor)service.CreateEditor(type);
          using ((Control)editor)
          {
            editor.Text = "first line\nsecond <b>line</b>";
            // Line breaks are normalised because an editor may return CRLF; any other change to
            // the text, such as dropping the <b> markup, fails the assertion.
            Assert.Equal("first line\nsecond <b>line</b>", editor.Text.Replace("\r\n", "\n"));
          }
        }
      }
    }

    [Fact]
    public void HexFormatterShowsAddressHexBytesAndText()
    {
      var formatter = new HexFormatter();
      string text = null;
      // The handler copies FormattedText when the event fires; the assertion follows Format
      // directly, so the event must be raised before Format returns.
      formatter.DataFormatDone += (s, e) => text = formatter.FormattedText;
      byte[] data = new byte[17];
      // Bytes 0 to 15 are 'A' to 'P', 0x41 to 0x50, which fill exactly one row of 16.
      for (int i = 0; i < 16; i++) data[i] = (byte)('A' + i);
      data[16] = 7; // a control character is shown as '.'

      formatter.Format(data);

      // Each row has a two-digit address and two spaces (4 chars), then 16 hex bytes with an extra
      // space after the eighth and two spaces at the end (50 chars), then the text column; the
      // last row has no newline.
      string row1 = "00  41 42 43 44 45 46 47 48  49 4A 4B 4C 4D 4E 4F 50  ABCDEFGHIJKLMNOP" + System.Environment.NewLine;
      // The second row's address is hex 10, which is 16; its single byte 07 is padded out to
      // column 54, so the '.' lines up under the first row's text.
      string row2 = "10  07".PadRight(4 + 50) + ".";
      Assert.Equal(row1 + row2, text);
    }

    [Fact]
    public void CodeEditorWithNoCodeSourceHasAnEmptyCurrentWord()
    {
      // The shell's service makes the code editor with no code source; the debugger's Add Watch reads its word.
      using (new ProgramShell())
      {
        var editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.CodeEditor);
        using ((Control)editor)
        {
          editor.Text = "select name";
          // CurrentWord is an empty string, not null, even though text is present, because the
          // editor was made with no code source.
          Assert.Equal(string.Empty, editor.CurrentWord);
        }
      }
    }

    [Fact]
    public void SpanStartingPastTheLineEndHasNoText()
    {
      using (new ProgramShell())
      {
        var editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.TextEditor);
        using ((Control)editor)
        {
          editor.Text = "abc\nsecond";
          // The text has the lines 'abc' and 'second'; the span starts beyond them and must give
          // an empty string, and an exception would fail the test.
          Assert.Equal(string.Empty, editor.GetSpanText(new TextSpan(5, 0, 8, 0)));
        }
      }
    }

    [Fact]
    public void FileLoadedWithAnEncodingIsReadInThatEncoding()
    {
      using (new ProgramShell())
      {
        var editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.TextEditor);
        using ((Control)editor)
        {
          string file = System.IO.Path.GetTempFileName();
          try
          {
            // Code page 28591 stores é as a single byte that is not valid UTF-8, so the text
            // matches only if LoadFromFile decodes with the encoding passed in.
            System.Text.Encoding latin1 = System.Text.Encoding.GetEncoding(28591);
            System.IO.File.WriteAllText(file, "select 'caf\u00e9'", latin1);
            Assert.True(editor.LoadFromFile(file, latin1));
            Assert.Equal("select 'caf\u00e9'", editor.Text);
          }
          finally
          {
            // The temporary file is removed even when an assertion above fails.
            System.IO.File.Delete(file);
          }
        }
      }
    }

    [Fact]
    public void HexEditorEndOnThePartlyFilledLastRowLeavesTheCaretOnTheData()
    {
      using (new ProgramShell())
      {
        var hex = (IHexEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.Hex);
        using ((Control)hex)
        {
          // Seventeen bytes make one full row plus a second row that holds only byte 16, and the
          // caret is placed on that byte.
          hex.Data = new byte[17];
          hex.Offset = 16;
          // The key as the editor receives it from the keyboard.
          typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(hex, new object[] { new KeyEventArgs(Keys.End) });
          // The offset stays 16: End on a row holding a single byte keeps the caret on the last
          // byte of the data.
          Assert.Equal(16, hex.Offset);
        }
      }
    }

    [Fact]
    public void HexEditorPassesItsControlsTextChangeToItsSubscribers()
    {
      using (new ProgramShell())
      {
        var hex = (IHexEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.Hex);
        using ((Control)hex)
        {
          int changes = 0;
          hex.TextChanged += (s, e) => changes++;
          // The change as the editor control reports it when its text is set.
          typeof(Control).GetMethod("OnTextChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(hex, new object[] { System.EventArgs.Empty });
          // One call of the protected handler must reach the subscriber exactly once.
          Assert.Equal(1, changes);
        }
      }
    }
  }
}
