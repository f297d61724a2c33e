/*
 * Scroll info for a grid view that supplies a DataGridHScroll as its horizontal scroll bar, with
 * right-to-left layout switched off.
 */
namespace Devart.SytaTor
{
	using DevExpress.XtraGrid.Scrolling;
	using DevExpress.XtraGrid.Views.Base;
	using Devart.SytaTor;
	using System.Windows.Forms;

	internal class DataGridScrollInfo : ScrollInfo
	{
		public DataGridScrollInfo(BaseView view) : base(view)
		{
		}

		protected override HCrkScrollBar CreateHScroll()
		{
			DataGridHScroll dataGridHScroll = new DataGridHScroll(this);
			dataGridHScroll.RightToLeft = RightToLeft.No;
			return dataGridHScroll;
		}
	}
}
