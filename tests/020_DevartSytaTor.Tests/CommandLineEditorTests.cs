using System.Linq;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Xunit;

namespace Devart.SytaTor.SchemaTools.Tests
{
  public class CommandLineEditorTests
  {
    /// <summary>
    /// The Execute Script wizard's "Save Command Line": the editor opens with the attributes that have values checked
    /// and writes them as the `execute` command line, which the shell's parser reads back to the same values (a file
    /// name with spaces stays one value, the encoding is its code page); an unchecked attribute leaves the line.
    /// </summary>
    [Fact]
    public void ExecuteCommandLineIsWrittenForTheCheckedAttributesAndReadBack()
    {
      ExecuteCommandLineParameters parameters = new ExecuteCommandLineParameters
      {
        DatabaseName = "Sales db",
        InputFile = "/tmp/my scripts/create.sql",
        Encoding = Encoding.UTF8
      };
      using (CmdSettingsEditorForm form = new CmdSettingsEditorForm(null, 810, "Execute Script"))
      {
        ExecuteCmdEditorBuilder builder = new ExecuteCmdEditorBuilder(null, parameters);
        form.Initialize(builder);
        form.Show();
        Application.DoEvents();
        Assert.Equal("/execute /database:\"Sales db\" /encoding:65001 /inputfile:\"/tmp/my scripts/create.sql\"", form.CommandText);

        CommandLine commandLine = new CommandLine('/', ':');
        commandLine.Parse("App.exe " + form.CommandText);
        Assert.Equal("execute", commandLine.Argument);
        Assert.Equal(new[] { "database", "encoding", "inputfile" }, commandLine.Options.Select(o => o.Name));
        Assert.Equal(new[] { "Sales db", "65001", "/tmp/my scripts/create.sql" }, commandLine.Options.Select(o => CommandLine.ClearQuotes(o.Value)));

        builder.Model.AttributesToEnabledStatus["database"] = false;
        Assert.Equal("/execute /encoding:65001 /inputfile:\"/tmp/my scripts/create.sql\"", builder.Model.GetCmdText());
      }
    }
  }
}
