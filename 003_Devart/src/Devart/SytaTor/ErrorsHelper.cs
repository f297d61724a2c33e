using System;
using System.Reflection;

namespace Devart.SytaTor
{
  /// <summary>The text shown for an error of a grid action (DataGridControl's navigator).</summary>
  internal static class ErrorsHelper
  {
    /// <summary>The message of the error that was raised, not of the wrappers around it.</summary>
    public static string LocalizeMessage(Exception exception)
    {
      while ((exception is TargetInvocationException || exception is AggregateException) && exception.InnerException != null)
        exception = exception.InnerException;
      return exception.Message;
    }
  }
}
