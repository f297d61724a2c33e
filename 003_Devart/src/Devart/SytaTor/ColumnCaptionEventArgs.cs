/*
 * Event data that carries a grid column, fixed at construction, and a caption that handlers read
 * and replace; the caption starts as null.
 */
using System;
using DevExpress.XtraGrid.Columns;
namespace Devart.SytaTor
{
	internal class ColumnCaptionEventArgs : EventArgs
	{
		private readonly GridColumn column;

		private string caption;

		public GridColumn Column
		{
			get
			{
				return column;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		public ColumnCaptionEventArgs(GridColumn column)
		{
			this.column = column;
		}
	}
}
