/*
 * Turns each IOutput call into the matching logger event, with this object as the sender; when an
 * event has no subscriber, the call does nothing.
 */
namespace Devart.Shell
{
  /// <summary>
  /// The output handed to command-line providers. Each write is raised as a logger event, so the
  /// attached loggers (CommandLineLogger for the console) decide how it is shown.
  /// </summary>
  internal sealed class ConsoleOutput : IOutput, ILoggerEventSource
  {
    /// <summary>
    /// Each kind of write raises only its own event, so a logger subscribes to just the kinds it
    /// shows.
    /// </summary>
    public event LoggerSuccessEventHandler Success;
    public event LoggerMessageEventHandler Message;
    public event LoggerErrorEventHandler Error;
    public event LoggerWarningEventHandler Warning;
    public event LoggerProgressEventHandler Progress;
    public event LoggerOperationEventHandler OperationStarted;
    public event LoggerOperationEventHandler OperationFinished;

    public void WriteSuccess(string message) => Success?.Invoke(this, new LoggerSuccessEventArgs(message));

    public void WriteMessage(string message) => Message?.Invoke(this, new LoggerMessageEventArgs(message));

    public void WriteError(string message) => Error?.Invoke(this, new LoggerErrorEventArgs(message));

    public void WriteWarning(string message) => Warning?.Invoke(this, new LoggerWarningEventArgs(message));

    public void WriteProgress(string message) => Progress?.Invoke(this, new LoggerProgressEventArgs(message));

    /// <summary>
    /// Raises the same Progress event as the one-argument overload, with the identifier added to
    /// its args.
    /// </summary>
    public void WriteProgress(string message, string progressIdentifier) => Progress?.Invoke(this, new LoggerProgressEventArgs(message, progressIdentifier));

    /// <summary>
    /// Start and finish raise two separate events that carry only the description; nothing here
    /// checks that they come in pairs.
    /// </summary>
    public void StartOperation(string description) => OperationStarted?.Invoke(this, new LoggerOperationEventArgs(description));

    public void FinishOperation(string description) => OperationFinished?.Invoke(this, new LoggerOperationEventArgs(description));
  }
}
