namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// An object the dependency sorter (006, 007) orders: the database object it stands for (null: left unsorted).
  /// DbObject is one, standing for itself.
  /// </summary>
  public interface IDependencySortProvider
  {
    IDbObject SortEntity { get; }
  }
}
