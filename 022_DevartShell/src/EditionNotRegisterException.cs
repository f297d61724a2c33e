/*
 * Exception type that carries only a caller-supplied message.
 */
using System;

namespace Devart.Shell
{
  public class EditionNotRegisterException : Exception
  {
    public EditionNotRegisterException(string message) : base(message)
    {
    }
  }
}
