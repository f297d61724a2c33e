using System;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools.CopyDatabase
{
  /// <summary>
  /// A connection given on the command line (copydatabase's /source and /target): a connection string as the option's
  /// value, or its parts as the option's name:value attributes; the connection is the provider's, made from that string.
  /// Each provider registers its reader in its container.
  /// </summary>
  public abstract class CommandLineConnectionReader
  {
    private string connectionString;
    private string optionName;

    protected abstract Guid Provider { get; }

    public void ReadOption(ICommandLineOption option)
    {
      optionName = option.Name;
      if (!string.IsNullOrEmpty(option.Value) || option.Attributes.Count == 0)
        connectionString = option.Value;
      else
        connectionString = string.Join(";", option.Attributes.Select(attribute => attribute.Name + "=" + attribute.Value));
    }

    /// <summary>A usage error when the connection string is empty or can't be read.</summary>
    public void Validate()
    {
      try
      {
        if (new DbConnectionStringBuilder { ConnectionString = connectionString }.Count > 0)
          return;
      }
      catch (ArgumentException)
      {
      }
      throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, optionName));
    }

    public string GetParametersDescription()
    {
      return SchemaToolsSR.CmdLineConnectionParameters;
    }

    /// <summary>The provider's connection for the string read (null when none was read).</summary>
    public IDataConnectionSupport GetConnection()
    {
      return string.IsNullOrEmpty(connectionString) ? null : ServiceManager.GetContainer(Provider).Resolve<IDataConnectionSupport>(new object[] { connectionString });
    }
  }

  /// <summary>Options given on the command line (copydatabase's /options) as name:value attributes, set into an option group.</summary>
  public class CommandLineOptionsReader
  {
    private readonly IOptionGroup options;

    public CommandLineOptionsReader(IOptionGroup options)
    {
      this.options = options;
    }

    /// <summary>Sets each attribute into the group, converted to the type of the option's value; an unknown name is a usage error.</summary>
    public void ReadOptions(ICommandLineOption option)
    {
      foreach (ICommandLineOption attribute in option.Attributes)
      {
        if (string.IsNullOrEmpty(attribute.Name) || !options.IsOptionSupported(attribute.Name))
          throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, SchemaToolsSR.CmdLineUnknownOption, attribute.Name ?? attribute.Value));
        object current = options.GetValue(attribute.Name);
        object value = current == null ? attribute.Value : TypeDescriptor.GetConverter(current.GetType()).ConvertFromInvariantString(attribute.Value);
        options.SetValue(attribute.Name, value);
      }
    }

    public string GetOptionsDescription()
    {
      return SchemaToolsSR.CmdLineOptionsFormat;
    }
  }
}
