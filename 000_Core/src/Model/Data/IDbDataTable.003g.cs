namespace Devart.SytaTor.Data
{
  /// <summary>The update mode of a data table that the data editor's grid (003) reads.</summary>
  public partial interface IDbDataTable
  {
    /// <summary>Whether row changes are kept until the table is saved (else each is written at once).</summary>
    bool CachedUpdates { get; set; }
  }
}
