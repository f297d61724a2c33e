/*
 * Event-argument classes for logger notifications. The success, message, error and warning
 * variants each carry one read-only message string, the progress variant adds an identifier, and
 * the operation variant carries a description instead. Every value is fixed in the constructor and
 * exposed through a getter.
 */
using System;


namespace Devart.Shell
{
  public class LoggerSuccessEventArgs : EventArgs
  {
    private readonly string message;

    public LoggerSuccessEventArgs(string message)
    {
      this.message = message;
    }

    public string Message
    {
      get { return this.message; }
    }
  }


  public class LoggerMessageEventArgs : EventArgs
  {
    private readonly string message;

    public LoggerMessageEventArgs(string message)
    {
      this.message = message;
    }

    public string Message
    {
      get { return this.message; }
    }
  }


  public class LoggerErrorEventArgs : EventArgs
  {
    private readonly string message;

    public LoggerErrorEventArgs(string message)
    {
      this.message = message;
    }

    public string Message
    {
      get { return this.message; }
    }
  }


  public class LoggerWarningEventArgs : EventArgs
  {
    private readonly string message;

    public LoggerWarningEventArgs(string message)
    {
      this.message = message;
    }

    public string Message
    {
      get { return this.message; }
    }
  }
  
  public class LoggerProgressEventArgs : EventArgs
  {
    private readonly string message;
    private readonly string indentifier;

    /// <summary>
    /// Without an identifier, Identifier returns an empty string rather than null.
    /// </summary>
    public LoggerProgressEventArgs(string message)
    {
      this.message = message;
      this.indentifier = string.Empty;
    }
    
    /// <summary>
    /// Chains to the one-argument constructor and then overwrites the empty identifier with the
    /// given one, which may still be null.
    /// </summary>
    public LoggerProgressEventArgs(string message, string indentifier) : this(message)
    {
      this.indentifier = indentifier;
    }

    public string Message
    {
      get { return this.message; }
    }
    
    public string Identifier
    {
      get { return this.indentifier; }
    }
  }


  /// <summary>
  /// Unlike the other variants, this one holds an operation description rather than a message.
  /// </summary>
  public class LoggerOperationEventArgs : EventArgs
  {
    private readonly string operationDescription;

    public LoggerOperationEventArgs(string operationDescription)
    {
      this.operationDescription = operationDescription;
    }

    public string OperationDescription
    {
      get { return this.operationDescription; }
    }
  }
}
