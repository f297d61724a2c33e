namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// An object defined by its source text (a procedure, function or trigger; parts 006, 007): its script is the
  /// source, written between the server's batch delimiters.
  /// </summary>
  public abstract class DbSourceObject : DbObject
  {
    protected DbSourceObject(string objectType, string name, string owner, string schemaName)
      : base(objectType, name, owner, schemaName)
    {
    }

    /// <summary>The object's source (CREATE PROCEDURE ... AS ...).</summary>
    public string Source { get; set; }

    public static bool IsSourceObject(IDbObject dbObject)
    {
      return dbObject is DbSourceObject;
    }
  }
}
