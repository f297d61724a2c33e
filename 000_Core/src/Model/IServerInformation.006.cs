namespace Devart.SytaTor
{
  public partial interface IServerInformation
  {
    /// <summary>A property of the server that depends on arguments (the SQL Server DML generator of 007 asks for IsSqlAzure with none).</summary>
    object GetProperty(string name, params object[] args);
  }
}
