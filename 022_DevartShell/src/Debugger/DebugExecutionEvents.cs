using System;
using System.Collections.Generic;
using System.Data;
using Devart.Shell.Debugger;

namespace Devart.Shell.Core.Interfaces.Services.Debugger
{
  /// <summary>
  /// A statement of the debugged batch has completed.
  /// </summary>
  public class BatchExecutedEventArgs : EventArgs
  {
    public BatchExecutedEventArgs(DebugStatementInfo statement, IDbCommand command, int recordsAffected, IDataReader resultSet)
    {
      Statement = statement;
      Command = command;
      RecordsAffected = recordsAffected;
      ResultSet = resultSet;
    }

    public DebugStatementInfo Statement { get; private set; }
    public IDbCommand Command { get; private set; }
    public int RecordsAffected { get; private set; }
    public IDataReader ResultSet { get; private set; }
  }

  /// <summary>
  /// A frame was pushed onto the call stack of the debugged code.
  /// </summary>
  public class StackFramePushedEventArgs : EventArgs
  {
    public StackFramePushedEventArgs(FrameInfo frameInfo, string moniker, string text)
    {
      FrameInfo = frameInfo;
      Moniker = moniker;
      Text = text;
    }

    public FrameInfo FrameInfo { get; private set; }
    public string Moniker { get; private set; }
    public string Text { get; private set; }
  }

  /// <summary>
  /// The statements of the debugged batch have been prepared.
  /// </summary>
  public class ExecutionPreparedEventArgs : EventArgs
  {
    public ExecutionPreparedEventArgs(IList<DebugStatementInfo> statements)
    {
      Statements = statements;
    }

    public IList<DebugStatementInfo> Statements { get; private set; }
  }

  /// <summary>
  /// A statement of the debugged batch is about to run or has run.
  /// </summary>
  public class ExpressionExecuteEventArgs : EventArgs
  {
    public ExpressionExecuteEventArgs(DebugStatementInfo statementInfo)
    {
      StatementInfo = statementInfo;
    }

    public DebugStatementInfo StatementInfo { get; private set; }
  }
}
