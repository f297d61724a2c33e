using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell
{
  /// <summary>
  /// Tells an error meant for the user (a MessageException, or one a registered handler claims) from a fault, and
  /// shows the errors handed to ServiceManager.HandleException.
  /// </summary>
  public sealed class ErrorReportService : IErrorReportService
  {
    private readonly List<IErrorHandler> handlers = new List<IErrorHandler>();

    public void AddErrorHandler(IErrorHandler handler) => handlers.Add(handler);

    public void RemoveErrorHandler(IErrorHandler handler) => handlers.Remove(handler);

    public bool IsMessageException(object sender, Exception ex)
    {
      return ex is MessageException || ex?.GetBaseException() is MessageException || handlers.Any(h => h.IsMessageException(sender, ex));
    }

    /// <summary>
    /// The shell's ServiceManager.HandleExceptionDelegate: the error (HandleException wraps it in a DirectHandledException)
    /// is shown through the message service with its message, or a handler's own, unless a handler suppresses it.
    /// </summary>
    public void HandleException(object sender, Exception exception)
    {
      Exception ex = exception is DirectHandledException ? exception.InnerException : exception;
      if (handlers.Any(h => h.ShouldSuppressException(sender, ex)))
        return;
      string message = handlers.Select(h => h.GetCustomMessage(ex)).FirstOrDefault(m => m != null) ?? ex.Message;
      ServiceManager.Messages.ShowError(null, message);
    }
  }
}
