namespace Devart.SytaTor
{
  public partial interface ISchemaObjectNameConverter
  {
    /// <summary>
    /// The name as the server keeps it: without the quotes a script may write around it.
    /// </summary>
    string NormalizeObjectName(string name);
  }
}
