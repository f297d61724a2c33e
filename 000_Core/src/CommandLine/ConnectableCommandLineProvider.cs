using System;
using System.Collections.Generic;
using System.Data.Common;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// A command-line provider that works on a database connection of one provider: it reads the /connection and
  /// /password options (a project or template file may give the connection instead, through ProjectConnectionString),
  /// and makes the connection through the provider's container, which registers the provider's connection class
  /// as IDataConnectionSupport with the connection string as its argument.
  /// </summary>
  public abstract class ConnectableCommandLineProvider : BaseCommandLineProvider
  {
    public const string ConnectionKey = "connection";
    public const string ConnectionShortKey = "c";
    public const string PasswordKey = "password";
    public const string PasswordShortKey = "pwd";

    private readonly Guid provider;
    private string password;

    protected ConnectableCommandLineProvider(Guid provider)
    {
      this.provider = provider;
      RegShortOptionName(ConnectionShortKey, ConnectionKey);
      RegShortOptionName(PasswordShortKey, PasswordKey);
    }

    protected Guid Provider
    {
      get { return provider; }
    }

    protected IIocContainer Container
    {
      get { return ServiceManager.GetContainer(provider); }
    }

    /// <summary>The connection string given with /connection.</summary>
    protected string ConnectionString { get; set; }

    /// <summary>The connection that a project or template file names, used when no /connection is given.</summary>
    protected string ProjectConnectionString { get; set; }

    protected string ProjectConnectionName { get; set; }

    /// <summary>The connection the provider works on, made before the work starts.</summary>
    protected IDataConnectionSupport ConnectionSupport { get; private set; }

    public override IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType formatType)
    {
      IDictionary<string, string> options = base.GetOptionsDescription(argument, formatType);
      options.Add(ConnectionKey, ConsoleSR.CommandLineOptionConnection);
      options.Add(PasswordKey, ConsoleSR.CommandLineOptionPassword);
      return options;
    }

    public override void ReadOption(string argument, ICommandLineOption option)
    {
      string name = option.Name.ToLowerInvariant();
      if (name == ConnectionKey || name == ConnectionShortKey)
        ConnectionString = option.Value;
      else if (name == PasswordKey || name == PasswordShortKey)
        password = option.Value;
      else
        base.ReadOption(argument, option);
    }

    protected override string CheckForRequiredOptions(string argument)
    {
      if (string.IsNullOrEmpty(ConnectionString) && string.IsNullOrEmpty(ProjectConnectionString))
        return ConnectionKey;
      return base.CheckForRequiredOptions(argument);
    }

    /// <summary>
    /// Makes the connection from /connection, or else from the project's connection; /password is set into it.
    /// </summary>
    protected override void BeforeDoWork(ICommandLine commandLine)
    {
      base.BeforeDoWork(commandLine);
      string connectionString = string.IsNullOrEmpty(ConnectionString) ? ProjectConnectionString : ConnectionString;
      if (string.IsNullOrEmpty(connectionString))
        return;
      if (password != null)
      {
        DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
        builder["Password"] = password;
        connectionString = builder.ConnectionString;
      }
      ConnectionSupport = Container.Resolve<IDataConnectionSupport>(new object[] { connectionString });
    }

    /// <summary>Refuses to go on without a connection.</summary>
    protected void CheckConnection()
    {
      if (ConnectionSupport == null)
        throw new CommandLineUsageException(string.Format(ErrorsRes.CmdLineInvalidSwitch, ConnectionKey));
    }
  }
}
