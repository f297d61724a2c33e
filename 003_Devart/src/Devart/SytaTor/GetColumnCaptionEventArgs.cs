using System;
using DevExpress.XtraGrid.Columns;

namespace Devart.SytaTor
{
  /// <summary>Asks for a column's header caption (DataGridView.QueryColumnCaption); a null caption keeps the column's own.</summary>
  internal class GetColumnCaptionEventArgs : EventArgs
  {
    public GetColumnCaptionEventArgs(GridColumn column)
    {
      Column = column;
    }

    public GridColumn Column { get; }

    public string Caption { get; set; }
  }
}
