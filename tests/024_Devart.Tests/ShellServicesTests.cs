/*
 * Runs shell services in a started shell: the editor's commands looked up by id and run through a
 * chain of command targets, the output panes, the IoC container, and the internal text-compare
 * engine with its side-by-side control.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Devart.Shell.Tests
{
  public class ShellServicesTests
  {
    [Fact]
    public void CommandTheEditorAddsIsFoundByIdAndRunThroughTheEditor()
    {
      using (new ProgramShell())
      {
        // Adds the text editor's commands, which the lookup of WordWrap by id depends on.
        TextEditorUI.SetupUI();
        ICommand command = ServiceManager.Commands.FindCommand("WordWrap", "TextEditor");
        Assert.Equal(TextEditorSR.EditWordWrapCmdText, command.Text);
        Assert.Null(ServiceManager.Commands.FindCommand("NoSuchCommand", "TextEditor"));

        // Without a target that handles it, the command is not run.
        Assert.NotEqual(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("WordWrap", "TextEditor", null));
        // The invoke with no targets left the Text group's WordWrap option unchanged.
        Assert.Equal(false, ServiceManager.Options.GetValue("Text", "WordWrap"));

        var editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.TextEditor);
        using ((Control)editor)
        {
          // The editor is the only target in the chain: it handles the update, which reports
          // WordWrap as off, and the invoke, which turns the option on.
          ICommandTarget[] chain = { (ICommandTarget)editor };
          Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.UpdateCommand(command, null, chain));
          Assert.False(command.Checked);
          Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(command, null, chain));
          Assert.Equal(true, ServiceManager.Options.GetValue("Text", "WordWrap"));
        }
      }
    }

    [Fact]
    public void OutputPanesCollectTheirOwnLines()
    {
      using (new ProgramShell())
      {
        var output = (OutputService)ServiceManager.Output;
        output.StartGroup("Build", "started", true);
        output.OutputString("General", "other", false);
        // Build gets its start, error and end lines in that order, each ending in a newline, while
        // the line sent to General comes back with no newline added.
        output.OutputErrorString("Build", "missing ;", null);
        output.EndGroup("Build", "done", false);

        // Build is the active pane even though General was written to between its lines.
        Assert.Equal("Build", output.ActivePane);
        Assert.Equal(string.Join(Environment.NewLine, "started", "missing ;", "done", ""), output.GetText("Build"));
        // Clear empties only the pane it names; General keeps its text.
        output.Clear("Build");
        Assert.Equal(string.Empty, output.GetText("Build"));
        Assert.Equal("other", output.GetText("General"));

        // The output window comes up when activated (the wizards do so after their run).
        output.Window.Activate();
        Assert.True(output.Window.Visible);
      }
    }

    [Fact]
    public void ShellRunsTheProgramsIocRegistrations()
    {
      using (new ProgramShell())
        Assert.IsType<App.Products.SqlCompleteProductInfo>(ServiceManager.Container.Resolve(typeof(IProductInfo)));
    }

    [Fact]
    public void TextCompareFindsTheLinesEachSideChangedAndItsControlShowsBoth()
    {
      using (new ProgramShell())
      {
        ITextCompareService compare = ServiceManager.GetService<ITextCompareService>();
        ITextCompareEngine engine = compare.GetEngine(TextCompareEngineType.Internal);
        // Blocks hold half-open ranges of text lines for each side: b changed to x is Modified 1-2
        // on both sides, and the extra line e exists only in the target as 4-5, against an empty
        // source range 4-4.
        var results = (TextCompareService.CompareResults)engine.CompareTexts("a\nb\nc\nd", "a\nx\nc\nd\ne");
        Assert.Equal(new[] { "Identical 0-1 0-1", "Modified 1-2 1-2", "Identical 2-4 2-4", "OnlyInTarget 4-4 4-5" },
          results.Blocks.Select(b => $"{b.State} {b.SourceStartLine}-{b.SourceEndLine} {b.TargetStartLine}-{b.TargetEndLine}"));

        using (var form = new Form())
        {
          ITextCompareControl control = compare.CreateControl(engine.Id, null);
          // Builds the control into the form, which then holds a SplitContainer whose first panel
          // shows the left text and whose second panel shows the right.
          control.Create(form);
          control.SetTexts("left", "right", null);
          var split = (SplitContainer)form.Controls[0];
          Assert.Equal(new[] { "left", "right" }, new[] { split.Panel1.Controls[0].Text, split.Panel2.Controls[0].Text });
        }
      }
    }
  }
}
