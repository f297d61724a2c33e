/*
 * Event handlers for the SQL export column-mapping grid. They limit which cells can be edited,
 * normalize typed destination names through the provider's name converter, and show a prompt and
 * dimmed text for empty default values. They also flip the Export flag on every selected row on a
 * click or the space key, and react to the background worker that loads row counts. Mapped rows
 * and rows for unmapped not-null columns are told apart only by their index value. Worker_Done
 * detaches the worker and refills the grid only after a completed, uncancelled run.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;
using DataImportWizards;

namespace Devart.SytaTor.Wizards
{
	partial class SqlExportColumnsPage
	{
		#region Private fields
		/// <summary>
		/// Index values at or above this constant mark rows built from a mapping's
		/// UnmappedNotNullColumns; FillTables numbers those rows upward from it, so subtracting it
		/// gives the position in that list.
		/// </summary>
		private const int UnmappingColumnsIndex = 2147473647;

		private CustomGridControl Columns;
		private RepositoryItemComboBox riDestination;
		private CheckColumnGridView colView;
		private WaitControl waitControl;
		private System.Windows.Forms.Timer waitTimer;
		private DataExportOptionGroup optionGroup;
		private DataExportWizard exportWizard;
		private DataExportWorker exportWorker;
		private ISchemaObjectNameConverter nameConverter;
		private DataTable columnsDataTable;
		#endregion
		#region Event Handlers
		private void colView_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
		{
			// Empty input skips normalization and stays empty, which SaveState later reports as a
			// missing destination name.
			if (this.colView.FocusedColumn.FieldName == "{50D04639-B532-404c-B768-3D087DC83FA1}")
			{
				string name = Convert.ToString(e.Value);
				if (!string.IsNullOrEmpty(name))
					e.Value = this.nameConverter.NormalizeObjectName(name);
			}
		}

		private void colView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			if (e.Column.FieldName == "{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}")
			{
				// The dimmed color applies to every cell in this column except the focused one.
				if (this.colView.FocusedRowHandle != e.RowHandle || this.colView.FocusedColumn != e.Column)
				{
					if (e.CellValue == null || e.CellValue == DBNull.Value || e.CellValue.ToString() == string.Empty)
					{
						int color = SystemColors.ControlText.ToArgb();
						// Adds a fixed amount to the color value; with black text (ARGB
						// 0xFF000000) the result is 0xFFB0B0B0, a light gray.
						color += 0xB0B0B0;
						e.Appearance.ForeColor = Color.FromArgb(color);
						e.Appearance.Options.UseForeColor = true;
					}
				}
			}
		}

		private void colView_RowCellDefaultAlignment(object sender, RowCellAlignmentEventArgs e)
		{
			if (e.Column.FieldName == "{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}")
				e.HorzAlignment = HorzAlignment.Center;
		}

		private void colView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
		{
			// Unmapped rows with no default show the EnterValue prompt instead of a blank; mapped
			// rows keep an empty cell.
			if (e.Column.FieldName == "{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}" && string.IsNullOrEmpty(e.DisplayText)
				&& this.IsUnmappedColumnRow(this.colView.GetRowHandle(e.ListSourceRowIndex)))
			{
				e.DisplayText = DataEditorSR.EnterValue;
			}
		}

		private void colView_ShowingEditor(object sender, CancelEventArgs e)
		{
			if (this.colView.FocusedColumn != null)
			{
				if (this.colView.FocusedColumn.FieldName == "{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}")
				{
					// Default values can be edited only on unmapped rows, and Key only on mapped
					// rows.
					e.Cancel = !this.IsUnmappedColumnRow(this.colView.FocusedRowHandle);
					return;
				}
				if (this.colView.FocusedColumn.FieldName == "Key")
					e.Cancel = this.IsUnmappedColumnRow(this.colView.FocusedRowHandle);
			}
		}

		private void Worker_Failed(object sender, AsyncExceptionEventArgs e)
		{
			ServiceManager.HandleException(sender, e.Exception);
			this.NextTimeReload();
		}

		private void waitTimer_Tick(object sender, EventArgs e)
		{
			// One-shot timer: the wait control appears only if the worker is still running when
			// the timer fires, so quick loads never show it.
			this.waitTimer.Stop();
			if (this.exportWorker != null && !this.exportWorker.IsDone)
				this.waitControl.Visible = true;
		}

		private void waitControl_VisibleChanged(object sender, EventArgs e)
		{
			this.CenterWaitControl();
		}

		private void colView_KeyPress(object sender, KeyPressEventArgs e)
		{
			int[] selectedRows = this.colView.GetSelectedRows();
			if (e.KeyChar != ' ' || selectedRows.Length == 0 || this.colView.FocusedColumn == null || this.colView.FocusedColumn.FieldName != "Export")
				return;

			// The first selected row's value decides the new state, so in a mixed selection every
			// row gets the opposite of that first row.
			bool export = (bool)this.colView.GetDataRow(selectedRows[0])["Export"];
			foreach (int rowHandle in selectedRows)
				this.colView.GetDataRow(rowHandle)["Export"] = !export;
			UpdateButtons();
		}

		private void colView_MouseUp(object sender, MouseEventArgs e)
		{
			GridView view = (GridView)sender;
			// Ignores clicks made with modifier keys or while the view is busy, for example while
			// an editor is open.
			if (!view.IsDefaultState || Control.ModifierKeys != Keys.None)
				return;

			GridHitInfo hitInfo = view.CalcHitInfo(e.Location);
			if (hitInfo.InRow && hitInfo.Column != null && hitInfo.Column == view.Columns["Export"]
				&& view.IsRowSelected(hitInfo.RowHandle) && !this.colView.IsCheckColumn(hitInfo.Column))
			{
				bool export = (bool)view.GetDataRow(hitInfo.RowHandle)["Export"];
				// Brackets the flag changes so the view sorts once after all rows are set, not
				// after each row.
				view.BeginSort();
				try
				{
					foreach (int rowHandle in view.GetSelectedRows())
						view.GetDataRow(rowHandle)["Export"] = !export;
				}
				finally
				{
					view.EndSort();
				}
				(e as DXMouseEventArgs).Handled = true;
			}
			UpdateButtons();
		}

		private void Worker_Done(object sender, AsyncOperationEventArgs e)
		{
			this.AttachWorkerEvents(false);
			this.exportWorker = null;
			// A cancelled or unfinished run leaves the grid as it was; only a completed run resets
			// the mapping state and refills the rows.
			if (e.AsyncOperation.HasCompleted && !e.AsyncOperation.CancelRequested)
			{
				this.exportWizard.SetMappingState(ColumnLoadMode.Default);
				this.FillTables();
			}
			// All buttons are enabled first; with exportWorker now null, UpdateButtons goes on to
			// the base logic instead of disabling them.
			Wizard.SetButtonsState(WizardButtons.All, true);
			UpdateButtons();
			this.UpdateWaitState();
		}
		#endregion
	}
}
