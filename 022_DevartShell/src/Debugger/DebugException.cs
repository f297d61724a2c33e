/*
 * Exception for debugger failures that can carry a help keyword along with its message and inner
 * exception; the constructors without a keyword leave HelpKeyword null.
 */
using System;

using Devart.Shell.Resources;

namespace Devart.Shell.Debugger
{
  [Serializable]
  public class DebugException : MessageException
  {
    public DebugException(string message, Exception innerException) : base(message, innerException) { }
    public DebugException(string message) : base(message) { }
    public DebugException(string message, Exception innerException, string helpKeyword)
      : base(message, innerException)
    {
      HelpKeyword = helpKeyword;
    }
    public DebugException(string message, string helpKeyword) : base(message) 
    {
      HelpKeyword = helpKeyword;
    }
    public string HelpKeyword { get; private set; }
  }
}
