using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// The base of the command-line providers of 005 and 020/021 (dataexport, dataimport, execute, script,
  /// copydatabase): it reads each option of the line through ReadOption, checks that the required ones are
  /// given, runs BeforeDoWork and DoWorkInternal, and writes messages and a progress line to the shell's output.
  /// </summary>
  public abstract class BaseCommandLineProvider : ICommandLineProvider
  {
    private readonly Dictionary<string, string> shortOptionNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> readOptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private string progressItem;

    /// <summary>Set by the provider when the operation it waits for has finished.</summary>
    protected bool operationDone;

    protected BaseCommandLineProvider()
    {
    }

    /// <summary>A provider that works with the connections of one database provider (copydatabase).</summary>
    protected BaseCommandLineProvider(Guid providerId)
    {
      ProviderId = providerId;
    }

    protected Guid ProviderId { get; }

    public abstract string OperationDescription { get; }

    protected IOutput Output { get; private set; }

    /// <summary>The argument of the line being run ("execute", "script" ...).</summary>
    protected string Argument { get; private set; }

    protected bool CancelRequested { get; set; }

    /// <summary>True once a progress line has been written, so a message that follows starts on a new line.</summary>
    protected bool ProgressBegun { get; private set; }

    /// <summary>When set, progress is not written as it goes; providers write their final figures instead.</summary>
    protected bool SuppressProgress { get; set; }

    public virtual void Initialize(IOutput output)
    {
      Output = output;
    }

    public virtual IDictionary<string, string> GetArgumentsDescription()
    {
      return new Dictionary<string, string>();
    }

    public virtual IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType formatType)
    {
      return new Dictionary<string, string>();
    }

    public virtual string GetSamples(string argumentName, string optionName, CommandLineOutputFormatType formatType)
    {
      return null;
    }

    /// <summary>
    /// Reads every option of the line, then throws a usage error naming the first required option that is missing.
    /// </summary>
    public void ValidateCommamdLine(ICommandLine cmd)
    {
      Argument = cmd.Argument;
      readOptions.Clear();
      foreach (ICommandLineOption option in cmd.Options)
        ReadOption(cmd.Argument, option);

      string missing = CheckForRequiredOptions(cmd.Argument);
      if (!string.IsNullOrEmpty(missing))
        throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, missing));
    }

    public int DoWork(ICommandLine commandLine)
    {
      Argument = commandLine.Argument;
      operationDone = false;
      BeforeDoWork(commandLine);
      return DoWorkInternal(commandLine);
    }

    public virtual void CancelAsync()
    {
      CancelRequested = true;
    }

    /// <summary>An option that no provider in the chain handles is a usage error.</summary>
    public virtual void ReadOption(string argument, ICommandLineOption option)
    {
      throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineUnknownSwitch, option.Name));
    }

    protected abstract int DoWorkInternal(ICommandLine commandLine);

    protected virtual void BeforeDoWork(ICommandLine commandLine)
    {
    }

    /// <summary>Returns the name of a required option that the line lacks, or null.</summary>
    protected virtual string CheckForRequiredOptions(string argument)
    {
      return null;
    }

    /// <summary>Makes the short name of an option stand for its long name (for example "pf" for "projectfile").</summary>
    protected void RegShortOptionName(string shortName, string name)
    {
      shortOptionNames[shortName] = name;
    }

    /// <summary>An option given twice, under its long or its short name, is refused.</summary>
    protected void ValidateOption(string argument, string optionName)
    {
      string name;
      if (!shortOptionNames.TryGetValue(optionName, out name))
        name = optionName;
      if (!readOptions.Add(name))
        throw new CommandLineException(CommandLineExitCodes.IllegalArgumentDuplication,
          string.Format(CultureInfo.CurrentCulture, ConsoleSR.CommandLineOptionDuplicated, name, argument));
    }

    protected void WriteMessage(string message)
    {
      EndProgressLine();
      Output.WriteMessage(message);
    }

    protected void WriteError(string message)
    {
      EndProgressLine();
      Output.WriteError(message);
    }

    protected void WriteLineFormat(string format, params object[] args)
    {
      WriteMessage(string.Format(CultureInfo.CurrentCulture, format, args));
    }

    /// <summary>
    /// Writes the progress of an item (a table, a file); the line is rewritten while the item stays the same.
    /// </summary>
    protected void WriteProgressMessage(string message, string item)
    {
      if (SuppressProgress)
        return;
      if (ProgressBegun && item != progressItem)
        Output.WriteMessage(string.Empty);
      progressItem = item;
      ProgressBegun = true;
      Output.WriteProgress(message, item);
    }

    private void EndProgressLine()
    {
      if (!ProgressBegun)
        return;
      ProgressBegun = false;
      progressItem = null;
      Output.WriteMessage(string.Empty);
    }

    /// <summary>Lets the events posted to this thread run while a provider waits for its operation.</summary>
    public static void DoEvents()
    {
      Application.DoEvents();
      Thread.Sleep(10);
    }

    public static void WaitForTaskInMessageLoop(Task task)
    {
      while (!task.IsCompleted)
        DoEvents();
    }
  }
}
