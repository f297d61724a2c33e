namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
  using System.Data;
  using Devart.SytaTor.ExecutionListener.Interfaces;

  /// <summary>
  /// Represents a service for retrieving transaction information from a database connection.
  /// </summary>
  internal class SqlServerTransactionService : IExecutionTransactionService
  {
    /// <summary>
    /// Gets the number of open transactions for the specified database connection.
    /// </summary>
    /// <param name="connection">The database connection.</param>
    /// <param name="database">The name of the database.</param>
    /// <param name="providerId">The provider ID.</param>
    /// <returns>The number of open transactions, or 0 if it cannot be determined.</returns>
    public int GetOpenTransactionCount(IDbConnection connection, string database, string providerId)
    {
      // @@trancount counts open transactions for the session of this connection, so the database
      // and provider arguments do not affect the result.
      string query = "SELECT @@trancount";
      try
      {
        IDbCommand command = connection.CreateCommand();
        command.CommandText = query;
        // @@trancount is an int, so the unboxing cast matches the scalar's type.
        return (int)command.ExecuteScalar();
      }
      catch
      {
        // Any failure, such as a closed connection, is reported as zero open transactions instead
        // of being thrown.
        return 0;
      }
    }
  }
}
