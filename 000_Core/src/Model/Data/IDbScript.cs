using System;

namespace Devart.SytaTor.Data
{
  /// <summary>
  /// A SQL script run statement by statement on a connection: its text (or a reader it opens),
  /// its connection, Execute and Reset, and an event per statement and per error.
  /// </summary>
  public interface IDbScript
  {
    string ScriptText { get; set; }

    System.Data.IDbConnection Connection { get; set; }

    System.Collections.IList Statements { get; }

    void Open(System.IO.TextReader reader);

    void Execute();

    void Reset();

    // The events of a script that Execute Script (Restore) follows statement by statement.
    /// <summary>Raised before each statement runs; a handler that runs it itself marks it Executed, or skips it as Ignored.</summary>
    event EventHandler<DbStatementExecuteEventArgs> StatementExecute;

    /// <summary>Raised when a statement fails; the handler sets Ignore to go on with the next one.</summary>
    event EventHandler<ScriptErrorEventArgs> Error;
  }

  /// <summary>The kind of a statement of a script, as the provider's parser tells it.</summary>
  public enum SqlStatementType
  {
    Unknown,
    Select,
    Insert,
    Update,
    Delete,
    CreateDatabase,
    AlterDatabase,
    DropDatabase,
    UseDatabase
  }

  /// <summary>What became of a statement of a script: None leaves it to the script to run.</summary>
  public enum SqlStatementStatus
  {
    None,
    Executed,
    Ignored
  }

  public class DbStatementExecuteEventArgs : EventArgs
  {
    public DbStatementExecuteEventArgs(ISqlStatement statement, SqlStatementType statementType)
    {
      Statement = statement;
      StatementType = statementType;
    }

    public ISqlStatement Statement { get; private set; }

    public SqlStatementType StatementType { get; private set; }

    public SqlStatementStatus StatementStatus { get; set; }

    public string Text
    {
      get { return Statement.Text; }
    }

    /// <summary>The statement's offset in the script's text.</summary>
    public int Offset
    {
      get { return Statement.Offset; }
    }
  }

  public class ScriptErrorEventArgs : EventArgs
  {
    public ScriptErrorEventArgs(Exception exception, int lineNumber, int linePosition)
    {
      Exception = exception;
      LineNumber = lineNumber;
      LinePosition = linePosition;
    }

    public Exception Exception { get; private set; }

    public int LineNumber { get; private set; }

    public int LinePosition { get; private set; }

    /// <summary>Set by a handler to go on with the next statement.</summary>
    public bool Ignore { get; set; }
  }
}
