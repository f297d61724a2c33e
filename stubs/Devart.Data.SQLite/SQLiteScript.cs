// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): a script of several statements,
// run one after another on a connection (025 builds its metadata store with it).
using System;

namespace Devart.Data.SQLite
{
  public class SQLiteScript : IDisposable
  {
    private readonly SQLiteCommand command;

    public SQLiteScript(string scriptText, SQLiteConnection connection)
    {
      command = new SQLiteCommand(scriptText, connection);
    }

    /// <summary>Runs every statement of the script in order; SQLite stops at the first that fails.</summary>
    public void Execute()
    {
      command.ExecuteNonQuery();
    }

    public void Dispose()
    {
      command.Dispose();
    }
  }
}
