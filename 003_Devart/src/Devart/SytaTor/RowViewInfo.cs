/*
 * Holds one row's view state: its display height and its edit and selected flags. These are plain
 * read-write values that the constructor sets all at once.
 */
using System.Windows.Forms;

namespace Devart.SytaTor
{
	internal class RowViewInfo
	{
		private int viewHeight;

		private bool edit = false;

		private bool selected = false;

		public RowViewInfo(int viewHeight, bool edit, bool selected)
		{
			ViewHeight = viewHeight;
			Edit = edit;
			Selected = selected;
		}

		public int ViewHeight
		{
			get
			{
				return viewHeight;
			}
			set
			{
				viewHeight = value;
			}
		}

		public bool Edit
		{
			get
			{
				return edit;
			}
			set
			{
				edit = value;
			}
		}

		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}
	}
}
