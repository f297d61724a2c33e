using System.Windows.Forms;

using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.Shell.Controls
{
	#region Header check controller

	/// <summary>
	/// Provides grid view behavior for a check tree "header" (the check value is stored in a grid row's cell).
	/// </summary>
	public class HeaderCheckController : BaseCheckController
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="column">Associated grid column</param>
		public HeaderCheckController(GridColumn column)
			: base(column)
		{
		}

		/// <summary>
		/// toggles check state in the associated column.
		/// </summary>
		public override void Toggle()
		{
			// The editor is restored before the rows change and the edit is closed again in
			// finally, even when the toggle throws.
			view.RestoreEditor();
			try
			{
				ToggleState();
			}
			finally
			{
				view.CloseEditAndFocus();
			}
		}

		// Toggles value in the associated column.
		private void ToggleState()
		{
			// Indeterminate toggles to Unchecked, so one click clears a partly checked column.
			CheckState state = (State == CheckState.Checked || State == CheckState.Indeterminate) ?
														  CheckState.Unchecked : CheckState.Checked;
			objectState = ObjectState.Normal;
			int rowHandle = 0;
			// Handles 0 to TotalCount-1 are walked; invalid handles are skipped rather than ending
			// the loop.
			long rowCount = this.TotalCount;
			// Get check edit
			CheckEdit edit = CheckColumnGridView.GetCheckEdit(column);
			if (edit == null)
			{
				return;
			}

			// Fires "before check state changed" event.
			view.OnBeforeHeaderCheckToggle(column, state == CheckState.Checked);

			// Change the state in the associated column.
			if (this.view.ActiveFilterEnabled && !string.IsNullOrEmpty(this.view.ActiveFilterString))
			{
				this.view.BeginDataUpdate();
			}
			else
			{
				this.view.DataController.BeginUpdate();
			}
			try
			{
				while (rowHandle < rowCount)
				{
					if (!view.IsValidRowHandle(rowHandle))
					{
						rowHandle++;
					}
					else
					{
						view.SetCellCheckState(column, rowHandle, state, edit);
						rowHandle++;
					}
				}
			}
			finally
			{
				if (this.view.ActiveFilterEnabled && !string.IsNullOrEmpty(this.view.ActiveFilterString))
				{
					this.view.EndDataUpdate();
				}
				else
				{
					// The data controller batch is ended with CancelUpdate rather than EndUpdate.
					this.view.DataController.CancelUpdate();
				}
			}

			// Update header's check column state
			view.UpdateCheckStates(Column);

			// Fire header check column toggled event
			if (rowCount > 0)
			{
				view.OnHeaderCheckToggled(Column, State == CheckState.Checked);
			}
		}
	}

	#endregion

	#region Group check controller
	/// <summary>
	/// Provides grid view behavior for a check tree group (the check value is stored in a grid group row's cell).
	/// </summary>
	public class GroupCheckController : BaseCheckController
	{
		/// <summary>
		/// Holds associated group's row handle
		/// </summary>
		public int RowHandle { get { return rowHandler; } set { rowHandler = value; } }
		private int rowHandler;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="column">Associated grid column</param>
		/// <param name="rowHandle">Associated group's row handle</param>
		public GroupCheckController(GridColumn column, int rowHandle)
			: base(column)
		{
			this.rowHandler = rowHandle;
		}

		/// <summary>
		/// Toggles check state in the associated column.
		/// </summary>
		public override void Toggle()
		{
			ToggleState();
			// Refreshes data after the batch so the group and its child rows redraw.
			view.RefreshData();
		}

		private void ToggleState()
		{
			CheckState state = (State == CheckState.Checked || State == CheckState.Indeterminate) ?
														  CheckState.Unchecked : CheckState.Checked;
			objectState = ObjectState.Normal;
			int offset = 0;
			long rowCount = this.TotalCount;
			// Get check edit
			CheckEdit edit = CheckColumnGridView.GetCheckEdit(column);
			if (edit == null)
			{
				return;
			}

			if (this.view.ActiveFilterEnabled && !string.IsNullOrEmpty(this.view.ActiveFilterString))
			{
				this.view.BeginDataUpdate();
			}
			else
			{
				this.view.DataController.BeginUpdate();
			}
			try
			{
				// Change child rows state.
				for (; offset < rowCount; offset++)
				{
					// Child rows are reached by offset under the group handle; TotalCount must
					// equal the group's child count or handles past the end are requested.
					int handle = view.GetChildRowHandle(this.rowHandler, offset);
					view.SetCellCheckState(column, handle, state, edit);
				}
			}
			finally
			{
				if (this.view.ActiveFilterEnabled && !string.IsNullOrEmpty(this.view.ActiveFilterString))
				{
					this.view.EndDataUpdate();
				}
				else
				{
					this.view.DataController.CancelUpdate();
				}
			}

			// Now, set group check states to be consistent with newly changed state.
			if (state == CheckState.Checked)
			{
				CheckedCount = TotalCount - DisabledCount;
				UncheckedCount = 0;
			}

			if (state == CheckState.Unchecked)
			{
				UncheckedCount = TotalCount - DisabledCount;
				CheckedCount = 0;
			}

			UpdateState();
		}
	}
	#endregion

	/// <summary>
	/// Basic class for providing a check controller implementation for a group and the header for a 
	/// check tree grid view.
	/// </summary>
	public abstract class BaseCheckController
	{
		/// <summary>
		/// Window message codes that ProcessMouseEvent compares against: hover, leave and activate.
		/// </summary>
		private const int MouseHoverMessage = 673;
		private const int MouseLeaveMessage = 675;
		private const int MouseActivateMessage = 33;

		protected GridColumn column;                // Associated grid column.
		protected CheckColumnGridView view;      // Associated grid view.
		protected ObjectState objectState; // Check object's state.
		private CheckState checkState;      // Check object's check state.
		private long totalSubItemsCount;   // Total number of child items the object is associated with. 
		private long checkedSubItemsCount; // Number of checked child items.
		private long uncheckedSubItemsCount;  // Number of unchecked child items.
		private long disabledSubItemsCount;   // Number of disabled (not checkable) child items.

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="column">Associated grid column.</param>
		public BaseCheckController(GridColumn column)
		{
			this.view = (CheckColumnGridView)column.View;
			this.column = column;
		}

		/// <summary>
		/// Holds the associated grid column.
		/// </summary>
		public GridColumn Column
		{
			get { return column; }
		}

		/// <summary>
		/// Holds the total amount of child items this object is associated with.
		/// </summary>
		public long TotalCount
		{
			get { return totalSubItemsCount; }
			set { totalSubItemsCount = value; }
		}

		/// <summary>
		/// Holds the number of checked child items.
		/// </summary>
		public long CheckedCount
		{
			get { return checkedSubItemsCount; }
			set { checkedSubItemsCount = value; }
		}

		/// <summary>
		/// Holds the number of child objects this object controls that cannot be checked.
		/// </summary>
		public long DisabledCount
		{
			get { return disabledSubItemsCount; }
			set { disabledSubItemsCount = value; }
		}

		/// <summary>
		/// Holds the number of unchecked child objects.
		/// </summary>
		public long UncheckedCount
		{
			get { return uncheckedSubItemsCount; }
			set { uncheckedSubItemsCount = value; }
		}

		/// <summary>
		/// Holds the object object's state.
		/// </summary>
		public virtual ObjectState ObjectState
		{
			get
			{
				// If the object is a group without child nodes, or all of the nodes are disabled,
				// the group is disabled too.
				if (TotalCount <= 0 || TotalCount <= DisabledCount)
				{
					return ObjectState.Disabled;
				}

				return objectState;
			}
		}

		/// <summary>
		/// Holds object's check state.
		/// </summary>
		public CheckState State
		{
			get { return checkState; }
			set { checkState = value; }
		}

		/// <summary>
		/// Abstraction for check state toggling procedure.
		/// </summary>
		public abstract void Toggle();

		/// <summary>
		/// Updates associated object's check state.
		/// </summary>
		public void UpdateState()
		{
			// Disabled rows count neither way: with 10 rows, 3 disabled and 7 checked, total is 7
			// and the state is Checked; with 0 checked and 7 unchecked it is Unchecked; any other
			// mix is Indeterminate.
			long total = TotalCount - DisabledCount;
			if (total == CheckedCount)
			{
				this.State = CheckState.Checked;
			}
			else
				if (total == UncheckedCount)
				{
					this.State = CheckState.Unchecked;
				}
				else
				{
					this.State = CheckState.Indeterminate;
				}
		}

		/// <summary>
		/// Processes mouse hover, leave and activate messages 
		/// </summary>
		/// <param name="eventType">Message code (mouse hover, mouse leave, mouse activate)</param>
		public void ProcessMouseEvent(int eventType)
		{
			// A disabled controller ignores hover, leave and activate, so it cannot be toggled.
			if (ObjectState == ObjectState.Disabled)
			{
				return;
			}

			// Mouse hover processing.
			if (eventType == MouseHoverMessage)
			{
				objectState = ObjectState.Hot;
			}
			else
			{
				// Mouse leave processing.
				if (eventType == MouseLeaveMessage)
				{
					objectState = ObjectState.Normal;
				}
				else
				{
					// Mouse activate processing.
					if (eventType == MouseActivateMessage)
					{
						Toggle();
					}
				}
			}
		}

		/// <summary>
		/// Resets all counters of the controller.
		/// </summary>
		public void Reset()
		{
			// State and objectState keep their values; UpdateState must be called after new counts
			// are added.
			totalSubItemsCount = 0;
			checkedSubItemsCount = 0;
			uncheckedSubItemsCount = 0;
			disabledSubItemsCount = 0;
		}
	}
}
