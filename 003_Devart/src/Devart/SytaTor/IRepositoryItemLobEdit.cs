namespace Devart.SytaTor
{
  /// <summary>
  /// A grid cell editor of large values: the data its popup edits, whether its icon is drawn and whether
  /// the column may be filtered.
  /// </summary>
  public interface IRepositoryItemLobEdit
  {
    ILobData DefaultLobData { get; }
    bool DisplayIcon { get; }
    bool RestrictFiltering { get; set; }
  }
}
