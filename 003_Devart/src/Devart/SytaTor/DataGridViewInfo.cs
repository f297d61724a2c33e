/*
 * Grid layout info that lets the owning DataGridView supply column captions. It also removes the
 * bottom border of one column that has a fixed identifier as its name.
 */
namespace Devart.SytaTor
{
	using DevExpress.XtraGrid.Drawing;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraGrid.Views.Grid.ViewInfo;

	public class DataGridViewInfo : GridViewInfo
	{
		public DataGridViewInfo(GridView gridView) : base(gridView)
		{
		}

		protected override void CalcColumnInfo(GridColumnInfoArgs ci, ref int lastLeft, bool lastColumn)
		{
			if (ci.Column != null && ci.Column.Name == "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}")
			{
				ci.Info.AllowBottomBorder = false;
			}
			// Keeps the caption already computed when the view returns null for this column.
			ci.Caption = (base.View as DataGridView).GetColumnCaption(ci.Column) ?? ci.Caption;
			base.CalcColumnInfo(ci, ref lastLeft, lastColumn);
		}
	}
}
