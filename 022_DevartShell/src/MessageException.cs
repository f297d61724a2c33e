/*
 * Application exception carrying an optional critical flag; constructors that take no flag leave
 * IsCritical false.
 */
using System;

namespace Devart.Shell
{
  [Serializable]
  public class MessageException : ApplicationException
  {
    private bool isCritical;

    public MessageException()
    {
    }

    public MessageException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Chains to the message-only constructor, then sets the flag.
    /// </summary>
    public MessageException(string message, bool isCritical)
      : this(message)
    {
      this.isCritical = isCritical;
    }

    public MessageException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    public MessageException(string message, Exception innerException, bool isCritical)
      : this(message, innerException)
    {
      // Chains to the message-and-inner constructor, then sets the flag.
      this.isCritical = isCritical;
    }

    public bool IsCritical
    {
      get { return isCritical; }
    }
  }
}
