/*
 * Filter column collection for a DataGridView that wraps each grid column in a
 * DataGridFilterColumn, so the filter editor uses its clause rules.
 */
using Devart.SytaTor;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.FilterEditor;
namespace Devart.SytaTor
{
	internal class DataGridFilterColumnCollection : ViewFilterColumnCollection
	{
		public DataGridFilterColumnCollection(DataGridView view) : base(view)
		{
		}

		protected override FilterColumn CreateFilterColumn(GridColumn column)
		{
			return new DataGridFilterColumn(column);
		}
	}
}
