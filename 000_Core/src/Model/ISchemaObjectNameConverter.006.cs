namespace Devart.SytaTor
{
  public partial interface ISchemaObjectNameConverter
  {
    /// <summary>The name as a script writes it, quoted where the server needs it (the SQL Server script builder of 007).</summary>
    string Validate(string name);
  }
}
