/*
 * Writes logger events to the console. Attach subscribes to an event source and prints a header
 * framed by '=' rules, and Shutdown unsubscribes, so Attach must come first. Success, warning and
 * error text is colored, and errors go to standard error. Progress messages are keyed by
 * identifier: with a console window, a repeated identifier overwrites its earlier text in place;
 * without one, each message is a new line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Devart.Shell;
using Devart.Shell.Resources;
using System.Drawing;
using Devart.Common;
using System.Globalization;

namespace Devart.Shell
{
  public sealed class CommandLineLogger : ILogger
  {
    private ILoggerEventSource _eventSource;
    /// <summary>
    /// Maps a progress identifier to the screen span its last text covered, so a later message with
    /// the same identifier can overwrite it.
    /// </summary>
    private Dictionary<string, TextSpan> _progressMessages = new Dictionary<string, TextSpan>();

    public void Attach(ILoggerEventSource eventSource)
    {
      _eventSource = eventSource;

      AttachEventHandlers(true);
      Console.WriteLine(GetFormattedHeader());
    }

    public void Shutdown()
    {
      // Handlers are removed before the field is cleared, because AttachEventHandlers reads
      // _eventSource.
      AttachEventHandlers(false);
      _eventSource = null;
    }

    private static string GetFormattedHeader()
    {
      IProductInfo info = ServiceManager.Shell.ProductInfo;

      int console_width = 79;
      try
      {
        // One column short of the buffer, so the rule line and its newline don't wrap into an
        // extra blank row. An 80-column buffer gives 79 '=' characters.
        // Mono reports a zero width when the output is redirected; the default width is kept then.
        if (System.Console.BufferWidth > 0)
          console_width = System.Console.BufferWidth - 1;
      }
      catch (Exception ex)
      {
        // If the width can't be read, the failure is traced and the default of 79 is kept.
        Common.Tracer.WriteException(ex);
      }

      StringBuilder strBuilder = new StringBuilder();

      strBuilder.Append('=', console_width);
      strBuilder.AppendLine();

      strBuilder.AppendFormat(CultureInfo.CurrentCulture, "{0} version {1}", info.GetString(ProductInfoString.ProductFullName), info.Version);
      strBuilder.AppendLine();
      strBuilder.AppendLine(info.GetString(ProductInfoString.Copyright));

      strBuilder.Append('=', console_width);
      strBuilder.AppendLine();

      return strBuilder.ToString();
    }

    private void AttachEventHandlers(bool attachHandlers)
    {
      if (attachHandlers)
      {
        _eventSource.Success += _eventSource_Success;
        _eventSource.Message += _eventSource_Message;
        _eventSource.Error += _eventSource_Error;
        _eventSource.Warning += _eventSource_Warning;

        if (UnsafeNativeMethods.GetConsoleWindow() == IntPtr.Zero)
        {
          // For processes without console windows, progress messages
          // are written line by line, without cursor positioning
          _eventSource.Progress += _eventSource_Progress_NoConsoleWindow;
        }
        else
        {
          _eventSource.Progress += _eventSource_Progress;
        }
        _eventSource.OperationStarted += _eventSource_OperationStarted;
        _eventSource.OperationFinished += _eventSource_OperationFinished;
      }
      else
      {
        _eventSource.Success -= _eventSource_Success;
        _eventSource.Message -= _eventSource_Message;
        _eventSource.Error -= _eventSource_Error;
        _eventSource.Warning -= _eventSource_Warning;
        // Both progress handlers are removed, because Attach added only one of them and that
        // choice isn't stored.
        _eventSource.Progress -= _eventSource_Progress;
        _eventSource.Progress -= _eventSource_Progress_NoConsoleWindow;
        _eventSource.OperationStarted -= _eventSource_OperationStarted;
        _eventSource.OperationFinished -= _eventSource_OperationFinished;
      }
    }

    private void _eventSource_Success(object sender, LoggerSuccessEventArgs e)
    {
      Console.ForegroundColor = ConsoleColor.Green;
      Console.WriteLine(e.Message);
      Console.ResetColor();
    }

    private void _eventSource_Progress_NoConsoleWindow(object sender, LoggerProgressEventArgs e)
    {
      Console.WriteLine(e.Message);
    }

    private void _eventSource_Progress(object sender, LoggerProgressEventArgs e)
    {
      try
      {
        // The cursor is saved so it can be put back after an in-place rewrite.
        Point curPos = new Point(Console.CursorLeft, Console.CursorTop);
        bool inlineUpdate = _progressMessages.TryGetValue(e.Identifier, out TextSpan span);
        if (inlineUpdate)
          Console.SetCursorPosition(span.Left, span.Top);

        int curLeft = Console.CursorLeft;
        int curTop = Console.CursorTop;
        Console.Write(e.Message);
        // Stores the start and end cursor positions of the text just written, for the next message
        // with this identifier.
        _progressMessages[e.Identifier] = new TextSpan(curLeft, curTop, Console.CursorLeft, Console.CursorTop);

        // Pads with spaces when the new text is shorter than the old. Example: the old span runs
        // from (0,5) to (12,5) and the new text ends at (4,5), so 8 spaces are written.
        if (inlineUpdate)
          while (Console.CursorTop < span.Bottom || (Console.CursorTop == span.Bottom && Console.CursorLeft < span.Right))
            Console.Write(' ');

        // An in-place rewrite returns the cursor to where the other output left it. A first
        // message ends its line, so later output starts below it.
        if (inlineUpdate)
          Console.SetCursorPosition(curPos.X, curPos.Y);
        else
          Console.WriteLine();
      }
      catch (ArgumentOutOfRangeException) // In some cases Console.WriteLine may result in an exception
      {
        _eventSource.Progress -= _eventSource_Progress; // If we have an exception, we will not handle the event anymore
      }
      catch (System.Security.SecurityException) // In this case we can get this exception if we do not have permissions to the following console operations
      {
        _eventSource.Progress -= _eventSource_Progress; // If we have an exception, we will not handle the event anymore
      }
      catch (System.IO.IOException)
      {
        // After any of these failures no progress handler remains, so later progress messages are
        // not shown.
        _eventSource.Progress -= _eventSource_Progress;
      }
    }

    private void _eventSource_OperationStarted(object sender, LoggerOperationEventArgs e)
    {
      // The current time is part of the line, and a blank line separates it from the operation's
      // output.
      Console.WriteLine(string.Format(ShellSR.CmdLineProviderStarted, e.OperationDescription, DateTime.Now));
      Console.WriteLine();
    }

    private void _eventSource_OperationFinished(object sender, LoggerOperationEventArgs e)
    {
      Console.WriteLine();
      // Mirrors the start message. The blank line comes first here.
      Console.WriteLine(string.Format(ShellSR.CmdLineProviderFinished, e.OperationDescription, DateTime.Now));
    }

    private void _eventSource_Error(object sender, LoggerErrorEventArgs e)
    {
	    Console.ForegroundColor = ConsoleColor.Red;
      // Unlike the other handlers, this writes to standard error, so errors still appear when
      // standard output is redirected.
      Console.Error.WriteLine(string.Format(CultureInfo.CurrentCulture, ErrorsRes.ErrorGeneral, e.Message));
      Console.ResetColor();
    }

    private void _eventSource_Warning(object sender, LoggerWarningEventArgs e)
    {
      Console.ForegroundColor = ConsoleColor.Yellow;
      Console.WriteLine(string.Format(CultureInfo.CurrentCulture, ErrorsRes.WarningText, e.Message));
      Console.ResetColor();
    }

    private void _eventSource_Message(object sender, LoggerMessageEventArgs e)
    {
      Console.WriteLine(e.Message);
    }
  }
}
