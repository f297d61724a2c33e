/*
 * Exception signalling that an asynchronous operation was started while one is already running.
 */
using System;

namespace Devart.Shell
{
  [Serializable]
  public class AlreadyRunningException : ApplicationException
  {
    public AlreadyRunningException() 
      : base("Asynchronous operation already running")
    {
    }
  }
}
