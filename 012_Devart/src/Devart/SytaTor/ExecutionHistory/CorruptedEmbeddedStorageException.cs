/*
 * Two exception types for embedded history storage failures, both derived from
 * EmbeddedClientException, so ExecutionHistoryExceptionHandler classifies them as message
 * exceptions to show rather than as faults.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.ExecutionHistory
{
  internal class CorruptedEmbeddedStorageException : EmbeddedClientException
  {
    /// <summary>
    /// Wraps the cause only; the base reads e.Message, so a null e throws NullReferenceException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CorruptedEmbeddedStorageException(Exception e) : base(e)
    {
    }
  }

  internal class RestoreEmbeddedStorageException : EmbeddedClientException
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public RestoreEmbeddedStorageException(string message, Exception exception) : base(message, exception)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RestoreEmbeddedStorageException(string message) : base(message)
    {

    }
  }
}
