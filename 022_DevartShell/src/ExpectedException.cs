/*
 * MessageException subtype built from a message and an inner exception.
 */
using System;

namespace Devart.Shell
{
  [Serializable]
  public class ExpectedException : MessageException
  {
    public ExpectedException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
