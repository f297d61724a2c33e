using DevExpress.Utils;

namespace Devart.SytaTor
{
  /// <summary>
  /// A grid column's edit, sort and filter permissions as the data editor first set them, kept by the column's index so
  /// that they can be given back after a read-only spell.
  /// </summary>
  public class ExtendedGridColumnProperties
  {
    public ExtendedGridColumnProperties(bool allowEdit, DefaultBoolean allowSort, bool allowFilter, int columnIndex)
    {
      AllowEdit = allowEdit;
      AllowSort = allowSort;
      AllowFilter = allowFilter;
      ColumnIndex = columnIndex;
    }

    public bool AllowEdit { get; }

    public DefaultBoolean AllowSort { get; }

    public bool AllowFilter { get; }

    public int ColumnIndex { get; }
  }
}
