using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell
{
  /// <summary>
  /// Tells an error meant for the user (a MessageException, or one a registered handler claims) from a fault.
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
  }
}
