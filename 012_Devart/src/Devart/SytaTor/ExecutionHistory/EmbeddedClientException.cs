/*
 * Base exception for embedded history storage errors; ExecutionHistoryExceptionHandler matches
 * this type and its subclasses to mark an error as a message to show.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.ExecutionHistory
{
  internal class EmbeddedClientException : Exception
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EmbeddedClientException(string message, Exception exception) : base(message, exception)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public EmbeddedClientException(string message) : base(message)
    {

    }

    /// <summary>
    /// Reuses the inner exception's message, so a null argument throws NullReferenceException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EmbeddedClientException(Exception exception) : base(exception.Message, exception)
    {

    }
  }
}
