/*
 * Wraps a grid object and reads or writes its header height, scrollable-area rectangle and
 * per-cell font by member name through Accessor, on every access.
 */
using System;
using System.Drawing;

using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration.SSMS19.Contexts.Grid
{
	internal class GridViewInfo : IGridViewInfo, IDisposable
	{
		private object grid;
		public GridViewInfo(object grid)
		{
			this.grid = grid;
		}
		/// <summary>
		/// Only drops the reference; later property or method calls pass null to Accessor.
		/// </summary>
		public void Dispose()
		{
			grid = null;
		}
		public int HeaderHeight
		{
			get
			{
				return Accessor.Get<int>(grid, "HeaderHeight");
			}
		}
		public Rectangle ScrollableArea
		{
			get
			{
				return Accessor.Get<Rectangle>(grid, "m_scrollableArea");
			}
			set
			{
				Accessor.Set(grid, "m_scrollableArea", value);
			}
		}
		public Font GetCellFont(long rowIndex, object gridColumn)
		{
			return Accessor.Invoke<Font>(grid, "GetCellFont", rowIndex, gridColumn);
		}
	}
}
