namespace Devart.SytaTor.DbObjects
{
  public partial interface IDbObjectDescriber
  {
    /// <summary>Reads one object's definition (columns, keys ...) from its server (parts 006, 008).</summary>
    void DescribeSingleObject(IDbObject dbObject);
  }
}
