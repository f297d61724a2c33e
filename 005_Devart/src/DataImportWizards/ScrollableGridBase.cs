using System.Windows.Forms;

namespace DataImportWizards
{
	/// <summary>
	/// Abstract class for implementing custom scrollable controls.
	/// </summary>
	internal abstract class ScrollableGridBase : Control
	{
		private int _scrollOffsetX;
		private int _scrollOffsetY;
		private int _headerOffsetY;

		public ScrollableGridBase()
		{
			// enable control for doublebuffering
			this.DoubleBuffered = true;
			this.ResizeRedraw = true;
		}

		public int GetScrollX()
		{
			return _scrollOffsetX;
		}

		public void SetScrollX(int value)
		{
			if (_scrollOffsetX != value)
			{
				_scrollOffsetX = value;
				this.Invalidate(ClientRectangle);
			}
		}

		public int GetScrollY()
		{
			return _scrollOffsetY;
		}

		public void SetScrollY(int value)
		{
			if (_scrollOffsetY != value)
			{
				_scrollOffsetY = value;
				this.Invalidate(ClientRectangle);
			}
		}

		/// <summary>
		/// Gets the header offset in pixels (ordinate).
		/// </summary>
		public int GetContentTop()
		{
			return _headerOffsetY;
		}

		/// <summary>
		/// Sets the header offset in pixels (ordinate).
		/// </summary>
		/// <param name="value">The header offset ordinate in pixels.</param>
		public void SetContentTop(int value)
		{
				if (_headerOffsetY != value)
				{
					_headerOffsetY = value;
					// Negative offsets are clamped to zero after storing, so the change check
					// compares against the clamped value.
					if (_headerOffsetY < 0)
						_headerOffsetY = 0;
					this.Invalidate(ClientRectangle);
				}
		}
	}
}
