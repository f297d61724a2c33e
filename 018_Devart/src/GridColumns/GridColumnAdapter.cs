/*
 * Wraps a native grid column object and exposes its properties by reading named members of it
 * through Accessor. The column type is read once in the constructor and cached. The text format,
 * column index and pixel width are fetched from the native object on every access, so they follow
 * later changes to it. Dispose only drops the native reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common.Utils;

namespace GridColumns
{
	internal class GridColumnAdapter : IGridColumn, IDisposable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GridColumnAdapter(object native)
		{
			this.ColumnNative = native;
			// Cached here, so after Dispose ColumnType and IsTextColumn still answer from this
			// value.
			this.ColumnType = Accessor.Get<int>(this.ColumnNative, "m_myColType", null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			this.ColumnNative = null;
		}

		public int ColumnType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.columnType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.columnType = value;
			}
		}

		public bool IsTextColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only the type values 5 and 1 count as text; any other value gives false.
				return this.ColumnType == 5 || this.ColumnType == 1;
			}
		}

		public object ColumnNative
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.columnNative;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.columnNative = value;
			}
		}

		public TextFormatFlags TextFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<TextFormatFlags>(this.ColumnNative, "m_textFormat", null);
			}
		}

		public int ColumnIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.ColumnNative, "m_myColumnIndex", null);
			}
		}

		public int WidthInPixels
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Accessor.Get<int>(this.ColumnNative, "WidthInPixels", null);
			}
		}

		private int columnType;

		private object columnNative;
	}
}
