namespace Devart.SytaTor
{
  /// <summary>
  /// A provider's rules for the columns a DML statement may write (the data import drops the mappings into columns that
  /// an insert or an update cannot set); resolved from the provider's container when the provider registers one.
  /// </summary>
  public interface IDmlObjectHelper
  {
    bool CanInsertInto(IDbColumn column);

    bool CanUpdateColumn(IDbColumn column);
  }
}
