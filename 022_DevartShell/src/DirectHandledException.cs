/*
 * Wraps an exception, keeping its message and inner exception, with extra call stack text supplied
 * by the handler.
 */
using System;

namespace Devart.Shell
{
  public class DirectHandledException : Exception
  {
    public DirectHandledException(Exception innerException, string additionalStack)
      : base(innerException.Message, innerException)
    {
      AdditionalCallStack = additionalStack;
    }

    public string AdditionalCallStack { get; private set; }
  }
}
