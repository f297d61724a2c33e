namespace Devart.SytaTor.DataImport.Strategies
{
  /// <summary>
  /// How the SQL Server script builder places a custom statement (its flags: 1 closes the current batch before the
  /// statement, 2 after it). Build stands alone between batches, as a CREATE TABLE or SET NOEXEC must.
  /// </summary>
  internal static class StatementMode
  {
    public const int Build = 1 | 2;
  }
}
