/*
 * A dialog lists a grid column view's columns with check boxes, lets the user choose which are
 * shown and, when reordering is allowed, drag items to set their order, then writes the result
 * back to the view on OK. Each time the form becomes visible it rebuilds the list from the view
 * and syncs the select-all box. OK sets the applied flag and calls ApplyChanges, which sets either
 * VisibleIndex or Visible inside one view update. The updateCheck counter keeps the select-all and
 * item-check handlers from re-entering each other. The sort box only changes the list's display
 * order, and it is reverted on close unless OK was pressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Provides UI to manage selected columns.
	/// </summary>
	public class FormCustomizeColumns : SizeableDialog
	{
		/// <summary>
		/// Visibility of columns list.
		/// </summary>
		protected DevExpress.XtraEditors.CheckedListBoxControl chkColumns;

		private DevExpress.XtraEditors.SimpleButton btOk;
		private DevExpress.XtraEditors.SimpleButton btCancel;
		private DevExpress.XtraEditors.CheckEdit chkAll;
		private DevExpress.XtraEditors.CheckEdit chkSort;
		/// <summary>
		/// Set by DragOver; MouseDown reads it after DoDragDrop returns to tell a real drag over
		/// the list from a press that never moved onto a drop target.
		/// </summary>
		private bool drop;
		private DevExpress.XtraGrid.Views.Base.ColumnView columnView;
		private bool allowReorder;
		/// <summary>
		/// Check glyph width, measured on first paint and zero until then; MouseDown uses it so
		/// that presses on the glyph do not start a drag.
		/// </summary>
		private int checkBoxWidth;
		/// <summary>
		/// List index pressed when a drag began, or -1; DragDrop ignores drops while it is -1.
		/// </summary>
		private int itemBeingDragged = -1;
		/// <summary>
		/// Re-entrancy depth shared by the select-all and item-check handlers.
		/// </summary>
		private int updateCheck;
		private bool changesApplied;
		private TableLayoutPanel tableLayoutPanel1;
		/// <summary>
		/// Sort box state at construction or at the last OK, restored by OnClosing when changes
		/// were not applied.
		/// </summary>
		private bool sortChecked;
		private System.ComponentModel.Container components = null;

		private FormCustomizeColumns()
		{
			this.InitializeComponent();
			this.InitLocale();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FormCustomizeColumns"/> class.
		/// </summary>
		/// <param name="view">The attached <see cref="DevExpress.XtraGrid.Views.Base.ColumnView"/>.</param>
		/// <param name="allowReorder">Whether to allow columns reordering.</param>
		public FormCustomizeColumns(DevExpress.XtraGrid.Views.Base.ColumnView view, bool allowReorder) : this() 
		{
			this.columnView = view;
			// Centers the dialog over the grid in screen coordinates using the designer size;
			// StartPosition is Manual, so this Location is used.
			this.Location = view.GridControl.PointToScreen(new System.Drawing.Point(
				view.GridControl.Width / 2 - this.Width / 2,
				view.GridControl.Height / 2 - this.Height / 2));

			this.allowReorder = allowReorder;
			chkColumns.AllowDrop = allowReorder;
			this.chkSort.Visible = !allowReorder;
			this.sortChecked = chkSort.Checked;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/>to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) 
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets a value indicating whether change are applied.
		/// </summary>
		public bool ChangesApplied
		{
			get { return changesApplied; }
		}

		/// <summary>
		/// Gets attached <see cref="DevExpress.XtraGrid.Views.Base.ColumnView"/>.
		/// </summary>
		protected DevExpress.XtraGrid.Views.Base.ColumnView View
		{
			get { return columnView; }
		}

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Form.Closing"/> event.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Closing without OK puts the sort box back; that raises chkSort_CheckedChanged, which
			// resets the list order.
			if (!ChangesApplied)
				chkSort.Checked = sortChecked;

			base.OnClosing(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (checkBoxWidth == 0)
				checkBoxWidth = CheckBoxRenderer.GetGlyphSize(e.Graphics, System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal).Width;
		}

		/// <summary>
		/// Reloads items.
		/// </summary>
		/// <param name="reload">Whether to take the check states from the columns' visibility instead of the current check states.</param>
		protected virtual void FillItems(bool reload)
		{
			// Visible columns come first in view order, then each hidden column is inserted at its
			// AbsoluteIndex clamped to the list length; with two items listed, a hidden column
			// with AbsoluteIndex 5 goes to index 2 and one with AbsoluteIndex 1 goes to index 1.
			List<GridColumn> visCols = new List<GridColumn>(this.columnView.Columns.Count);
			foreach (GridColumn col in this.columnView.VisibleColumns)
			{
				if (col.OptionsColumn.ShowInCustomizationForm)
					visCols.Add(col);
			}
			foreach (GridColumn col in this.columnView.Columns)
			{
				if (!col.Visible && col.OptionsColumn.ShowInCustomizationForm)
				{
					int k;
					if (col.AbsoluteIndex == 0)
						k = 0;
					else if (col.AbsoluteIndex > visCols.Count)
						k = visCols.Count;
					else
						k = col.AbsoluteIndex;

					visCols.Insert(k, col);
				}
			}

			// True takes checks from column visibility; false keeps the current checks, matched by
			// column object, when the list is rebuilt after sorting is turned off.
			if (reload)
			{
				chkColumns.Items.Clear(); ;
				for (int i = 0; i < visCols.Count; i++)
				{
					chkColumns.Items.Add(visCols[i], visCols[i].Visible);
				}
			}
			else
			{
				// The checked items are copied before Clear, because clearing also empties
				// CheckedItems.
				System.Collections.ArrayList checkedItems = new System.Collections.ArrayList(chkColumns.CheckedItems);
				chkColumns.Items.Clear();
				for (int i = 0; i < visCols.Count; i++)
				{
					GridColumn col = visCols[i];
					chkColumns.Items.Add(col, checkedItems.Contains(col));
				}
			}
		}

		/// <summary>
		/// Applies changes. This method is invoked when the OK button is clicked.
		/// </summary>
		protected virtual void ApplyChanges()
		{
			// Saved so that OnClosing does not revert the sort box after OK.
			sortChecked = chkSort.Checked;

			this.columnView.BeginUpdate();
			try
			{
				if (allowReorder)
				{
					// Every listed column is hidden first so that the checked items can be appended in
					// list order.
					foreach (GridColumn col in this.columnView.Columns)
						if (chkColumns.Items.IndexOf(col) > -1)
							col.VisibleIndex = -1;

					// Each checked item gets the current visible count as its index, so it is
					// appended; checked items at list positions 0 and 2 become visible indices 0
					// and 1, after any unlisted columns that stayed visible.
					for (int i = 0; i < chkColumns.Items.Count; i++)
					{
						GridColumn col = (GridColumn)chkColumns.Items[i].Value;
						if (chkColumns.CheckedIndices.IndexOf(i) >= 0)
							col.VisibleIndex = this.columnView.VisibleColumns.Count;
					}
				}
				else
				{
					// Without reordering, only visibility changes and the view keeps its column
					// order.
					foreach (GridColumn col in this.columnView.Columns)
					{
						if (col.OptionsColumn.ShowInCustomizationForm &&
							chkColumns.Items.IndexOf(col) > -1)
							col.Visible = chkColumns.GetItemChecked(chkColumns.Items.IndexOf(col));
					}
				}
			}
			finally
			{
				this.columnView.EndUpdate();
			}
		}

		private void InitializeComponent()
		{
			this.chkColumns = new DevExpress.XtraEditors.CheckedListBoxControl();
			this.btOk = new DevExpress.XtraEditors.SimpleButton();
			this.btCancel = new DevExpress.XtraEditors.SimpleButton();
			this.chkAll = new DevExpress.XtraEditors.CheckEdit();
			this.chkSort = new DevExpress.XtraEditors.CheckEdit();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.chkColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAll.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSort.Properties)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkColumns
			// 
			this.chkColumns.AllowDrop = true;
			this.chkColumns.Anchor = (((System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
			this.chkColumns.CheckOnClick = true;
			this.tableLayoutPanel1.SetColumnSpan(chkColumns, 2);
			this.chkColumns.Location = new System.Drawing.Point(0, 0);
			this.chkColumns.Margin = new Padding(0);
			this.chkColumns.Name = "chkColumns";
			this.chkColumns.Size = new System.Drawing.Size(268, 202);
			this.chkColumns.TabIndex = 0;
			this.chkColumns.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(chkColumns_ItemCheck);
			this.chkColumns.DragDrop += new System.Windows.Forms.DragEventHandler(chkColumns_DragDrop);
			this.chkColumns.DragOver += new System.Windows.Forms.DragEventHandler(chkColumns_DragOver);
			this.chkColumns.MouseDown += new System.Windows.Forms.MouseEventHandler(chkColumns_MouseDown);
			// 
			// btOk
			// 
			this.btOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.Location = new System.Drawing.Point(110, 260);
			this.btOk.Margin = new Padding(0, 8, 0, 0);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 1;
			this.btOk.Text = "OK";
			this.btOk.Click += new System.EventHandler(btOk_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(193, 260);
			this.btCancel.Margin = new Padding(8, 8, 0, 0);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";
			// 
			// chkAll
			// 
			this.chkAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tableLayoutPanel1.SetColumnSpan(chkAll, 2);
			this.chkAll.Location = new System.Drawing.Point(0, 210);
			this.chkAll.Margin = new Padding(0, 8, 0, 0);
			this.chkAll.Name = "chkAll";
			this.chkAll.Properties.AllowGrayed = true;
			this.chkAll.Properties.AutoWidth = true;
			this.chkAll.Properties.Caption = "Select / Deselect &all";
			this.chkAll.Size = new System.Drawing.Size(115, 19);
			this.chkAll.TabIndex = 3;
			this.chkAll.CheckStateChanged += new EventHandler(chkAll_CheckStateChanged);
			// 
			// chkSort
			// 
			this.chkSort.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tableLayoutPanel1.SetColumnSpan(chkSort, 2);
			this.chkSort.Location = new System.Drawing.Point(0, 233);
			this.chkSort.Margin = new Padding(0, 4, 0, 0);
			this.chkSort.Name = "chkSort";
			this.chkSort.Properties.AutoWidth = true;
			this.chkSort.Properties.Caption = "&Sort alphabetically";
			this.chkSort.Size = new System.Drawing.Size(110, 19);
			this.chkSort.TabIndex = 4;
			this.chkSort.CheckedChanged += new EventHandler(chkSort_CheckedChanged);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.chkColumns, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.btCancel, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.chkAll, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.btOk, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.chkSort, 0, 2);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(8, 8);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.Size = new Size(268, 285);
			this.tableLayoutPanel1.TabIndex = 5;
			// 
			// FormCustomizeColumns
			// 
			this.AcceptButton = this.btOk;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(284, 301);
			this.Controls.Add(this.tableLayoutPanel1);
			this.MinimumSize = new System.Drawing.Size(200, 300);
			this.Name = "FormCustomizeColumns";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Visible Columns";
			this.VisibleChanged += new System.EventHandler(this.FormCustomizeColumns_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.chkColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAll.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSort)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Replaces the designer's literal texts with resource strings, so it must run after
		/// InitializeComponent.
		/// </summary>
		private void InitLocale()
		{
			btOk.Text = ControlsRes. FormCustomizeColumns_btOk_Text;
			btCancel.Text = ControlsRes.FormCustomizeColumns_btCancel_Text;
			this.Text = ControlsRes.FormCustomizeColumns_this_Text;
			this.chkAll.Properties.Caption = ControlsRes.FormCustomizeColumns_chkAll_Properties_Caption;
			this.chkSort.Properties.Caption = ControlsRes.FormCustomizeColumns_chkSort_Properties_Caption;
		}

		private void FormCustomizeColumns_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				// Every showing starts unapplied and reloads from the view. The item-check handler
				// ignores its arguments, so calling it directly just syncs the select-all box. A
				// sort left checked is applied again.
				this.changesApplied = false;
				this.FillItems(true);
				this.chkColumns_ItemCheck(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(0, System.Windows.Forms.CheckState.Checked));
				if (chkSort.Checked)
					chkSort_CheckedChanged(chkSort, System.EventArgs.Empty);
			}
		}

		private void chkColumns_MouseDown(object sender, MouseEventArgs e)
		{
			// Double-clicks and non-reorder mode are left to the list's own check-on-click.
			if (e.Clicks > 1 || !allowReorder)
				return;

			this.itemBeingDragged = chkColumns.IndexFromPoint(new System.Drawing.Point(e.X, e.Y));
			if (itemBeingDragged != -1)
			{
				try
				{
					drop = false;
					object item = chkColumns.SelectedItem;
					if (item != null)
					{
						bool allowDragNDrop = allowReorder;
						if (allowReorder)
						{
							// In right-to-left layout the glyph sits at the right edge, so the
							// allowed drag area is mirrored.
							if (chkColumns.RightToLeft == RightToLeft.Yes)
								allowDragNDrop = (e.X < chkColumns.ClientSize.Width - checkBoxWidth);
							else
								allowDragNDrop = (e.X > checkBoxWidth);
						}
						// DoDragDrop blocks until the drag ends, and the finally block then resets
						// itemBeingDragged.
						DragDropEffects dde = (allowDragNDrop) ? chkColumns.DoDragDrop(item, DragDropEffects.Move) : DragDropEffects.None;
						// A press that started a drag but never reached DragOver and dropped
						// nothing is treated as a click, so the check is toggled here.
						if (allowDragNDrop && !drop && dde == DragDropEffects.None)
							chkColumns.SetItemChecked(itemBeingDragged, !chkColumns.GetItemChecked(itemBeingDragged));
					}
				}
				finally
				{
					this.itemBeingDragged = -1;
				}
			}
		}

		private void chkColumns_DragOver(object sender, DragEventArgs e)
		{
			this.drop = true;
			System.Drawing.Point pt = chkColumns.PointToClient(new System.Drawing.Point(e.X, e.Y));
			int hoverIndex = chkColumns.IndexFromPoint(pt);
			// Hovering over the dragged item itself or over empty space shows a no-drop cursor.
			e.Effect = (hoverIndex == -1 || hoverIndex == this.itemBeingDragged) ? DragDropEffects.None : DragDropEffects.Move;
		}

		private void chkColumns_DragDrop(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			if (itemBeingDragged == -1)
				return;

			System.Drawing.Point pt = chkColumns.PointToClient(new System.Drawing.Point(e.X, e.Y));
			int hoverIndex = chkColumns.IndexFromPoint(pt);
			if (itemBeingDragged == hoverIndex ||
				hoverIndex == -1 ||
				hoverIndex == this.itemBeingDragged)
				return;

			chkColumns.BeginUpdate();
			try
			{
				object draggedItem = chkColumns.Items[itemBeingDragged];
				// Read before Remove, because the item's check state is lost on removal and is
				// restored at its new index.
				bool itemCheck = chkColumns.CheckedItems.IndexOf(draggedItem) != -1;
				// Dropping on the last item moves it to the end; otherwise, after removal, Insert
				// at hoverIndex leaves the item at that index in the final list.
				if (hoverIndex == chkColumns.Items.Count - 1)
				{
					chkColumns.Items.Remove(draggedItem);
					chkColumns.Items.Add(draggedItem);
				}
				else
				{
					chkColumns.Items.Remove(draggedItem);
					chkColumns.Items.Insert(hoverIndex, draggedItem);
				}
				chkColumns.SetItemChecked(hoverIndex, itemCheck);
				chkColumns.SetSelected(hoverIndex, true);
				e.Effect = DragDropEffects.Move;
			}
			finally
			{
				chkColumns.EndUpdate();
			}
		}

		private void btOk_Click(object sender, System.EventArgs e)
		{
			// The form closes through the button's DialogResult after this handler runs.
			this.changesApplied = true;
			ApplyChanges();
		}

		private void chkAll_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (this.updateCheck > 0)
				return;

			this.updateCheck++;
			try
			{
				// AllowGrayed lets a click cycle to indeterminate; that is turned into unchecked,
				// and the nested event it raises is blocked by updateCheck.
				if (chkAll.CheckState == System.Windows.Forms.CheckState.Indeterminate)
					chkAll.CheckState = System.Windows.Forms.CheckState.Unchecked;

				// Each SetItemChecked raises ItemCheck, which returns early while updateCheck is
				// above zero.
				for (int i = 0; i < chkColumns.Items.Count; i++)
					chkColumns.SetItemChecked(i, chkAll.Checked);
			}
			finally
			{
				this.updateCheck--;
			}
		}

		private void chkColumns_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			if (this.updateCheck > 0)
				return;

			this.updateCheck++;
			try
			{
				// With 3 of 5 items checked the box becomes indeterminate; an empty list matches
				// the first test (0 == 0) and shows checked.
				if (chkColumns.CheckedIndices.Count == chkColumns.Items.Count)
					chkAll.CheckState = System.Windows.Forms.CheckState.Checked;
				else if (chkColumns.CheckedIndices.Count == 0)
					chkAll.CheckState = System.Windows.Forms.CheckState.Unchecked;
				else
					chkAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			}
			finally
			{
				this.updateCheck--;
			}
		}

		private void chkSort_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chkColumns.SortOrder = (this.chkSort.Checked) ?
				System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.None;

			// Clearing the sort rebuilds the list in view order and keeps the current checks.
			if (!chkSort.Checked)
				FillItems(false);
		}
	}
}
