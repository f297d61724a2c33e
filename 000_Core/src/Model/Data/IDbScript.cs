using System;

namespace Devart.SytaTor.Data
{
  /// <summary>
  /// A SQL script run statement by statement on a connection (parts 010, 011, 017, 020): its text (or a reader it opens),
  /// its connection, Execute and Reset, and an event per statement and per error.
  /// </summary>
  public partial interface IDbScript
  {
    string ScriptText { get; set; }

    System.Data.IDbConnection Connection { get; set; }

    System.Collections.IList Statements { get; }

    void Open(System.IO.TextReader reader);

    void Execute();

    void Reset();
  }
}
