/*
 * Scroll info for a grid view that builds its horizontal bar as a DataGridHScroll, always laid out
 * left to right.
 */
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	class DataGridScroolInfo : ScrollInfo
	{
		public DataGridScroolInfo(BaseView view)
			: base(view) { }

		protected override HCrkScrollBar CreateHScroll()
		{
			DataGridHScroll hScroll = new DataGridHScroll(this);
			hScroll.RightToLeft = RightToLeft.No;
			return hScroll;
		}
	}


}
