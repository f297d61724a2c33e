/*
 * Wraps one query-result grid control and builds the helpers that work on it: scroll manager,
 * storage, view info, columns, selection, keyboard and non-scroll-area behavior. Some helpers
 * receive the raw control and others receive this wrapper, so the wrapper's GridControl must be
 * set before they are built. The focused-cell readers combine three helpers: Selection gives the
 * current row and column, Columns maps the column, and GridStorage returns the data. Disposal runs
 * when the control itself is disposed, or when Dispose is called directly.
 */
using System;
using System.Windows.Forms;

using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.Integration.Ssms;

namespace Devart.SytaTor.Integration.SSMS19.Contexts.Grid
{
	internal class QueryResultGrid : IFocusable, IDisposable, IQueryResultGrid
	{
		private ScrollManager scrollManager;

		private Dev10AddInEditorGridStorage gridStorage;

		private GridViewInfo gridViewInfo;

		private Dev10AddInEditorGridColumns columns;

		private GridSelectionManager selection;

		private Dev10AddInEditorGridKeyboard keyboard;

		private Dev10AddInEditorNonScrollArea behavior;

		private int bottomPadding;

		private EventHandler bottomPaddingChanged;

		private bool isDisposed;

		private Control gridControl;
		/// <summary>
		/// GridControl is assigned first because the ScrollManager constructor reads
		/// grid.GridControl to find the native scroll manager. If the argument is not a Control,
		/// the cast throws before any helper is built.
		/// </summary>
		public QueryResultGrid(object gridControl)
		{
			GridControl = (Control)gridControl;
			scrollManager = new ScrollManager(this);
			gridStorage = new Dev10AddInEditorGridStorage(gridControl);
			gridViewInfo = new GridViewInfo(gridControl);
			columns = new Dev10AddInEditorGridColumns(gridControl);
			selection = new GridSelectionManager(this);
			keyboard = new Dev10AddInEditorGridKeyboard(gridControl);
			behavior = new Dev10AddInEditorNonScrollArea(this);
			// Ties this wrapper's lifetime to the control, so the helpers are released when the
			// control is disposed.
			GridControl.Disposed += new EventHandler(OnGridControlDisposed);
		}
		public int BottomPadding
		{
			get
			{
				return bottomPadding;
			}
			set
			{
				// The event fires only on a real change; assigning the current value raises
				// nothing.
				if (bottomPadding != value)
				{
					bottomPadding = value;
					bottomPaddingChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Each helper is disposed once and then set to null, so a repeated call skips them and
		/// only sets IsDisposed again. Afterwards the internal helper properties return null.
		/// </summary>
		public void Dispose()
		{
			if (behavior != null)
			{
				behavior.Dispose();
				behavior = null;
			}
			if (scrollManager != null)
			{
				scrollManager.Dispose();
				scrollManager = null;
			}
			if (gridStorage != null)
			{
				gridStorage.Dispose();
				gridStorage = null;
			}
			if (gridViewInfo != null)
			{
				gridViewInfo.Dispose();
				gridViewInfo = null;
			}
			if (selection != null)
			{
				selection.Dispose();
				selection = null;
			}
			if (columns != null)
			{
				columns.Dispose();
				columns = null;
			}
			if (keyboard != null)
			{
				keyboard.Dispose();
				keyboard = null;
			}
			if (GridControl != null)
			{
				GridControl = null;
			}
			IsDisposed = true;
		}
		/// <summary>
		/// The lock-free add/remove loop retries Combine or Remove until CompareExchange confirms
		/// that no other thread replaced the delegate in between.
		/// </summary>
		public event EventHandler BottomPaddingChanged
		{
			add
			{
				EventHandler current = bottomPaddingChanged;
				EventHandler original;
				do
				{
					original = current;
					EventHandler combined = (EventHandler)global::System.Delegate.Combine(original, value);
					current = global::System.Threading.Interlocked.CompareExchange(ref bottomPaddingChanged, combined, original);
				}
				while (current != original);
			}
			remove
			{
				EventHandler current = bottomPaddingChanged;
				EventHandler original;
				do
				{
					original = current;
					EventHandler combined = (EventHandler)global::System.Delegate.Remove(original, value);
					current = global::System.Threading.Interlocked.CompareExchange(ref bottomPaddingChanged, combined, original);
				}
				while (current != original);
			}
		}
		public bool IsDisposed
		{
			get
			{
				return isDisposed;
			}
			private set
			{
				isDisposed = value;
			}
		}
		public Control GridControl
		{
			get
			{
				return gridControl;
			}
			private set
			{
				gridControl = value;
			}
		}
		internal Dev10AddInEditorGridKeyboard Keyboard
		{
			get
			{
				return keyboard;
			}
		}
		internal ScrollManager ScrollManager
		{
			get
			{
				return scrollManager;
			}
		}
		internal Dev10AddInEditorGridStorage GridStorage
		{
			get
			{
				return gridStorage;
			}
		}
		internal GridViewInfo GridViewInfo
		{
			get
			{
				return gridViewInfo;
			}
		}
		internal Dev10AddInEditorGridColumns Columns
		{
			get
			{
				return columns;
			}
		}
		internal GridSelectionManager Selection
		{
			get
			{
				return selection;
			}
		}
		/// <summary>
		/// These explicit interface members hand out the same helper instances as the internal
		/// properties, typed as interfaces.
		/// </summary>
		IGridKeyboard IQueryResultGrid.Keyboard
		{
			get
			{
				return keyboard;
			}
		}
		IScrollManager IQueryResultGrid.ScrollManager
		{
			get
			{
				return scrollManager;
			}
		}
		IGridStorage IQueryResultGrid.GridStorage
		{
			get
			{
				return gridStorage;
			}
		}
		IGridViewInfo IQueryResultGrid.GridViewInfo
		{
			get
			{
				return gridViewInfo;
			}
		}
		IGridColumns IQueryResultGrid.Columns
		{
			get
			{
				return columns;
			}
		}
		ISelectionManager IQueryResultGrid.Selection
		{
			get
			{
				return selection;
			}
		}
		public bool IsFocused
		{
			get
			{
				return GridControl.Focused;
			}
		}
		/// <summary>
		/// Read from the control's private field on each access, so it follows the control's
		/// current state.
		/// </summary>
		public bool WithHeader
		{
			get
			{
				return Accessor.Get<bool>(GridControl, "m_withHeader");
			}
		}
		/// <summary>
		/// Selection.CurrentColumn indexes into columns.Columns, and that entry's ColumnIndex is
		/// what storage receives. Any exception, such as an index out of range, yields null.
		/// </summary>
		public string GetFocusedCellText()
		{
			try
			{
				return GridStorage.GetCellDataAsString(Selection.CurrentRow, columns.Columns[Selection.CurrentColumn].ColumnIndex);
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// Uses the same row and column mapping as GetFocusedCellText but returns the raw value;
		/// any exception yields null.
		/// </summary>
		public object GetFocusedCellValue()
		{
			try
			{
				return GridStorage.GetCellData(Selection.CurrentRow, columns.Columns[Selection.CurrentColumn].ColumnIndex);
			}
			catch
			{
				return null;
			}
		}
		private void OnGridControlDisposed(object sender, EventArgs args)
		{
			Dispose();
		}
	}
}
