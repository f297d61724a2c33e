// Stand-in for the host (SSMS): the query document's script and connection, and its Execute. The host's Execute
// command goes to the add-in (the shell's command "Execute" of the group "Query", which 017's integration module
// handles), and the document runs its script when the add-in starts it.
using System.Data;
using Devart.Shell;
using Devart.SytaTor;

namespace Ssms
{
  public sealed partial class QueryDocument : ISqlDocument, IConnectable, IQueryExecutableDocument
  {
    public string Sql
    {
      get => Text;
      set => Text = value;
    }

    /// <summary>The host runs the script itself: no operation of the add-in runs it.</summary>
    public IAsyncSqlOperation AsyncSqlOperation => null;

    public IDataConnectionSupport ConnectionSupport { get; set; }

    /// <summary>The user's Execute in this document.</summary>
    public CommandStatus Execute() => ServiceManager.Commands.InvokeCommand("Execute", "Query", this);

    /// <summary>The host runs the script with its own client, on a connection of its own to the connection's server.</summary>
    public void StartExecution()
    {
      using (var connection = new System.Data.SqlClient.SqlConnection(ConnectionSupport.ConnectionString))
      using (IDbCommand command = connection.CreateCommand())
      {
        connection.Open();
        command.CommandText = Sql;
        command.ExecuteNonQuery();
      }
    }
  }
}
