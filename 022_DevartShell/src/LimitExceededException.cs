using System;
using System.Runtime.Serialization;

namespace Devart.Shell
{
  /// <summary>
  /// Represents an immediately stopped execution of query due to limits exceptions
  /// </summary>
  [Serializable]
  public class LimitExceededException : Exception
  {
    /// <summary>
    /// Creates a new instance of <see cref="LimitExceededException"/>
    /// </summary>
    public LimitExceededException()
    {
    }
    /// <summary>
    /// Creates a new instance of <see cref="LimitExceededException"/>
    /// </summary>
    /// <param name="message">A pretty message</param>
    public LimitExceededException(string message)
      : base(message)
    {
    }
    /// <summary>
    /// Creates a new instance of <see cref="LimitExceededException"/>
    /// </summary>
    /// <param name="message">A pretty message</param>
    /// <param name="inner">An inner exception that came from lower levels of abstraction indicating the cause of current error</param>
    public LimitExceededException(string message, Exception inner)
      : base(message, inner)
    {
    }
    /// <summary>
    /// Creates a new instance of <see cref="LimitExceededException"/>
    /// </summary>
    /// <param name="info">Reserved internal information for serialization purposes</param>
    /// <param name="context">Reserved internal context for serialization purposes</param>
    protected LimitExceededException(SerializationInfo info, StreamingContext context) :
      base(info, context)
    {
    }
  }
}
