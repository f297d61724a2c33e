/*
 * Adapts a grid's native scroll manager, reached through the grid control's m_scrollMgr member, to
 * IScrollManager. The constructor resolves the scroll manager and reads the grid line width once.
 * Every other property reads the named member of the scroll manager anew on each call, so the
 * values reflect the current scroll position. The methods forward calls by name, either to the
 * scroll manager or, for UpdateScrollableAreaRect, to the grid control itself.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common.Utils;
using PHnqbjEu6snyxLpuxY2;

namespace ScrollManagers
{
	internal class ScrollManagerAdapter : IScrollManager, IDisposable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScrollManagerAdapter(GridView nativeGrid)
		{
			this.gridView = nativeGrid;
			// Must be resolved before the next line, which looks up GRID_LINE_WIDTH on this
			// object's runtime type rather than on an instance.
			this.scrollManager = ReflectionUtils.Get<object>(nativeGrid.GridControl, "m_scrollMgr");
			this.GridLineWidth = ReflectionUtils.Get<int>(this.scrollManager.GetType(), "GRID_LINE_WIDTH");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Only the scroll manager is released; later property reads and forwarded calls pass a
			// null target to Accessor.
			this.scrollManager = null;
		}

		public int GridLineWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.gridLineWidth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.gridLineWidth = value;
			}
		}

		/// <summary>
		/// Example: with FirstRowIndex 0 and RowsNumber 100, the result is true for LastRowIndex 99
		/// and false for LastRowIndex 100; any FirstRowIndex above 0 makes it true.
		/// </summary>
		public bool HasVertialScroll
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// This is true when the view is scrolled away from the top or the last visible row
				// index is below the row count.
				return this.FirstRowIndex > 0L || this.LastRowIndex < this.RowsNumber;
			}
		}

		public int FirstColumnIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.scrollManager, "FirstColumnIndex", null);
			}
		}

		public int LastColumnIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.scrollManager, "LastColumnIndex", null);
			}
		}

		public long FirstRowIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<long>(this.scrollManager, "FirstRowIndex", null);
			}
		}

		public long LastRowIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<long>(this.scrollManager, "LastRowIndex", null);
			}
		}

		public int CellHeight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.scrollManager, "CellHeight", null);
			}
		}

		public uint FirstScrollableRowIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<uint>(this.scrollManager, "FirstScrollableRowIndex", null);
			}
		}

		public int FirstScrollableColumnIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.scrollManager, "FirstScrollableColumnIndex", null);
			}
		}

		public int FirstColumnPos
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.scrollManager, "FirstColumnPos", null);
			}
		}

		public int FirstRowPos
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.scrollManager, "FirstRowPos", null);
			}
		}

		public long RowsNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<long>(this.scrollManager, "RowsNumber", null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnsureCellIsVisible(long rowIndex, int colIndex)
		{
			// The column index is first translated through Cn0eEfs9hw().YoRqjsf8k7; a negative
			// result ends the call quietly without scrolling.
			int num = this.gridView.Cn0eEfs9hw().YoRqjsf8k7(colIndex);
			if (num < 0)
			{
				return;
			}
			// The row index goes through unchanged, boxed as a long, while the column argument is
			// the translated value, not colIndex.
			Accessor.InvokeVoid(this.scrollManager, "EnsureCellIsVisible", new object[] { rowIndex, num });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnSAChange(Rectangle rect)
		{
			Accessor.InvokeVoid(this.scrollManager, "OnSAChange", new object[] { rect });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void UpdateScrollableAreaRect()
		{
			Accessor.InvokeVoid(this.gridView.GridControl, "UpdateScrollableAreaRect", new object[0]);
		}

		private GridView gridView;

		private object scrollManager;

		private int gridLineWidth;
	}
}
