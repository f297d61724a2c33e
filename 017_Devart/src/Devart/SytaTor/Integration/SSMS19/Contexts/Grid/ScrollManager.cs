/*
 * Exposes a grid control's internal scroll manager. The native object is taken from the control's
 * m_scrollMgr field once, at construction, while each property reads its named member live through
 * Accessor, so values track scrolling. GRID_LINE_WIDTH is read from the native type once and
 * cached. The grid passed in must already have GridControl set. EnsureCellIsVisible goes through
 * the grid's columns to turn a column index into the one the native manager expects.
 */
using System;
using System.Drawing;

using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration.SSMS19.Contexts.Grid
{
	internal class ScrollManager : IScrollManager, IDisposable
	{
		private QueryResultGrid grid;
		private object nativeScrollManager;
		private int gridLineWidth;
		public ScrollManager(QueryResultGrid grid)
		{
			this.grid = grid;
			nativeScrollManager = ReflectionUtils.Get<object>(grid.GridControl, "m_scrollMgr");
			// The value is read from the Type rather than the instance, so it is a type-level
			// member, and it is cached for the life of this object.
			GridLineWidth = ReflectionUtils.Get<int>(nativeScrollManager.GetType(), "GRID_LINE_WIDTH");
		}
		/// <summary>
		/// After this, every property and method passes null to Accessor.
		/// </summary>
		public void Dispose()
		{
			nativeScrollManager = null;
		}
		public int GridLineWidth
		{
			get
			{
				return gridLineWidth;
			}
			private set
			{
				gridLineWidth = value;
			}
		}
		public bool HasVertialScroll
		{
			get
			{
				// True when the view is scrolled down or not every row is shown. For
				// example, with FirstRowIndex 0, LastRowIndex 20 and 100 rows the result is true,
				// and it stays true once the view is scrolled down.
				return FirstRowIndex != 0L || LastRowIndex < RowsNumber;
			}
		}
		public int FirstColumnIndex
		{
			get
			{
				return Accessor.Get<int>(nativeScrollManager, "FirstColumnIndex");
			}
		}
		public int LastColumnIndex
		{
			get
			{
				return Accessor.Get<int>(nativeScrollManager, "LastColumnIndex");
			}
		}
		public long FirstRowIndex
		{
			get
			{
				return Accessor.Get<long>(nativeScrollManager, "FirstRowIndex");
			}
		}
		public long LastRowIndex
		{
			get
			{
				return Accessor.Get<long>(nativeScrollManager, "LastRowIndex");
			}
		}
		public int CellHeight
		{
			get
			{
				return Accessor.Get<int>(nativeScrollManager, "CellHeight");
			}
		}
		/// <summary>
		/// Unlike the other row indexes, this value is read as an unsigned 32-bit value.
		/// </summary>
		public uint FirstScrollableRowIndex
		{
			get
			{
				return Accessor.Get<uint>(nativeScrollManager, "FirstScrollableRowIndex");
			}
		}
		public int FirstScrollableColumnIndex
		{
			get
			{
				return Accessor.Get<int>(nativeScrollManager, "FirstScrollableColumnIndex");
			}
		}
		public int FirstColumnPos
		{
			get
			{
				return Accessor.Get<int>(nativeScrollManager, "FirstColumnPos");
			}
		}
		public int FirstRowPos
		{
			get
			{
				return Accessor.Get<int>(nativeScrollManager, "FirstRowPos");
			}
		}
		public long RowsNumber
		{
			get
			{
				return Accessor.Get<long>(nativeScrollManager, "RowsNumber");
			}
		}
		/// <summary>
		/// The column index is first converted through the columns snapshot. A negative result, for
		/// example -1 for a column that is not found, makes the call do nothing.
		/// </summary>
		public void EnsureCellIsVisible(long rowIndex, int colIndex)
		{
			int num = grid.Columns.GetColumnIndexSnapShot(colIndex);
			if (num < 0)
			{
				return;
			}
			Accessor.InvokeVoid(nativeScrollManager, "EnsureCellIsVisible", rowIndex, num);
		}
		/// <summary>
		/// Forwards a new scrollable-area rectangle to the native manager.
		/// </summary>
		internal void OnSAChange(Rectangle rect)
		{
			Accessor.InvokeVoid(nativeScrollManager, "OnSAChange", rect);
		}
		/// <summary>
		/// Unlike the other calls here, this one is invoked on the grid control, not on the native
		/// scroll manager.
		/// </summary>
		internal void UpdateScrollableAreaRect()
		{
			Accessor.InvokeVoid(grid.GridControl, "UpdateScrollableAreaRect");
		}
	}
}
