/*
 * A grid lookup editor whose popup tries to show and focus the row that matches the current value.
 * When the popup opens, FocusValueRow first scans the rows already loaded. If no row matches and
 * the table is active, the filter and sort are cleared and FetchValueRow runs a one-row query for
 * the value. That query is built by BuildValueQuery from the key columns and values. The fetch
 * start and done handlers are attached in OnPopupShown and detached in OnPopupClosed. Between
 * fetch start and fetch done or popup closing, a shared wait indicator sits centred on the popup.
 * After each fetch the columns are rebuilt if the schema changed, captions are refreshed and
 * columns are best-fitted.
 */
namespace Devart.SytaTor
{
	using DevExpress.Data;
	using DevExpress.Data.Filtering;
	using DevExpress.Utils;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Popup;
	using DevExpress.XtraEditors.Registrator;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Base;
	using Devart.SytaTor;
	using Devart.SytaTor.Data;
	using Devart.Shell;
	using Devart.Shell.Common.Utils;
	using Devart.Shell.Controls;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.Text;
	using System.Windows.Forms;

    internal class DataLookUpEdit: DevExpress.XtraEditors.GridLookUpEdit, Devart.Shell.IClipboardUser
	{
		/// <summary>
		/// One indicator instance is created per editor and reused by every popup. It is attached
		/// to the popup only while a fetch runs, and it is disposed and nulled in Dispose.
		/// </summary>
		internal WaitControl WaitIndicator = new WaitControl();

		public DataLookUpEdit()
		{
			this.WaitIndicator.Text = DataEditorSR.FetchingData;
		}

		protected override void Dispose(bool flag_fDisposing)
		{
			if (flag_fDisposing)
			{
				this.WaitIndicator.Dispose();
				this.WaitIndicator = null;
			}
			base.Dispose(flag_fDisposing);
		}

		protected override void ClosePopup(PopupCloseMode closeMode)
		{
			// A cancel goes straight to the base, so the edit value does not change. On other modes
			// the wrapper is turned off during the close and then set back to its earlier state,
			// even if the close throws.
			if (closeMode != DevExpress.XtraEditors.PopupCloseMode.Cancel)
			{
				l2A name = (l2A) this.Properties;
				bool active = name.V2B().Active;
				name.V2B().Active = false;
				try
				{
					base.ClosePopup(closeMode);
				}
				finally
				{
					name.V2B().Active = active;
				}
			}
			else
			{
				base.ClosePopup(closeMode);
			}
		}

		public override object EditValue
		{
			get
			{
				return base.EditValue;
			}
			set
			{
				l2A name = (l2A) this.Properties;
				// When u2N() holds, the value is wrapped as a one-element array and given to U22
				// before the base property is set.
				if (name.u2N())
				{
					name.U22(new object[] { value });
				}
				base.EditValue = value;
			}
		}

		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
		{
			get
			{
				return l2A.v24();
			}
		}

		protected override bool CanProcessAutoSearchText
		{
			get
			{
				// Typed auto-search text is handled only while the popup is open and visible.
				return this.PopupForm != null && this.PopupForm.Visible;
			}
		}

		protected override bool AllowFireEditValueChanged
		{
			get
			{
				// With the popup closed, value-change events always fire. While it is open, they
				// follow the base rule.
				return base.AllowFireEditValueChanged || this.PopupForm == null || !this.PopupForm.Visible;
			}
		}

		internal void ProcessSearchChar(KeyPressEventArgs e)
		{
			this.ProcessAutoSearchChar(e);
		}

		protected override Size CalcPopupFormSize()
		{
			Size name = base.CalcPopupFormSize();
			// The popup is twice as wide as the base size, e.g. 300 becomes 600; the height is
			// unchanged.
			name.Width *= 2;
			return name;
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			LookUpPopupForm name = new LookUpPopupForm(this);
			// These three handlers are removed again in OnPopupFormClosed, so each popup form
			// keeps no reference back to this editor.
			name.SizeChanged += new EventHandler(this.OnPopupFormSizeChanged);
			name.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnPopupFormClosed);
			name.PopupClosing += new EventHandler(this.OnPopupFormClosing);
			return name;
		}

		protected override void OnPopupShown()
		{
			base.OnPopupShown();
			l2A name = (l2A) this.Properties;
			name.WCv().StartOperation += new EventHandler<CancelEventArgs>(this.OnFetchStarted);
			name.WCv().Done += new EventHandler<AsyncOperationEventArgs>(this.OnFetchDone);
			DataTableGridWrapper name_dtgwWrapper = name.V2B();
			object[] value = name.I2M();
			// The value row is looked up among the loaded rows first. When it is found, the
			// wrapper is simply reactivated.
			if (value == null || !this.FocusValueRow())
			{
				bool flag_fActive = name_dtgwWrapper.DataTable.Active;
				// Here the table and wrapper are already active and Mcg() holds, so the current
				// rows are kept and the caption update below is skipped.
				if (flag_fActive && name_dtgwWrapper.Active && name_dtgwWrapper.Mcg())
				{
					return;
				}
				name_dtgwWrapper.Active = false;
				name.View.ActiveFilterCriteria = null;
				name.View.SortInfo.Clear();
				// Only an active table with a value gets the one-row fetch. Otherwise the wrapper
				// is reactivated with its filter and sort cleared.
				if (flag_fActive && value != null)
				{
					this.FetchValueRow(name, value);
				}
				else
				{
					name_dtgwWrapper.Active = true;
				}
			}
			else
			{
				name_dtgwWrapper.Active = true;
			}
			this.UpdateColumnCaptions();
		}

		protected override int FindItem(string text, int startIndex)
		{
			if (!this.IsReady)
			{
				// -1 means no match; it is returned until the editor is ready.
				return -1;
			}
			l2A name = (l2A) this.Properties;
			return name.S2m(text, true);
		}

		/// <summary>
		/// Left empty, so typed text is never parsed into EditValue here.
		/// </summary>
		protected override void ParseEditorValue() {}

		/// <summary>
		/// Scans rows in order and compares each key column from u2f().HFX() with the value at the
		/// same index of I2M(). Strings are compared case-insensitively with the invariant culture,
		/// and other types with object.Equals. The first row where every column matches gets focus.
		/// For example, values {"abc", 5} match a row holding "ABC" and 5. With no rows the result
		/// is false. With no key columns the first row matches.
		/// </summary>
		private bool FocusValueRow()
		{
			l2A name = (l2A) this.Properties;
			if (name.I2M() == null)
			{
				return false;
			}
			int flag_nI = 0;
			bool r = false;
			for (; flag_nI != int.MinValue && flag_nI < name.View.RowCount; flag_nI++)
			{
				DataRow row = this.Properties.View.GetDataRow(flag_nI);
				r = true;
                int index = 0;
                while (index < name.u2f().HFX().Count)
                {
                    object left = row[name.u2f().HFX()[index].ccR()];

                    object obj2 = name.I2M()[index];
                    string frm_name = left as string;
                    string txt = obj2 as string;

                    if (frm_name != null  && txt != null)
                    {
                        if (string.Compare(frm_name, txt, true, CultureInfo.InvariantCulture) != 0)
                            r = false;
                    }
                    else if (!object.Equals(left, obj2))
                        r = false;

                    if(!r)
                        break;

                    index++;
                }
                if (r)
				{
					name.View.FocusedRowHandle = flag_nI;
					break;
				}
			}
			return r;
		}

		protected override void OnPopupClosed(DevExpress.XtraEditors.PopupCloseMode closeMode)
		{
			base.KeepPopupFormSize(this.PopupForm.Size);
			base.OnPopupClosed(closeMode);
			l2A name = (l2A) this.Properties;
			name.WCv().StartOperation -= new EventHandler<CancelEventArgs>(this.OnFetchStarted);
			name.WCv().Done -= new EventHandler<AsyncOperationEventArgs>(this.OnFetchDone);
		}

		/// <summary>
		/// Builds "&lt;y2z()&gt; WHERE &lt;clauses&gt;" with one clause per key column, joined by
		/// AND. For example, columns ID and NAME with values {5, null} give " ID=&lt;5
		/// formatted&gt; AND NAME IS NULL". Column names pass through Validate with escaping, and
		/// null values become IS NULL instead of a literal.
		/// </summary>
		private string BuildValueQuery(IList<NcJ> columns, object[] values)
		{
			l2A name = (l2A) this.Properties;
			Devart.SytaTor.IDataConnectionSupport conn = name.ConnectionSupport;
			IIocContainer name_icsCurrent = ServiceManager.GetContainer(conn.Provider);
			IDmlGenerator name_generator = name_icsCurrent.Resolve<IDmlGenerator>();
			IProviderTypesMap name_map = name_icsCurrent.Resolve<IProviderTypesMap>();
			DmlParameters name_p = new DmlParameters(string.Empty);
			DmlColumnInfo name_ci = new DmlColumnInfo();
			string name_format = "{0} WHERE {1}";
			StringBuilder name_text = new StringBuilder();
			for (int st = 0; st < columns.Count; st++)
			{
				name_text.Append(" ");
				if (st > 0)
				{
					name_text.Append("AND ");
				}
				object value = values[st];
				bool b_flag_b = MiscUtils.IsNull(value);
				string name_s = name.F2w().Validate(columns[st].ccR(), Devart.SytaTor.ValidateOptions.EscapeInvalidChars | Devart.SytaTor.ValidateOptions.Provider);
				if (b_flag_b)
				{
					name_text.Append(name_s).Append(" IS NULL");
				}
				else
				{
					// The provider column type is derived from the value's CLR type, so the
					// generator formats the literal for that type.
					name_ci.ColumnType = name_ci.ConvertType = name_map.TypeToColumnType(value.GetType()).Name;
					string name_value = name_generator.FormatValue(name_p, name_ci, value);
					name_text.Append(name_s).Append("=").Append(name_value);
				}
			}
			return string.Format(CultureInfo.InvariantCulture, name_format, name.y2z(), name_text);
		}

		private void OnPopupFormSizeChanged(object sender, EventArgs e)
		{
			if (sender == this.PopupForm)
			{
				// Centres the indicator. For example, a 600x300 popup and a 100x40 indicator give
				// Top 130 and Left 250.
				this.WaitIndicator.Top = (this.PopupForm.Height - this.WaitIndicator.Height) / 2;
				this.WaitIndicator.Left = (this.PopupForm.Width - this.WaitIndicator.Width) / 2;
			}
		}

		private void OnPopupFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			LookUpPopupForm name = (LookUpPopupForm) sender;
			name.SizeChanged -= new EventHandler(this.OnPopupFormSizeChanged);
			name.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(this.OnPopupFormClosed);
			name.PopupClosing -= new EventHandler(this.OnPopupFormClosing);
		}

		private void OnPopupFormClosing(object sender, EventArgs e)
		{
			Form name = (Form) sender;
			// The indicator is taken off the closing form so the shared instance stays with this
			// editor for the next popup.
			if (name.Controls.Contains(this.WaitIndicator))
			{
				name.Controls.Remove(this.WaitIndicator);
			}
		}

		/// <summary>
		/// Reports a change when the list or view is missing, when the counts differ, or when any
		/// position differs in field name or type. A reordering therefore also counts as a change.
		/// </summary>
		private bool ColumnsChanged()
		{
			ITypedList name = (ITypedList) ((System.ComponentModel.IListSource) this.Properties.DataSource).GetList();
			if (name == null)
			{
				return true;
			}
			if (this.Properties.View == null)
			{
				return true;
			}
			PropertyDescriptorCollection name_pdcThis = name.GetItemProperties(null);
			if (name_pdcThis.Count != this.Properties.View.Columns.Count)
			{
				return true;
			}
			for (int nI = 0; nI < name_pdcThis.Count; nI++)
			{
				if (name_pdcThis[nI].Name != this.Properties.View.Columns[nI].FieldName || name_pdcThis[nI].PropertyType != this.Properties.View.Columns[nI].ColumnType)
				{
					return true;
				}
			}
			return false;
		}

		private void UpdateColumnCaptions()
		{
			if (this.Properties.View == null || this.Properties.View.Columns.Count == 0)
			{
				return;
			}
			// Column captions come from the schema row whose index equals each column's
			// ColumnHandle, so the schema row order must match the column order.
			this.Properties.View.ColumnPanelRowHeight = fFr.gFp(this.Properties.View, -1, 2);
			Devart.SytaTor.Data.IDbDataTable name = ((DataTableGridWrapper) this.Properties.DataSource).DataTable;
			Devart.SytaTor.IDataConnectionSupport name_c = name.GetInfo().DataConnectionSupport;
			System.Data.DataTable name_dt = name.GetInfo().Schema;
			foreach (GridColumn gcName_gc in this.Properties.View.Columns)
			{
				gcName_gc.Caption = fFr.IF9(name_dt.Rows[gcName_gc.ColumnHandle], name_c.Provider, gcName_gc.Caption);
			}
		}

		private void OnFetchDone(object sender, EventArgs e)
		{
			// A fetch can finish after the popup is gone; the grid is then left untouched.
			if (this.PopupForm == null)
			{
				return;
			}

			this.Properties.View.GridControl.DataSource = this.Properties.DataSource;
			if (this.PopupForm.Controls.Contains(this.WaitIndicator))
			{
				this.PopupForm.Controls.Remove(this.WaitIndicator);
			}
			// Columns are rebuilt only when the grid has none or the list's properties no longer
			// line up with them.
			if (this.Properties.View.Columns.Count == 0 || this.ColumnsChanged())
			{
				this.Properties.View.DataController.RePopulateColumns();
				this.Properties.View.PopulateColumns();
				this.UpdateColumnCaptions();
			}
			this.Properties.View.BestFitColumns();
			l2A name = (l2A) this.Properties;
			// When a2L().LCh() holds, the flag is cleared and the first row, if any, is focused.
			if (name.a2L().LCh())
			{
				name.a2L().vCn(false);
				if (name.View.RowCount > 0)
				{
					name.View.FocusedRowHandle = 0;
					return;
				}
			}
			else
			{
				object[] value = name.I2M();
				// Otherwise the one-row fetch is started only when the value is not among the
				// loaded rows and the wrapper's Query equals y2z().
				if (value != null && !this.FocusValueRow() && name.V2B().Query == name.y2z())
				{
					this.FetchValueRow(name, value);
				}
			}
		}

		private void FetchValueRow(l2A properties, object[] values)
		{
			// The flag is set before anything else. A running fetch is cancelled and awaited
			// before Sql is replaced, and the page length of 1 limits the result to one row.
			properties.a2L().vCn(true);
			if (!properties.WCv().IsDone)
			{
				properties.WCv().CancelAndWait();
			}
			properties.WCv().Sql = this.BuildValueQuery(properties.u2f().HFX(), values);
			properties.WCv().PageLength = 1;
			properties.WCv().Start(false);
		}

		private void OnFetchStarted(object sender, EventArgs e)
		{
			if (this.PopupForm == null || this.IsDisposed)
			{
				return;
			}
			// The indicator is shown only on a visible popup.
			if (this.PopupForm.Visible)
			{
				this.PopupForm.Controls.Add(this.WaitIndicator);
				this.WaitIndicator.BringToFront();
				this.WaitIndicator.Visible = true;
			}
		}

		public bool CanCopy
		{
			get
			{
				// Only copying of selected rows is offered; cut and paste always report false and
				// do nothing.
				return this.Properties.View.SelectedRowsCount > 0;
			}
		}

		public bool CanCut
		{
			get
			{
				return false;
			}
		}

		public bool CanPaste
		{
			get
			{
				return false;
			}
		}

		public void Copy()
		{
			this.Properties.View.CopyToClipboard();
		}

		public void Cut() {}

		public void Paste() {}
	}
}
