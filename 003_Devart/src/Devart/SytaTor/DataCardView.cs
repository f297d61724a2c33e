/*
 * Shows data records as DevExpress cards and routes several grid actions through the hosting
 * DataGridControl. The constructor reads print and font settings from the shared option service
 * and subscribes to OptionsChanged, and Dispose removes that subscription again. Cell writes go
 * through SetRowCellValueCore, which turns null text into DBNull or converts the value with the
 * editor's provider converter and keeps any conversion message in valueConversionError;
 * OnInvalidValueException later reads that field to build the error shown to the user. Jumps to
 * the last record first ask the grid control to fetch the remaining rows through
 * RaiseLastRowRequested. Any real change of focused row or column first raises BeforeNavigation,
 * which can cancel it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Devart.SytaTor.Data;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Card.Drawing;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using Devart.SytaTor.Resources;


namespace Devart.SytaTor
{
	
	public class DataCardView : CustomCardView, ILDataGridView
	{
		/// <summary>
		/// True only while CopyWithHeader runs, so that GetCardText puts each field name before its
		/// value; the finally block there resets it.
		/// </summary>
		private bool copyWithHeader;

		/// <summary>
		/// Message of the last failed provider conversion. SetRowCellValueCore clears it to empty
		/// at the start of every write, so an old message never reaches OnInvalidValueException for
		/// a later value.
		/// </summary>
		private string valueConversionError;

		/// <summary>
		/// Size the last LOB editor popup was closed at. While it is empty, QueryPopupSize leaves
		/// the popup's own default size alone.
		/// </summary>
		private Size lobPopupSize = Size.Empty;

		protected override string ViewName
		{
			get
			{
				return "DataCardView";
			}
		}

		public DataCardView()
		{
			this.OptionsBehavior.AllowExpandCollapse = true;
			this.OptionsBehavior.AutoFocusNewCard = true;
			this.OptionsBehavior.AutoHorzWidth = false;
			this.OptionsBehavior.Sizeable = true;
			this.OptionsBehavior.FieldAutoHeight = true;
            OptionsBehavior.ImmediateUpdateRowPosition = true;
			this.OptionsSelection.MultiSelect = true;
			this.OptionsView.ShowLines = true;
			this.OptionsView.ShowCardCaption = true;
			this.OptionsView.ShowCardExpandButton = true;
			this.OptionsView.ShowEmptyFields = true;
            OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Default;
			this.OptionsView.ShowHorzScrollBar = true;
			this.OptionsView.ShowQuickCustomizeButton = true;
			this.VertScrollVisibility = ScrollVisibility.Auto;
			CardCaptionFormat = StringsRes.CardCaptionFormat;
			this.RefreshAppearance();
			// Dispose removes this handler; while it is attached, the option service holds a
			// reference to this view.
			ServiceManager.Options.OptionsChanged += this.OptionsChanged;
			// The option values are cast straight to bool, so these settings must exist and hold
			// booleans or the constructor throws.
			this.OptionsPrint.PrintCardCaption = (bool)ServiceManager.Options.GetValue("DataEditor", "PrintCardCaptions");
			this.OptionsPrint.PrintEmptyFields = (bool)ServiceManager.Options.GetValue("DataEditor", "PrintEmptyFields");
			this.OptionsPrint.AutoHorzWidth = (bool)ServiceManager.Options.GetValue("DataEditor", "AutoWidth");
			this.InvalidValueException += this.OnInvalidValueException;
		}

		protected override void Dispose(bool disposing)
		{

			// TryGetService is checked for null, so disposal still runs to the base call when the
			// option service is not available.
			IOptionService optionService = ServiceManager.TryGetService<IOptionService>();
			if (optionService != null)
			{
				optionService.OptionsChanged -= this.OptionsChanged;
			}
			base.Dispose(disposing);
		}

		protected override void SetupInfo()
		{
			base.SetupInfo();
			// Replaces the painter for the current paint style, so card captions are drawn by
			// DataCardPainter's skin-based caption painter.
			base.ReplacePaint(this.PaintStyle, new DataCardPainter(this));
		}

		protected override void ApplyColumnFilter(GridColumn column, FilterItem listBoxItem)
		{
			// When the helper can build filter info for the picked list item, it goes straight
			// into the active filter; a null result falls back to the base behavior.
			ColumnFilterInfo columnFilterInfo = DataColumnViewHelper.PrepareFilterInfo(column, listBoxItem);
			if (columnFilterInfo != null)
			{
				this.ActiveFilter.Add(column, columnFilterInfo);
				return;
			}
			base.ApplyColumnFilter(column, listBoxItem);
		}

		protected override ColumnFilterInfo DoCustomFilter(GridColumn column, ColumnFilterInfo filterInfo)
		{
			// For a lookup column the filter dialog gets a temporary copy of the editor, tied to the
			// column's field name. The finally block always puts the original back, even if the
			// dialog throws.
			RepositoryItemDataGridLookup dateEdit = column.RealColumnEdit as RepositoryItemDataGridLookup;
			try
			{
				if (dateEdit != null)
				{
					RepositoryItemDataGridLookup repositoryItemDateEdit = new RepositoryItemDataGridLookup();
					repositoryItemDateEdit.Assign(dateEdit);
					repositoryItemDateEdit.ReorganizeForStandaloneWork(column.FieldName);
					column.ColumnEdit = repositoryItemDateEdit;
				}
				return base.DoCustomFilter(column, filterInfo);
			}
			finally
			{
				if (dateEdit != null)
				{
					column.ColumnEdit = dateEdit;
				}
			}
		}

		protected override void RaiseInvalidValueException(InvalidValueExceptionEventArgs e)
		{
			// When ThrowOnInvalidValue holds, the error is rethrown instead of reaching the usual invalid-value
			// handling.
			if (((DataGridControl)this.GridControl).ThrowOnInvalidValue())
			{
				throw e.Exception;
			}
			base.RaiseInvalidValueException(e);
		}

		protected override void RaiseInvalidRowException(InvalidRowExceptionEventArgs ex)
		{
			// Preset to NoAction: if no handler of the base event changes the mode, the helper's
			// own invalid-row handling runs afterwards.
			ex.ExceptionMode = ExceptionMode.NoAction;
			base.RaiseInvalidRowException(ex);
			if (ex.ExceptionMode == ExceptionMode.NoAction)
			{
				DataColumnViewHelper.view_InvalidRowException(this, ex);
			}
		}

		protected override void UpdateRowAutoHeight(int rowHandle, bool rowLoaded = false)
		{
			// While an editor is open, the card height is not recalculated; a later call after
			// editing does it.
			if (this.IsEditing)
			{
				return;
			}
			base.UpdateRowAutoHeight(rowHandle, rowLoaded);
		}

		public override object GetRowCellValue(int rowHandle, GridColumn column)
		{
			try
			{
				// A DbException from reading the value becomes an error on the column, and the
				// cell reads as null instead of the exception propagating.
				return base.GetRowCellValue(rowHandle, column);
			}
			catch (DbException ex)
			{
				this.SetColumnError(column, ex.Message);
				return null;
			}
		}

		protected override bool CheckCanLeaveRow(int currentRowHandle, bool raiseUpdateCurrentRow)
		{
			// An invalid handle, such as when no row is focused, can always be left; only valid
			// rows go through the base check.
			return !this.IsValidRowHandle(currentRowHandle) || base.CheckCanLeaveRow(currentRowHandle, raiseUpdateCurrentRow);
		}

		protected override FilterColumnCollection CreateFilterColumnCollection()
		{
			return DataColumnViewHelper.UpdateFilterColumnCollection(base.CreateFilterColumnCollection());
		}

		public override void MoveLastVisible()
		{
			// Instead of moving at once, the grid control gets a request for the last rows with
			// base.MoveLastVisible as the action to run.
			if (base.GridControl != null)
			{
				((DataGridControl)base.GridControl).RaiseLastRowRequested(new LastRowRequestedEventArgs(new MethodInvoker(base.MoveLastVisible), true));
			}
		}

		public override DataRow GetDataRow(int rowHandle)
		{
			// Rows that expose IDbDataRowView return their own Row; any other row object falls
			// back to the base lookup.
			IDbDataRowView dataRowView = this.GetRow(rowHandle) as IDbDataRowView;
			return dataRowView == null ? base.GetDataRow(rowHandle) : dataRowView.Row;
		}

		public void CopyWithHeader()
		{
			this.copyWithHeader = true;
			try
			{
				this.CopyToClipboard();
			}
			finally
			{
				this.copyWithHeader = false;
			}
		}

		/// <summary>
		/// Writes the caption line and then one CRLF-terminated line per visible column. In header
		/// mode each line is "FieldName:\tvalue", e.g. "Name:\tBob\r\n". An invalid handle appends
		/// nothing and returns false.
		/// </summary>
		protected override bool GetCardText(StringBuilder sb, int rowHandle)
		{
			if (!this.IsValidRowHandle(rowHandle))
			{
				return false;
			}
			sb.Append(this.GetCardCaption(rowHandle));
			sb.Append("\r\n");
			for (int i = 0; i < this.VisibleColumns.Count; i++)
			{
				if (this.copyWithHeader)
				{
					sb.Append(this.VisibleColumns[i].FieldName);
					sb.Append(":");
					sb.Append("\t");
				}
				sb.Append(base.GetRowCellDisplayText(rowHandle, this.VisibleColumns[i].FieldName));
				sb.Append("\r\n");
			}
			return true;
		}

		public override string GetCardCaption(int rowHandle)
		{
			// The caption number is page offset + index + 1, and the new-item row counts as
			// RowCount - 1. Example: offset 100 and handle 4 give "105", which is placed into
			// CardCaptionFormat.
			int index = base.IsNewItemRow(rowHandle) ? (this.RowCount - 1) : rowHandle;
			return string.Format(CultureInfo.CurrentCulture, base.CardCaptionFormat, (((DataGridControl)base.GridControl).CurrentPageOffset + index + 1).ToString());
		}

		protected override void SetRowCellValueCore(int rowHandle, GridColumn column, object _value, bool fromEditor)
		{
			string strValue = _value as string;
			this.valueConversionError = string.Empty;
			RepositoryItem repositoryItem = column.RealColumnEdit;
			// A string that exactly matches the editor's NullText (ordinal, so case-sensitive) and
			// does not come from the editor is stored as DBNull.
			if (strValue != null && !fromEditor && string.CompareOrdinal(strValue, repositoryItem.NullText) == 0)
			{
				_value = DBNull.Value;
			}
			else
			{
				// Other values go through the column editor's provider converter, if it has one.
				// On failure the unconverted value is kept and the message is recorded for
				// OnInvalidValueException.
				IProviderValueConverter providerValueConverter = column.ColumnEdit as IProviderValueConverter;
				if (providerValueConverter != null)
				{
					try
					{
						_value = providerValueConverter.ConvertToProviderValue(_value);
					}
					catch (Exception ex)
					{
						this.valueConversionError = ex.Message;
					}
				}
			}
			object rowCellValueCore = base.GetRowCellValueCore(rowHandle, column);
			// The base setter is skipped only when old and new values are both non-null, have the
			// same runtime type and are Equal. Writing int 5 over int 5 is skipped, but writing
			// int 5 over long 5 still goes through.
			if (rowCellValueCore == null || _value == null || _value.GetType() != rowCellValueCore.GetType() || !_value.Equals(rowCellValueCore))
			{
				base.SetRowCellValueCore(rowHandle, column, _value, fromEditor);
			}
		}

		protected override void UpdateScrollBars()
		{
			// The scroll layout is recomputed before the base sizes and shows the scroll bars.
			base.ScrollInfo.LayoutChanged();
			base.UpdateScrollBars();
		}

		protected override CardQuickCustomizationForm CreateCardQuickCustomizationForm()
		{
			return new CardCustomizationForm(this);
		}

		protected override ToolTipControlInfo GetToolTipObjectInfo(Point p)
		{
			// The expand button gets its own tooltip text; every other spot uses the base tooltip.
			if (base.CalcHitInfo(p).HitTest == CardHitTest.ExpandButton)
			{
				return new ToolTipControlInfo(this, DataEditorSR.CardButtonToolTip);
			}
			return base.GetToolTipObjectInfo(p);
		}

		protected void RefreshAppearance()
		{
			// Builds one Font from the DataEditor group's font name and size and gives it to the
			// caption, field and selection appearances. It runs from the constructor and on every
			// DataEditor option change.
			IEditorStylesOptionGroup editorStylesOptionGroup = (IEditorStylesOptionGroup)ServiceManager.Options.GetOptionGroup("DataEditor");
			Font font = new Font(editorStylesOptionGroup.FontName, (float)editorStylesOptionGroup.FontSize);
			AppearanceObject cardCaption = base.Appearance.CardCaption;
			AppearanceObject fieldCaption = base.Appearance.FieldCaption;
			AppearanceObject fieldValue = base.Appearance.FieldValue;
			AppearanceObject focusedCardCaption = base.Appearance.FocusedCardCaption;
			base.Appearance.HideSelectionCardCaption.Font = (base.Appearance.SelectedCardCaption.Font = font);
			
			focusedCardCaption.Font = font;
			fieldValue.Font = font;
			fieldCaption.Font = font;
			cardCaption.Font = font;
			base.Appearance.HideSelectionCardCaption.Options.UseBackColor = true;
			base.Appearance.HideSelectionCardCaption.BackColor = Color.Blue;
			base.Appearance.HideSelectionCardCaption.BackColor2 = Color.Red;
		}

		protected void OptionsChanged(object sender, OptionsChangedEventArgs args)
		{
			if (args.OptionGroupId == "DataEditor")
			{
				this.RefreshAppearance();
			}
		}

		protected override void OnPopulateColumns()
		{
			// Goes through the columns of the grid's main view, not necessarily this one. It hooks
			// each LOB editor so its popup opens at the size the last LOB popup closed at, a size
			// shared by all such columns.
			ColumnView columnView = base.GridControl.MainView as ColumnView;
			foreach (GridColumn column in columnView.Columns)
			{
				RepositoryItemBaseLobEdit repositoryItemBaseLobEdit = column.ColumnEdit as RepositoryItemBaseLobEdit;
				if (repositoryItemBaseLobEdit != null)
				{
					repositoryItemBaseLobEdit.QueryPopupSize += this.OnLobQueryPopupSize;
					repositoryItemBaseLobEdit.PopupCloseSize += this.OnLobPopupCloseSize;
				}
			}
			base.OnPopulateColumns();
		}

		protected override BaseGridController CreateDataController()
		{
			// Server mode gets the server-side card controller; every other mode gets the regular
			// one.
			if (this.requireDataControllerType == DataControllerType.ServerMode)
			{
				return new CustomServerCardDataController();
			}
			return new CustomCardViewDataController();
		}

		protected override ColumnViewHelper CreateColumnViewHelper()
		{
			return new DataColumnViewHelper(this);
		}

		protected override BaseView CreateInstance()
		{
			// The new view is bound to the same GridControl as this one.
			DataCardView view = new DataCardView();
			view.GridControl = base.GridControl;
			return view;
		}

		protected override void DoInternalLayout()
		{
			base.DoInternalLayout();
		}

		protected override void DoMoveFocusedRow(int delta, KeyEventArgs byKey)
		{
			// With End, the grid control first requests the last rows, and the move then runs
			// through MoveFocusedRowCore; any other key moves at once.
			if (byKey.KeyCode == Keys.End)
			{
				((DataGridControl)base.GridControl).RaiseLastRowRequested(new LastRowRequestedEventArgs(() => this.MoveFocusedRowCore(delta, byKey), true));
				return;
			}
			base.DoMoveFocusedRow(delta, byKey);
		}

		public override string GetFocusedDisplayText()
		{
			// With no focused column, the first column is focused first. This goes through the
			// FocusedColumn setter, so BeforeNavigation takes part.
			if (FocusedColumn == null)
			{
				FocusedColumn = this.Columns[0];
			}
			return this.GetRowCellDisplayText(base.FocusedRowHandle, FocusedColumn);
		}

		/// <summary>
		/// Runs the base move; End-key navigation calls it as the deferred action once the last
		/// rows are requested.
		/// </summary>
		private void MoveFocusedRowCore(int delta, KeyEventArgs byKey)
		{
			base.DoMoveFocusedRow(delta, byKey);
		}

		private void OnInvalidValueException(object sender, InvalidValueExceptionEventArgs e)
		{
			DataGridControl dataGridControl = this.GridControl as DataGridControl;
			if (dataGridControl != null)
			{
				// The conversion message replaces the error text only when there is one; the
				// helper then picks the exception mode from the grid control and that message.
				if (!string.IsNullOrEmpty(this.valueConversionError))
				{
					e.ErrorText = this.valueConversionError;
				}
				e.ExceptionMode = DataColumnViewHelper.HandleInvalidValueException(dataGridControl, this.valueConversionError);
			}
		}

		/// <summary>
		/// Raised before the focused row or column changes; a handler that sets Cancel keeps the
		/// focus where it is.
		/// </summary>
		public event EventHandler<CancelEventArgs> BeforeNavigation;

		private bool CanNavigate()
		{
			// With no subscribers, navigation is allowed; a handler that sets Cancel blocks it.
			CancelEventArgs cancelEventArgs = new CancelEventArgs();
			EventHandler<CancelEventArgs> handler = this.BeforeNavigation;
			if (handler != null)
			{
				handler(this, cancelEventArgs);
			}
			return !cancelEventArgs.Cancel;
		}

		public override GridColumn FocusedColumn
		{
			get
			{
				return base.FocusedColumn;
			}
			set
			{
				// Setting the column that is already focused skips BeforeNavigation.
				if (value == base.FocusedColumn || this.CanNavigate())
				{
					base.FocusedColumn = value;
				}
			}
		}

		protected override void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
		{
			// Refocusing the current row skips BeforeNavigation; any other row must pass
			// CanNavigate.
			if (newRowHandle == base.FocusedRowHandle || this.CanNavigate())
			{
				base.DoChangeFocusedRowInternal(newRowHandle, updateCurrentRow);
			}
		}

		private void OnLobQueryPopupSize(object sender, SizeEventArgs e)
		{
			if (!this.lobPopupSize.IsEmpty)
			{
				e.Size = this.lobPopupSize;
			}
		}

		private void OnLobPopupCloseSize(object sender, Size size)
		{
			this.lobPopupSize = size;
		}

		/// <summary>
		/// Quick customization form whose container starts 270 pixels wide. On resize it shrinks
		/// its parent to fit the editors and stretches the editors across the container width.
		/// </summary>
		private class CardCustomizationForm : CardQuickCustomizationForm
		{
			public CardCustomizationForm(CardView view) : base(view)
			{
			}

			public override void CreateColumns()
			{
				base.CreateColumns();
				base.ContainerControl.Width = 270;
				base.ContainerControl.SizeChanged += this.OnContainerSizeChanged;
			}

			private void OnContainerSizeChanged(object sender, EventArgs e)
			{
				// When the container is taller than its content, the parent height is set to the
				// last editor's bottom plus 25, or 30 with large system fonts; a bottom of 200
				// gives 225.
				if (base.Editors.Count > 0 && base.ContainerControl.ClientSize.Height > (base.Editors[base.Editors.Count - 1] as BaseEdit).Bottom)
				{
					int margin = WinUtils.SystemHasLargeFonts ? 30 : 25;
					base.ContainerControl.Parent.Height = (base.Editors[base.Editors.Count - 1] as BaseEdit).Bottom + margin;
				}
				if (base.Editors.Count > 0)
				{
					int bottom = (base.Editors[base.Editors.Count - 1] as BaseEdit).Bottom;
					for (int i = 0; i < base.Editors.Count; i++)
					{
						BaseEdit editor = base.Editors[i] as BaseEdit;
						// Editors take the full display width, less the vertical scroll bar width
						// when the last editor reaches below the visible height.
						editor.Width = base.ContainerControl.DisplayRectangle.Width - (bottom > base.ContainerControl.DisplayRectangle.Height ? SystemInformation.VerticalScrollBarWidth : 0);
					}
				}
			}

			protected override ButtonEdit CreateColumnInfo(GridColumn column)
			{
				ButtonEdit buttonEdit = base.CreateColumnInfo(column);
				// Anchored left and right, so each entry widens with the container.
				buttonEdit.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
				return buttonEdit;
			}

			protected override RepositoryItemPopupBase CreateRepositoryItem()
			{
				RepositoryItemPopupContainerEdit repositoryItem = (RepositoryItemPopupContainerEdit)base.CreateRepositoryItem();
				repositoryItem.PopupSizeable = true;
				return repositoryItem;
			}
		}

		private class DataCardPainter : CardPainter
		{
			public DataCardPainter(CardView view) : base(view)
			{
			}

			protected override void DrawCardCaptionBackground(CardViewDrawArgs e, CardInfo card, AppearanceObject appearance)
			{
				// The caption background is drawn by the skin caption painter over the caption
				// bounds; the appearance argument is not used.
				CardObjectInfoArgs info = new CardObjectInfoArgs(e.ViewInfo, card);
				info.Bounds = card.CaptionInfo.Bounds;
				ObjectPainter.DrawObject(e.Cache, new CardCaptionPainter(base.View), info);
			}

			private class CardCaptionPainter : SkinCardCaptionPainter
			{
				private ISkinProvider skinProvider;

				public CardCaptionPainter(ISkinProvider provider) : base(provider)
				{
					this.skinProvider = provider;
				}

				private SkinElementInfo GetCaptionElementInfo(ObjectInfoArgs args)
				{
					CardObjectInfoArgs cardObjectInfoArgs = (CardObjectInfoArgs)args;
					// A card whose state has any bit of 6 set uses the selected caption skin
					// element; any other card uses the normal one.
					bool selected = ((int)cardObjectInfoArgs.Card.State & 6) != 0;
					return new SkinElementInfo(GridSkins.GetSkin(this.skinProvider)[selected ? GridSkins.SkinCardCaptionSelected : GridSkins.SkinCardCaption], args.Bounds);
				}

				public override void DrawObject(ObjectInfoArgs args)
				{
					if (args.Bounds.IsEmpty)
					{
						return;
					}
					Rectangle bounds = args.Bounds;
					// Empty bounds draw nothing; otherwise the caption is widened by one pixel on
					// each side before the skin element is drawn.
					bounds.Inflate(1, 0);
					SkinElementInfo skinElementInfo = this.GetCaptionElementInfo(args);
					skinElementInfo.Bounds = bounds;
					ObjectPainter.DrawObject(args.Cache, SkinElementPainter.Default, skinElementInfo);
				}
			}
		}
	}
}
