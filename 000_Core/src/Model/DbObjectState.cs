namespace Devart.SytaTor
{
  /// <summary>
  /// Whether a database object exists on the server or is still to be created (parts 005, 006): the members their
  /// callers name, some under more than one name.
  /// </summary>
  public enum DbObjectState
  {
    Unknown,
    Existing,
    Pending,
    New,
    Create,
    Inserted,
    NotExist,
    None = Unknown,
    Missing = NotExist,
    NotExists = NotExist
  }
}
