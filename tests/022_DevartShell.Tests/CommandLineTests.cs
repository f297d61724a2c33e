/*
 * Exercises the shell's CommandLine parser, built with '/' as the option prefix and ':' as the
 * value separator. It checks that a line splits into the executable path, the first bare option as
 * the argument, and named options whose quoted values may hold spaces. It also checks that an
 * /argfile option yields a file whose text parses like a command line, that parsing again resets
 * the output redirect, and that an option's argument line keeps an empty quoted value.
 */
using System.IO;
using Devart.Shell;
using Xunit;

namespace Devart.Shell.Tests
{
  public class CommandLineTests
  {
    [Fact]
    public void ParsesArgumentOptionsQuotedValueAndArgFile()
    {
      var commandLine = new CommandLine('/', ':');
      // The quotes keep the space in the executable's path and the "; " of the connection string
      // inside one value each, and /script, having no value, becomes the Argument.
      Assert.True(commandLine.Parse("\"C:\\Program Files\\tool.exe\" /script /connection:\"Data Source=srv; Initial Catalog=db\" /InputFile:a.sql /quiet"));

      Assert.Equal("C:\\Program Files\\tool.exe", commandLine.ExecutablePath);
      Assert.Equal("script", commandLine.Argument);
      Assert.Equal("Data Source=srv; Initial Catalog=db", commandLine.GetOption("connection").Value);
      // The option was written as InputFile, so the lookup by "inputfile" shows that names are
      // matched without regard to case.
      Assert.Equal("a.sql", commandLine.GetOption("inputfile").Value);
      Assert.True(commandLine.HasOption("quiet"));
      Assert.False(commandLine.HasOption("verbose"));

      // The shell reads the arguments of /argfile:path from the file and parses them after the executable.
      string argFile = Path.GetTempFileName();
      try
      {
        File.WriteAllText(argFile, "/execute /inputfile:\"C:\\My Scripts\\run.sql\" /timeout:30");
        string line = "tool.exe /argfile:" + argFile;
        Assert.Equal(argFile, CommandLine.GetFilepathWithArgumentLine(line));

        var fromFile = new CommandLine('/', ':');
        // The file's text goes after an executable name, so the parser sees it in the same shape
        // as a whole command line.
        Assert.True(fromFile.Parse("tool.exe " + File.ReadAllText(CommandLine.GetFilepathWithArgumentLine(line))));
        Assert.Equal("execute", fromFile.Argument);
        Assert.Equal("C:\\My Scripts\\run.sql", fromFile.GetOption("inputfile").Value);
        Assert.Equal("30", fromFile.GetOption("timeout").Value);
      }
      finally
      {
        File.Delete(argFile);
      }
    }

    [Fact]
    public void ParseAgainWithoutRedirectClearsOutputRedirect()
    {
      var commandLine = new CommandLine('/', ':');
      Assert.True(commandLine.Parse("tool.exe /script /quiet >out.txt"));
      Assert.Equal("out.txt", commandLine.OutputRedirect);

      // The same instance is parsed again with no ">", and the earlier "out.txt" must not survive
      // it.
      Assert.True(commandLine.Parse("tool.exe /script /quiet"));
      Assert.Null(commandLine.OutputRedirect);
    }

    [Fact]
    public void ArgumentsLineKeepsAnEmptyAttributeValue()
    {
      var commandLine = new CommandLine('/', ':');
      Assert.True(commandLine.Parse("tool.exe /script /files a.sql \"\""));

      // The rebuilt line holds both values of /files, with the empty one written back as "".
      Assert.Equal("/files a.sql \"\"", ((CommandLineOption)commandLine.GetOption("files")).GetArgumentsLine());
    }
  }
}
