using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Writes the command line of a wizard's settings: each attribute named is written as an option
  /// ("/name" or "/name:value", values with spaces or quotes quoted as the shell's parser reads them). Derived
  /// generators write their own attributes in AppendAttributeText and call the base for every name; the base
  /// writes the input and output files.
  /// </summary>
  public class BaseCommandLineGenerator
  {
    public BaseCommandLineGenerator(IIocContainer container, BaseCommandLineParameters parameters)
    {
      Container = container;
      Parameters = parameters;
    }

    protected IIocContainer Container { get; private set; }

    public BaseCommandLineParameters Parameters { get; private set; }

    /// <summary>The options of the attributes named, in their order, parted by spaces.</summary>
    public string GetCommandLineText(IEnumerable<string> attributeNames)
    {
      StringBuilder sb = new StringBuilder();
      foreach (string attributeName in attributeNames)
        AppendAttributeText(sb, attributeName);
      return sb.ToString();
    }

    protected virtual void AppendAttributeText(StringBuilder sb, string attributeName)
    {
      if (attributeName == "inputfile" || attributeName == "outputfile")
        AppendFileAttributeText(sb, attributeName);
    }

    /// <summary>Writes a file option; an empty file name writes nothing.</summary>
    protected void AppendFileAttributeText(StringBuilder sb, string attributeName)
    {
      string fileName = GetFileAttributeValue(attributeName);
      if (!string.IsNullOrEmpty(fileName))
        AppendFormatedAttributeText(sb, attributeName, fileName, false, false, false);
    }

    protected virtual string GetFileAttributeValue(string optionName)
    {
      if (optionName == "inputfile")
        return Parameters.InputFile;
      if (optionName == "outputfile")
        return Parameters.OutputFile;
      return null;
    }

    /// <summary>
    /// Writes "/name" when the value is null, else "/name:value". A number is written as it is; an object name or a
    /// list of names is always quoted, so that it stays one value; any other value is quoted when it holds a space
    /// or a quote.
    /// </summary>
    protected void AppendFormatedAttributeText(StringBuilder sb, string attributeName, string value = null,
      bool isObjectName = false, bool isList = false, bool isNumber = false)
    {
      if (sb.Length > 0)
        sb.Append(' ');
      sb.Append('/').Append(attributeName);
      if (value == null)
        return;
      sb.Append(':');
      if (isNumber || value.Length == 0)
        sb.Append(value);
      else if (isObjectName || isList)
        sb.Append('"').Append(value.Replace("\"", "\"\"")).Append('"');
      else
        sb.Append(CommandLine.AddQuotes(value));
    }
  }

  /// <summary>Writes the connection options of a wizard's settings: /connection, /database and /password.</summary>
  public class ConnectableCommandLineGenerator : BaseCommandLineGenerator
  {
    public ConnectableCommandLineGenerator(IIocContainer container, ConnectableCommandLineParameters parameters)
      : base(container, parameters)
    {
    }

    protected override void AppendAttributeText(StringBuilder sb, string attributeName)
    {
      ConnectableCommandLineParameters parameters = (ConnectableCommandLineParameters)Parameters;
      switch (attributeName)
      {
        case ConnectableCommandLineProvider.ConnectionKey:
          if (parameters.Connection != null)
            AppendFormatedAttributeText(sb, attributeName, parameters.Connection.ConnectionString);
          break;
        case "database":
          if (!string.IsNullOrEmpty(parameters.DatabaseName))
            AppendFormatedAttributeText(sb, attributeName, parameters.DatabaseName, true);
          break;
        case ConnectableCommandLineProvider.PasswordKey:
          if (!string.IsNullOrEmpty(parameters.Password))
            AppendFormatedAttributeText(sb, attributeName, parameters.Password);
          break;
      }
      base.AppendAttributeText(sb, attributeName);
    }
  }
}
