/*
 * Splits a raw command line into an executable path, a main argument, named options with
 * attributes, and an output redirect target, and can rebuild an option's text. Parse walks the
 * string token by token, honoring double quotes and treating "" as an escaped quote. Tokens
 * starting with the option sign open a new CommandLineOption; other tokens become attributes of
 * the option opened most recently. An unnamed placeholder collects positional tokens that come
 * before any option and is dropped if none arrived. ClearQuotes and AddQuotes are inverse quoting
 * helpers shared by both classes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace Devart.Shell {
  [DebuggerDisplay("{name} : {mValue}")]
  public sealed class CommandLineOption : ICommandLineOption {
    public string name;
    private bool hasAttrSignInt = false;
    private char attributeSign;
    private char optionSign;
    private List<ICommandLineOption> attributes = new List<ICommandLineOption>();
    private string value;

    /// <summary>
    /// An empty or quoted parameter is kept whole as the name. Otherwise the first attribute sign
    /// outside quotes splits it: with ':' as the sign, Out:"a b" gives the lowercased name "out"
    /// and the value a b. Without a sign the name keeps its case.
    /// </summary>
    public CommandLineOption(string parameter, char optionSign, char attributeSign) {
      this.optionSign = optionSign;
      this.attributeSign = attributeSign;
      if (parameter.Length == 0 || parameter[0] == '"') {
        name = parameter;
        return;
      }

      int attrSignIntPos = IndexOfAttributeSign(parameter, attributeSign);
      if (attrSignIntPos > -1) {
        hasAttrSignInt = true;
        name = parameter.Substring(0, attrSignIntPos).ToLower();
        value = CommandLine.ClearQuotes(parameter.Substring(attrSignIntPos + 1)).Trim();
      }
      else
        name = parameter;
    }

    private CommandLineOption(string name, string value) {
      this.name = name;
      this.value = value;
    }

    public string Name { get { return name; } }

    /// <summary>
    /// Falls back to the sole attribute when that attribute is unnamed, so "/file a.txt" reports
    /// Value "a.txt" just as "/file:a.txt" does.
    /// </summary>
    public string Value {
      get {
        if (!string.IsNullOrEmpty(value))
          return value;
        if (attributes.Count == 1 && string.IsNullOrEmpty(attributes[0].Name))
          return attributes[0].Value;

        return value;
      }
    }

    public IList<ICommandLineOption> Attributes { get { return attributes; } }

    /// <summary>
    /// A token is split into name and value at the attribute sign only when this option has no
    /// inline value and the token does not unquote to an absolute path, so C:\x stays one value
    /// with ':' as the sign. An option whose name and Value are both empty keeps tokens unsplit.
    /// </summary>
    public void AddAttribute(string attribute) {
      if (string.IsNullOrEmpty(attribute))
        return;

      string attrName = string.Empty;
      string attrValue = CommandLine.ClearQuotes(attribute);

      if (!string.IsNullOrEmpty(Name) || !string.IsNullOrEmpty(Value)) {
        if (attribute[0] == '"')
          attribute = attrValue;
        if (!hasAttrSignInt) {
          int attrSignIntPos = attribute.IndexOf(attributeSign);
          if (attrSignIntPos > -1 && !IsPath(attrValue)) {
            attrName = attribute.Substring(0, attrSignIntPos).Trim();
            attrValue = CommandLine.ClearQuotes(attribute.Substring(attrSignIntPos + 1)).Trim();
          }
        }
      }
      attributes.Add(new CommandLineOption(attrName, attrValue));
    }

    /// <summary>
    /// With '/' and ':' as signs, option "out" with one unnamed attribute a b yields /out "a b",
    /// and with no attributes but value x it yields /out:x. Empty attribute values are written as
    /// "" so they still appear as a token.
    /// </summary>
    public string GetArgumentsLine() {
      StringBuilder result = new StringBuilder();
      result.AppendFormat(string.Concat(optionSign.ToString(), this.Name));
      if (this.Attributes.Count > 0) {
        foreach (ICommandLineOption attr in this.Attributes) {
          result.Append(" ");
          if (!string.IsNullOrEmpty(attr.Name)) {
            result.Append(attr.Name).Append(attributeSign);
          }
          result.Append(string.IsNullOrEmpty(attr.Value) ? "\"\"" : CommandLine.AddQuotes(attr.Value));
        }
      }
      else if (!string.IsNullOrEmpty(this.Value)) {
        result.Append(attributeSign);
        result.Append(CommandLine.AddQuotes(this.Value));
      }
      return result.ToString();
    }

    /// <summary>
    /// Each quote toggles a flag so that signs inside quotes are skipped; for a"b:c":d with ':' the
    /// result is 6.
    /// </summary>
    private static int IndexOfAttributeSign(string text, char attributeSign) {
      bool inQuotes = false;
      for (int i = 0; i < text.Length; i++) {
        char ch = text[i];
        if (ch == '"')
          inQuotes = !inQuotes;
        else if (!inQuotes && ch == attributeSign)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Counts text as a path when GetFullPath returns it unchanged apart from surrounding spaces,
    /// i.e. an absolute, normalized path; any exception counts as not a path.
    /// </summary>
    private static bool IsPath(string text) {
      try {
        return !string.IsNullOrEmpty(text) && Path.GetFullPath(text) == text.Trim();
      }
      catch {
        return false;
      }
    }
  }

  public class CommandLine : ICommandLine {
    private string text;
    private string executablePath;
    private string argument;
    private string outputRedirect;
    private bool treatFirstArgumentAsMain = false;
    private List<string> arguments = new List<string>();
    private List<CommandLineOption> options = new List<CommandLineOption>();
    /// <summary>
    /// Option names that never become the main argument, even when they come first.
    /// </summary>
    private IList<string> specialArguments;
    private char optionSignChar;
    private char attributeSignChar;

    public CommandLine(char optionSign, char attributeSign, IList<string> specialArguments) {
      this.specialArguments = specialArguments;
      optionSignChar = optionSign;
      attributeSignChar = attributeSign;
      IsTreatFirstArgumentAsMain = true;
    }

    public CommandLine(char optionSign, char attributeSign)
      : this(optionSign, attributeSign, null) {
    }

    public CommandLine(char optionSign)
      : this(optionSign, (char)0) {
    }

    public CommandLine()
      : this((char)0, (char)0) {
    }

    public char OptionSign { get { return optionSignChar; } }

    public char AttributeSign { get { return attributeSignChar; } }

    public virtual string OutputRedirect { get { return this.outputRedirect; } }

    public bool IsTreatFirstArgumentAsMain { get { return treatFirstArgumentAsMain; } set { treatFirstArgumentAsMain = value; } }

    /// <summary>
    /// Returns false only when a closing-quote search fails, such as a lone quote at the very end.
    /// Results of the previous call are always cleared first.
    /// </summary>
    public bool Parse(string commandLine) {
      Reset();

      // Placeholder that collects positional tokens seen before any option.
      this.options.Add(new CommandLineOption(string.Empty, optionSignChar, attributeSignChar));
      this.text = commandLine;

      // A quoted executable ends just past its closing quote, an unquoted one at the first
      // whitespace. For "C:\My App\a.exe" /x this gives i = 17 and the path C:\My App\a.exe. If no
      // end is found, i becomes 0 and the whole line is taken as the path.
      int i = (commandLine.StartsWith("\"", StringComparison.OrdinalIgnoreCase) ? commandLine.IndexOf('"', 1) : IndexOfWhiteSpace(commandLine, 0)) + 1;
      if (i <= 0) {
        i = commandLine.Length;
      }

      this.executablePath = commandLine.Substring(0, i).Trim(new[] { '"' });
      this.executablePath = TrimEndCharacters(this.executablePath);

      if (i >= 0) {
        while (i < commandLine.Length) {
          while (i < commandLine.Length && char.IsWhiteSpace(commandLine[i]))
            ++i;
          if (i >= commandLine.Length)
            break;

          int j;
          if (commandLine[i] == '"') {
            j = GetClosingQuote(commandLine, i);
          }
          else {
            j = IndexOfWhiteSpace(commandLine, i);
            if (j < 0)
              j = commandLine.Length;
            else {
              // A quote inside an unquoted token extends the token past spaces to the quote's
              // partner. For /out:"a b" x the whitespace is at 7 and the pair ends at 10, so the
              // token is /out:"a b".
              int k = GetClosingQuote(commandLine, i);
              if (k < j) {
                k = GetClosingQuote(commandLine, k);
                if (k > j) {
                  // At the end of the line the extension is kept only if the last character is a
                  // quote.
                  if (k != commandLine.Length || commandLine[k - 1] == '"') {
                    j = k;
                  }
                }
              }
            }
          }
          if (j < 0)
            return false;
          string argument = commandLine.Substring(i, j - i);
          if (string.IsNullOrEmpty(argument)) {
            i = j + 1;
            continue;
          }
          // A quoted option such as "/x y" is unquoted so that it is still recognized as an
          // option.
          if (argument.Length > 1 && argument[0] == '"' && argument[1] == this.optionSignChar) {
            argument = ClearQuotes(argument);
          }
          // The redirect target is stored without quotes; the token itself still goes into
          // Arguments.
          if (argument[0] == '>') {
            this.outputRedirect = ClearQuotes(argument.Substring(1).Trim());
          }
          else if (argument[0] == this.optionSignChar) {
            var option = argument.Substring(1);
            // The first option-style token becomes the main Argument instead of an option, unless
            // it is listed in specialArguments or the first-argument rule is off; later ones
            // become options.
            if (string.IsNullOrEmpty(this.argument)) {
              if (this.specialArguments == null || !this.specialArguments.Contains(option)) {
                if (this.IsTreatFirstArgumentAsMain) {
                  this.argument = option.Trim();
                  i = j;
                  this.arguments.Add(argument);
                  continue;
                }
              }
            }
            this.options.Add(new CommandLineOption(option, optionSignChar, attributeSignChar));
          }
          else {
            // Tokens that are not options attach to the last option opened, or to the placeholder
            // if none was.
            options[options.Count - 1].AddAttribute(argument);
          }
          i = j;
          this.arguments.Add(argument);
        }
      }
      // The placeholder stays only if it collected tokens, so Options[0] is unnamed only in that
      // case.
      if (options[0].Attributes.Count == 0) {
        options.RemoveAt(0);
      }
      return true;

    }

    public void Reset() {
      text = string.Empty;
      executablePath = string.Empty;
      argument = string.Empty;
      outputRedirect = null;
      arguments.Clear();
      options.Clear();
    }

    public virtual string Text { get { return text; } }

    public virtual string ExecutablePath { get { return executablePath; } }

    public virtual string Argument { get { return argument; } }

    public virtual string ArgumentLine {
      get {
        StringBuilder joinedArgs = new StringBuilder();
        foreach (string arg in arguments) {
          if (joinedArgs.Length > 0)
            joinedArgs.Append(' ');

          joinedArgs.Append(arg);
        }
        return joinedArgs.ToString();
      }
    }

    public virtual IList<string> Arguments { get { return arguments; } }

    public virtual IList<CommandLineOption> Options { get { return options; } }

    /// <summary>
    /// Interface callers get a read-only copy, which later parses do not change.
    /// </summary>
    IList<ICommandLineOption> ICommandLine.Options {
      get {
        return this.options?.ConvertAll(op => (ICommandLineOption)op).AsReadOnly();
      }
    }

    /// <summary>
    /// Also matches the main Argument, which GetOption does not.
    /// </summary>
    public virtual bool HasOption(string optionName) {
      foreach (CommandLineOption option in this.options) {
        if (string.Compare(option.Name, optionName, StringComparison.OrdinalIgnoreCase) == 0)
          return true;
      }
      return string.Compare(this.argument, optionName, StringComparison.OrdinalIgnoreCase) == 0;
    }

    public virtual ICommandLineOption GetOption(string optionName) {
      foreach (var option in this.options) {
        if (string.Compare(option.Name, optionName, StringComparison.OrdinalIgnoreCase) == 0)
          return option;
      }
      return null;
    }

    public virtual IList<ICommandLineOption> GetOptionAttributes(string optionName) {
      ICommandLineOption option = this.GetOption(optionName);
      if (option == null)
        return null;
      return option.Attributes;
    }

    /// <summary>
    /// Strips one outer pair of quotes and turns each "" into ", e.g. "a ""b""" becomes a "b". Text
    /// that does not both start and end with a quote is returned unchanged.
    /// </summary>
    public static string ClearQuotes(string argument) {
      if (string.IsNullOrEmpty(argument))
        return argument;
      if (argument.Length < 2)
        return argument;
      if (argument[0] != '"')
        return argument;
      if (argument[argument.Length - 1] != '"')
        return argument;
      if (argument.Length == 2)
        return string.Empty;

      StringBuilder result = new StringBuilder(argument);
      result.Remove(0, 1).Remove(result.Length - 1, 1);
      result.Replace("\"\"", "\"");
      return result.ToString();
    }

    /// <summary>
    /// Text containing a space or quote is wrapped in quotes with its own quotes doubled, e.g. a "b
    /// becomes "a ""b". Empty input throws.
    /// </summary>
    public static string AddQuotes(string argument) {
      if (string.IsNullOrEmpty(argument))
        throw new ArgumentException("argument");

      if (argument.IndexOf(' ') < 0 && argument.IndexOf('"') < 0)
        return argument;

      StringBuilder result = new StringBuilder(argument, argument.Length + 10);
      result.Replace("\"", "\"\"");
      result.Insert(0, '"').Append('"');
      return result.ToString();
    }

    /// <summary>
    /// Returns the index just past the next closing quote after start, skipping doubled quotes and
    /// quotes next to an apostrophe. It returns the line length when no quote follows, and -1 when
    /// start is negative or at or past the last character.
    /// </summary>
    private static int GetClosingQuote(string commandLine, int start) {
      if (string.IsNullOrEmpty(commandLine) || start < 0 || start > commandLine.Length - 2) {
        return -1;
      }
      do {
        start = commandLine.IndexOf('"', start + 1);
        if (start < 0) {
          start = commandLine.Length;
          break;
        }
        start++;
      } while ((start != commandLine.Length) && ((commandLine[start] == '"') || (commandLine[start] == '\'' || commandLine[start - 2] == '\'')));
      return start;
    }

    private static string TrimEndCharacters(string content) {
      int index = content.Length;
      while (index > 0 && char.IsWhiteSpace(content[index - 1])) index--;

      if (index != content.Length)
        content = content.Remove(index);

      return content;
    }

    private static int IndexOfWhiteSpace(string text, int start) {
      for (int index = start; index < text.Length; index++) {
        if (char.IsWhiteSpace(text[index]))
          return index;
      }
      return -1;
    }

    /// <summary>
    /// For /argfile:"C:\a b\args.txt" /x this returns C:\a b\args.txt. The path must end in a dot
    /// and three word characters, and the closing quote must match the opening one or both must be
    /// absent. An empty string means no match.
    /// </summary>
    public static string GetFilepathWithArgumentLine(string argumentLine) {
      if (!string.IsNullOrEmpty(argumentLine)) {
        var argFileRegex = @"/argfile\:\s?(""?)(?<argPath>.+?\.\w{3})\1(\s|$)";
        var regEx = Regex.Match(argumentLine, argFileRegex, RegexOptions.IgnoreCase);
        if (regEx.Groups["argPath"].Success)
          return regEx.Groups["argPath"].Value;
      }
      return string.Empty;
    }
  }

  /// <summary>
  /// Fixed process exit codes; CommandLineUsageException reports UsageError.
  /// </summary>
  public class CommandLineExitCodes {
    public const Int32 Success = 0;
    public const Int32 UnhandledException = 1;
    public const Int32 CtrlBreak = 2;
    public const Int32 Failed = 3;
    public const Int32 UsageError = 10;
    public const Int32 IllegalArgumentDuplication = 11;
    public const Int32 UnsatisfiedAgrumentDependency = 12;
    public const Int32 ArgumentValueOutOfRange = 13;
    public const Int32 ArgumentValueOverflow = 14;
    public const Int32 InvalidArgumentValue = 15;

    public const Int32 TrialExpired = 20;
    public const Int32 NotSupportedFeature = 110;
  }
}
