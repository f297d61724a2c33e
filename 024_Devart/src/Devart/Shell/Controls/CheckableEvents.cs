using System;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Provides data for the CheckChanged events
	/// </summary>
	public class CheckChangedEventArgs : EventArgs
	{
		private CheckState checkState;
		private int rowIndex;
		private int rowHandle;
		private DevExpress.XtraGrid.Columns.GridColumn column;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="column">Grid column</param>
		/// <param name="rowHandle">Row handle</param>
		/// <param name="rowIndex">Row index</param>
		/// <param name="checkState">Check state</param>
		public CheckChangedEventArgs(DevExpress.XtraGrid.Columns.GridColumn column, int rowHandle, int rowIndex, CheckState checkState)
		{
			this.column = column;
			this.rowIndex = rowIndex;
			this.checkState = checkState;
			this.rowHandle = rowHandle;
		}

		/// <summary>
		/// Gets the grid column.
		/// </summary>
		public DevExpress.XtraGrid.Columns.GridColumn Column
		{
			get { return column; }
		}

		/// <summary>
		/// Gets the check state.
		/// </summary>
		public CheckState CheckState
		{
			get { return checkState; }
		}

		/// <summary>
		/// Gets the row handle.
		/// </summary>
		public int RowHandle
		{
			get { return rowHandle; }
		}

		/// <summary>
		/// Gets the row's index.
		/// </summary>
		public int RowIndex
		{
			get { return rowIndex; }
		}
	}

	/// <summary>
	/// Provides data for the HeaderCheckToggled event
	/// </summary>
	public class HeaderCheckToggledEventArgs : EventArgs
	{
		private DevExpress.XtraGrid.Columns.GridColumn column;
		private bool isChecked;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="column">Grid column</param>
		/// <param name="isChecked">Is the check mark on the header checked</param>
		public HeaderCheckToggledEventArgs(DevExpress.XtraGrid.Columns.GridColumn column, bool isChecked)
		{
			this.column = column;
			this.isChecked = isChecked;
		}

		/// <summary>
		/// Gets the grid column.
		/// </summary>
		public DevExpress.XtraGrid.Columns.GridColumn Column
		{
			get { return column; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is checked.
		/// </summary>
		public bool Checked
		{
			get { return isChecked; }
		}
	}
}
