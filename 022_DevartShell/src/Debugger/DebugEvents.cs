/*
 * Holds the data passed with debugger events: breakpoint locations, break, error, start and
 * frame-change arguments, debug targets and variables. It also adds extension methods that sort an
 * IDebuggerService's Status into started, running, debugging and waiting. Properties have private
 * setters or readonly backing fields, except Cancel, which handlers of the cancelable events can
 * write.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using Devart.Shell.Resources;

namespace Devart.Shell.Debugger
{
  /// <summary>
  /// Pairs a document, named by moniker and editor factory id, with an editor span and a runtime
  /// span, which may differ.
  /// </summary>
  public class BreakpointLocation
  {
    private readonly Guid editorFactoryId;
    private readonly string documentMoniker;
    private readonly Rectangle editorSpan;
    private readonly Rectangle runtimeSpan;

    /// <summary>
    /// Uses the single span as both the editor span and the runtime span.
    /// </summary>
    public BreakpointLocation(Guid editorFactoryId, string documentMoniker, Rectangle textSpan) : this(editorFactoryId, documentMoniker, textSpan, textSpan)
    {
    }

    public BreakpointLocation(Guid editorFactoryId, string documentMoniker, Rectangle editorSpan, Rectangle runtimeSpan)
    {
      this.editorFactoryId = editorFactoryId;
      this.documentMoniker = documentMoniker;
      this.editorSpan = editorSpan;
      this.runtimeSpan = runtimeSpan;
    }

    public Guid EditorFactoryId
    {
      get { return editorFactoryId; }
    }

    public string DocumentMoniker
    {
      get { return documentMoniker; }
    }

    public Rectangle EditorSpan
    {
      get { return editorSpan; }
    }

    public Rectangle RuntimeSpan
    {
      get { return runtimeSpan; }
    }
  }

  public class DebugBreakEventArgs : EventArgs
  {
    public DebugBreakEventArgs(BreakReason breakReason, IList<IStackFrame> callStack)
    {
      BreakReason = breakReason;
      CallStack = callStack;
    }

    public BreakReason BreakReason { get; private set; }
    public IList<IStackFrame> CallStack { get; private set; }
  }

  /// <summary>
  /// Carries a list of errors, an exception, or both, tagged with an error type and the kind of
  /// session that failed.
  /// </summary>
  public class DebugErrorEventArgs : EventArgs
  {
    public DebugErrorEventArgs(DebugErrorType errorType, IList<IError> errors, Exception exception)
    {
      ErrorType = errorType;
      Errors = errors;
      Exception = exception;
      // Other is the default; only the constructor that takes a SessionType replaces it.
      FailedSessionType = SessionType.Other;
    }

    public DebugErrorEventArgs(DebugErrorType errorType, IList<IError> errors) : this(errorType, errors, null) { }
    public DebugErrorEventArgs(DebugErrorType errorType, Exception exception) : this(errorType, null, exception) { }
    public DebugErrorEventArgs(DebugErrorType errorType, SessionType failedSessionType, Exception exception)
      : this(errorType, null, exception)
    {
      FailedSessionType = failedSessionType;
    }

    public SessionType FailedSessionType { get; private set; }
    public DebugErrorType ErrorType { get; private set; }
    public string DocumentMoniker { get; private set; }
    public IList<IError> Errors { get; private set; }
    public Exception Exception { get; private set; }
  }

  public class DebugEventArgs : EventArgs
  {
    public DebugEventArgs(IDebugContext context)
    {
      Context = context;
    }

    public IDebugContext Context { get; private set; }
  }

  public class DebugCancelEventArgs : DebugEventArgs
  {
    public DebugCancelEventArgs(IDebugContext context) : base(context)
    {
    }

    /// <summary>
    /// Starts false and is the only writable property in these event types, so a handler can set
    /// it.
    /// </summary>
    public bool Cancel { get; set; }
  }

  public class DebugStartingEventArgs : DebugCancelEventArgs
  {
    /// <summary>
    /// Adds the debug target to the cancelable arguments, so handlers can inspect what is about to
    /// start.
    /// </summary>
    public DebugStartingEventArgs(DebugTarget target, IDebugContext context) : base(context)
    {
      Target = target;
    }
    public DebugTarget Target { get; private set; }
  }

  /// <summary>
  /// Gathers what a start needs: the container that supplies the debugger, the debugger id, the
  /// first step, a point to run to, and a target kind with untyped data.
  /// </summary>
  public class DebugTarget
  {
    public DebugTarget(IIocContainer debuggerContainer, Guid debuggerId, StepKind initialStep, Point runToPoint, DebugTargetType targetType, object targetData)
    {
      Container = debuggerContainer;
      DebuggerId = debuggerId;
      InitialStep = initialStep;
      RunToPoint = runToPoint;
      TargetType = targetType;
      TargetData = targetData;
    }

    public IIocContainer Container { get; private set; }
    public Guid DebuggerId { get; private set; }
    public StepKind InitialStep { get; private set; }
    public Point RunToPoint { get; private set; }
    public DebugTargetType TargetType { get; private set; }
    public object TargetData { get; private set; }
  }

  public class FrameChangedEventArgs : EventArgs
  {
    public FrameChangedEventArgs(IStackFrame oldFrame, IStackFrame newFrame)
    {
      OldFrame = oldFrame;
      NewFrame = newFrame;
    }

    public IStackFrame OldFrame { get; private set; }
    public IStackFrame NewFrame { get; private set; }
  }

  /// <summary>
  /// A named value as display strings plus its type name, an untyped payload and a read-only flag.
  /// </summary>
  public class DebugVariable
  {
    public DebugVariable(string name, string value, string typeName, object data, bool readOnly)
    {
      Name = name;
      Value = value;
      TypeName = typeName;
      Data = data;
      ReadOnly = readOnly;
    }

    public string Name { get; private set; }
    public string Value { get; private set; }
    public string TypeName { get; private set; }
    public object Data { get; private set; }
    public bool ReadOnly { get; private set; }
  }

  public static class DebuggerServiceExtensions
  {
    /// <summary>
    /// True for every status except NotStarted, including Initializing.
    /// </summary>
    public static bool IsStarted(this IDebuggerService service)
    {
      return service.Status != DebugStatus.NotStarted;
    }

    public static bool IsRunning(this IDebuggerService service)
    {
      // Started means any status but NotStarted; running also excludes Initializing.
      return service.Status != DebugStatus.NotStarted && !(service.Status == DebugStatus.Initializing);
    }

    /// <summary>
    /// Tests five statuses by name, so NotStarted, Initializing and any status not listed return
    /// false. By contrast, IsRunning is true for every status other than NotStarted and
    /// Initializing.
    /// </summary>
    public static bool IsDebugging(this IDebuggerService service)
    {
      return service.Status == DebugStatus.Starting ||
        service.Status == DebugStatus.Started ||
        service.Status == DebugStatus.Executing ||
        service.Status == DebugStatus.Waiting ||
        service.Status == DebugStatus.Breaking;
    }

    public static bool IsWaiting(this IDebuggerService service)
    {
      return service.Status == DebugStatus.Waiting;
    }
  }
}
