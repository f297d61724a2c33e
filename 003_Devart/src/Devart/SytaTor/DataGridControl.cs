/*
 * Extends the base grid control for data editing. It registers two extra view kinds, a grid and a
 * card. Their registrators wrap the paint style chosen for the current look and feel, so the
 * custom view-info classes are created while all painting is left to the wrapped style. The
 * embedded navigator is replaced by one whose buttons view info shows the focused record position
 * out of a record count, with an optional warning image. That count is taken from the data source
 * plus the grid's current page offset. The focused cell can be turned into a large-object wrapper,
 * and navigator errors are shown as messages unless they are cancellations.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Resources;
using Devart.SytaTor.Resources;
using System.Collections.Generic;
using DevExpress.Data;
using Devart.Shell;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using System.Drawing;
using Devart.SytaTor.Utils;
using Devart.Shell.Controls;
using System.ComponentModel;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.Controls;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid.Drawing;

namespace Devart.SytaTor
{
	public class DataGridControl: CustomGridControl
	{
		 private bool fIsAutoSuggestItemRemoved;

		 internal bool IsAutoSuggestItemRemoved
		 {
		 	get { return fIsAutoSuggestItemRemoved; }
		 	set { fIsAutoSuggestItemRemoved = value; }
		 }
		
		 public DataGridControl()
		    : base()
		 {
		     // Hides the Edit, NextPage and PrevPage navigator buttons and gives the navigator the
		     // same font as the grid.
		     InitializeNavigatorButtons();
		     EditImmediatelly = true;

		     // Errors raised by navigator actions go to EmbeddedNavigator_NavigatorException. It
		     // shows them as messages, but lets cancellations propagate.
		     this.EmbeddedNavigator.NavigatorException += new NavigatorExceptionEventHandler(EmbeddedNavigator_NavigatorException);
		     // With CausesValidation off, focusing this grid does not raise Validating on the
		     // control that loses focus.
		     CausesValidation = false;
		 }

		 /// <summary>
		 /// When disposing is true, each repository item registered with the grid is disposed
		 /// before the base disposal. When it is false, only the base runs.
		 /// </summary>
		 protected override void Dispose(bool disposing)
		 {
		     if (disposing && this.RepositoryItems != null && this.RepositoryItems.Count > 0)
		     {
		         for (int i = 0; i < this.RepositoryItems.Count; i++)
		         {
		             this.RepositoryItems[i].Dispose();
		         }
		     }
		     base.Dispose(disposing);
		 }

		 /// <summary>
		 /// Builds an ILobData for the focused cell of the focused column view. It returns null
		 /// when the handle is not created, there is no data source, the focused view is not a
		 /// ColumnView or no column is focused. An active editor's value is used in preference to
		 /// the stored cell value, so uncommitted edits are included.
		 /// </summary>
		 public virtual ILobData CurrentLobValue
		 {
		     get
		     {
		         if (!IsHandleCreated || DataSource == null )
		             return null;
		         ColumnView view = this.FocusedView as ColumnView;
		         if (view == null)
		             return null;
		         GridColumn c = view.FocusedColumn;
		         if (c == null)
		             return null;

		         object value = view.ActiveEditor != null ? view.ActiveEditor.EditValue : view.FocusedValue;

		         ILobData editor = null;
		         try
		         {
		             // The LOB is chosen by column. A column with a LOB repository item
		             // initializes its DefaultLobData. A byte[] column, or a type that converts to
		             // byte[] but not to string, gets a binary Lob. Any other column gets a text
		             // Lob.
		             if (c.ColumnEdit is RepositoryItemBaseLobEdit)
		             {
		                 editor = ((RepositoryItemBaseLobEdit)c.ColumnEdit).DefaultLobData as ILobData;
		                 editor.Initialize(value);
		             }
		             else if (c.ColumnType == typeof(byte[]) || (TypeConvertersTable.GetConverter(c.ColumnType, typeof(string)) == null && TypeConvertersTable.GetConverter(c.ColumnType, typeof(byte[])) != null))
		             {
		                 editor = new Lob(true);
		                 editor.Initialize(value);
		             }
		             else
		             {
		                 // In the text case the size is marked unknown and the LOB holds the
		                 // editor's or cell's display text, not the raw value. A value that
		                 // MiscUtils.IsNull treats as null initializes it with null.
		                 editor = new Lob(false) { IsKnownSize = false };

		                 if (MiscUtils.IsNull(value))
		                     editor.Initialize(null);
		                 else
		                 {
		                     string text = view.ActiveEditor != null ? view.ActiveEditor.Text : view.GetRowCellDisplayText(view.FocusedRowHandle, view.FocusedColumn);
		                     editor.Initialize(text);
		                 }
		             }
		             return editor;
		         }
		         catch (LobRecreateReadFailedException)
		         {
		             // If re-reading the LOB fails, the grid is disabled, any LOB already created
		             // is disposed and an error is shown. The getter then returns null instead of
		             // throwing.
		             Enabled = false;

		             if (editor != null)
		                 editor.Dispose();
		             ServiceManager.Messages.ShowError(this, DataEditorSR.ErrorLobWasRecreated);
		             return null;
		         }
		     }
		 }
		
		/// <summary>
		/// Regenerates the columns of each view in Views by calling PopulateColumns.
		/// </summary>
		public void ForceRefreshViews()
		{
			foreach( ColumnView view in Views)
		        view.PopulateColumns();
		}

		private bool pasteMode;

		/// <summary>
		/// While a paste runs, a value the column refuses is thrown to the paste, which reports it.
		/// </summary>
		internal void SetPasteMode(bool value)
		{
			pasteMode = value;
		}

		/// <summary>
		/// Returns the flag set by SetPasteMode, so callers can ask whether a refused value should
		/// be thrown.
		/// </summary>
		internal bool ThrowOnInvalidValue()
		{
			return pasteMode;
		}

		public bool ShowEditorError(string errorText)
		{
			return EditorHelper.ShowEditorError(errorText);
		}
		
		/// <summary>
		/// Backing delegate for LastRowRequested. RaiseLastRowRequested checks it for subscribers
		/// before invoking it.
		/// </summary>
		private event EventHandler<LastRowRequestedEventArgs> fLastRowRequested;
		public event EventHandler<LastRowRequestedEventArgs> LastRowRequested
		{
		    add { fLastRowRequested += value; }
		    remove { fLastRowRequested -= value; }
		}

		/// <summary>
		/// Adds the DataGridView and DataCardView kinds after the base registrations.
		/// </summary>
		protected override void RegisterAvailableViewsCore(InfoCollection collection)
		{
		    base.RegisterAvailableViewsCore(collection);
		    collection.Add(new DataGridViewInfoRegistrator());
		    collection.Add(new DataCardViewInfoRegistrator());
		}

		/// <summary>
		/// Returns null for cells in a column edited by RepositoryItemBlobEdit and for DBNull
		/// values. Other cells get the base text. The value is read first, so the DBNull check
		/// applies to every column.
		/// </summary>
		protected override string GetCellValue(ColumnView view, int row, int column)
		{
		    GridColumn c = view.Columns[column];
		    object value = view.GetRowCellValue(row, c);
		    if (c.ColumnEdit is RepositoryItemBlobEdit || value is DBNull)
		        return null;
		    return base.GetCellValue(view, row, column);
		}

		/// <summary>
		/// Subscribers are invoked when there are any and either Force is set or the data source is
		/// not an IListServer. Otherwise the DelayedAction, if present, runs directly. For example,
		/// an unforced request on an IListServer source never reaches subscribers.
		/// </summary>
		protected internal void RaiseLastRowRequested(LastRowRequestedEventArgs args)
		{
		    if (this.fLastRowRequested != null && (args.Force || !(this.DataSource is DevExpress.Data.IListServer )))
		    {
		        fLastRowRequested(this, args);
		    }
		    else
		    {
		        if(args.DelayedAction != null)
		            args.DelayedAction();
		    }
		}
		
		/// <summary>
		/// Creates a Lob with the given binary flag. Because it is virtual, a derived grid can
		/// override it to supply another ILobData.
		/// </summary>
		protected virtual ILobData CreateLob(bool isBinary)
		{
		    return new Lob(isBinary);
		}

		/// <summary>
		/// Replaces the standard navigator with DataGridNavigator, whose buttons create the
		/// record-position view info defined below.
		/// </summary>
		protected override DevExpress.XtraEditors.ControlNavigator CreateEmbeddedNavigator()
		{
		    return new DataGridNavigator(this);
		}

		private void InitializeNavigatorButtons()
		{
		    ControlNavigatorButtons buttons = this.EmbeddedNavigator.Buttons;
		    buttons.Edit.Visible = false;
		    buttons.NextPage.Visible = false;
		    buttons.PrevPage.Visible = false;
		    this.EmbeddedNavigator.Font = this.Font;
		}

		/// <summary>
		/// OperationCanceledException is rethrown to the caller. Any other exception is localized,
		/// shown as an error and then suppressed with NoAction.
		/// </summary>
		private void EmbeddedNavigator_NavigatorException(object sender, NavigatorExceptionEventArgs e)
		{
		    if (e.Exception is OperationCanceledException)
		    {
		        e.ExceptionMode = ExceptionMode.ThrowException;
		    }
		    else
		    {
		        ServiceManager.Messages.ShowError(this, ErrorsHelper.LocalizeMessage(e.Exception));
		        e.ExceptionMode = ExceptionMode.NoAction;
		    }
		}

		/// <summary>
		/// The value must be a boxed DateTimeOffset, or the unboxing cast throws
		/// InvalidCastException.
		/// </summary>
		private string DateTimeOffsetToInvariantString(object value)
		{
		    DateTimeOffset typedValue = (DateTimeOffset)value;
		    return typedValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// Wraps the paint style chosen for a look and feel. Only CreateViewInfo is replaced, to
		/// return DataGridViewInfo. Every other member, including Equals, GetHashCode and Dispose,
		/// forwards to the wrapped style.
		/// </summary>
		private class DataGridViewPaintStyle : GridPaintStyle
		{
			private GridPaintStyle paintStyle;

			public DataGridViewPaintStyle(GridPaintStyle _paintStyle)
			    : base()
		    {
			    this.paintStyle = _paintStyle;
		    }

		    public override BaseViewInfo CreateViewInfo(BaseView view)
		    {
		        return new DataGridViewInfo((GridView)view);
		    }

		    public override bool CanUsePaintStyle
		    {
		        get { return this.paintStyle.CanUsePaintStyle; }
		    }

		    public override GridElementsPainter CreateElementsPainter(BaseView view)
		    {
		        return this.paintStyle.CreateElementsPainter(view);
		    }

		    public override BaseViewPainter CreatePainter(BaseView view)
		    {
		        return this.paintStyle.CreatePainter(view);
		    }

		    public override void Dispose()
		    {
		        this.paintStyle.Dispose();
		    }

		    public override bool Equals(object obj)
		    {
		        return this.paintStyle.Equals(obj);
		    }

		    public override AppearanceDefaultInfo[] GetAppearanceDefaultInfo(BaseView view)
		    {
		        return this.paintStyle.GetAppearanceDefaultInfo(view);
		    }

		    public override BorderPainter GetBorderPainter(BaseView view, BorderStyles borderStyle)
		    {
		        return this.paintStyle.GetBorderPainter(view, borderStyle);
		    }

		    public override int GetHashCode()
		    {
		        return this.paintStyle.GetHashCode();
		    }

		    public override GroupDrawMode GetGroupDrawMode(BaseView view)
		    {
		        return this.paintStyle.GetGroupDrawMode(view);
		    }

		    public override bool IsSkin
		    {
		        get { return this.paintStyle.IsSkin; }
		    }

		    public override string Name
		    {
		        get { return this.paintStyle.Name; }
		    }

		    public override string ToString()
		    {
		        return this.paintStyle.ToString();
		    }

		    public override void UpdateElementsLookAndFeel(BaseView view)
		    {
				this.paintStyle.UpdateElementsLookAndFeel(view);
		    }
		}

		/// <summary>
		/// Registers the grid view kind named DataGridView. Its paint styles are wrapped in
		/// DataGridViewPaintStyle, and its input handler is a DataGridHandler.
		/// </summary>
		private class DataGridViewInfoRegistrator : GridInfoRegistrator
		{
			public DataGridViewInfoRegistrator()
		        : base()
		    {
		    }

		    public override string ViewName
		    {
		        get { return "DataGridView"; }
		    }

		    public override ViewPaintStyle PaintStyleByLookAndFeel(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string paintStyleName)
		    {
		        return new DataGridViewPaintStyle(base.PaintStyleByLookAndFeel(lookAndFeel, paintStyleName) as GridPaintStyle);
		    }

		    public override DevExpress.XtraGrid.Views.Base.Handler.BaseViewHandler CreateHandler(BaseView view)
		    {
		        // The cast requires the view to be a DataGridView.
		        return new DataGridHandler((DataGridView)view);
		    }
		}

		/// <summary>
		/// Card counterpart of DataGridViewPaintStyle. CreateViewInfo returns DataCardViewInfo, and
		/// the remaining members forward to the wrapped CardPaintStyle.
		/// </summary>
		private class DataGridCardViewPaintStyle : CardPaintStyle
		{
			private CardPaintStyle paintStyle;

			public DataGridCardViewPaintStyle(CardPaintStyle _paintStyle)
		        : base()
		    {
			    this.paintStyle = _paintStyle;
		    }

		    public override BaseViewInfo CreateViewInfo(BaseView view)
		    {
		        return new DataCardViewInfo((CardView)view);
		    }

		    public override bool CanUsePaintStyle
		    {
		        get { return this.paintStyle.CanUsePaintStyle; }
		    }

		    public override DevExpress.XtraGrid.Views.Card.Drawing.CardElementsPainter CreateElementsPainter(BaseView view)
		    {
		        return this.paintStyle.CreateElementsPainter(view);
		    }

		    public override BaseViewPainter CreatePainter(BaseView view)
		    {
		        return this.paintStyle.CreatePainter(view);
		    }

		    public override void Dispose()
		    {
		        this.paintStyle.Dispose();
		    }

		    public override bool Equals(object obj)
		    {
		        return this.paintStyle.Equals(obj);
		    }

		    public override AppearanceDefaultInfo[] GetAppearanceDefaultInfo(BaseView view)
		    {
		        return this.paintStyle.GetAppearanceDefaultInfo(view);
		    }

		    public override BorderPainter GetBorderPainter(BaseView view, BorderStyles borderStyle)
		    {
		        return this.paintStyle.GetBorderPainter(view, borderStyle);
		    }

		    public override int GetHashCode()
		    {
		        return this.paintStyle.GetHashCode();
		    }

		    public override bool IsSkin
		    {
		        get { return this.paintStyle.IsSkin; }
		    }

		    public override string Name
		    {
		        get { return this.paintStyle.Name; }
		    }

		    public override string ToString()
		    {
		        return this.paintStyle.ToString();
		    }

		    public override void UpdateElementsLookAndFeel(BaseView view)
		    {
				this.paintStyle.UpdateElementsLookAndFeel(view);
		    }
		}

		/// <summary>
		/// Registers the card view kind DataCardView. Unlike the grid registrator, it keeps the
		/// base handler and only wraps the paint style.
		/// </summary>
		private class DataCardViewInfoRegistrator : CardInfoRegistrator
		{
			public DataCardViewInfoRegistrator()
			    : base()
		    {
		    }

		    public override string ViewName
		    {
		        get { return "DataCardView"; }
		    }

		    public override ViewPaintStyle PaintStyleByLookAndFeel(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string paintStyleName)
		    {
		        return new DataGridCardViewPaintStyle(base.PaintStyleByLookAndFeel(lookAndFeel, paintStyleName) as CardPaintStyle);
		    }
		}
	}

	/// <summary>
	/// Navigator text that shows the focused record position out of the record count, with room
	/// reserved for an optional warning image.
	/// </summary>
	internal class DataGridNavigatorTextViewInfo : NavigatorTextViewInfo
	{
		private Image warningImage;

		public DataGridNavigatorTextViewInfo(NavigatorButtonsViewInfo viewInfo)
		    : base(viewInfo)
		{
		}

		public Image WarningImage
		{
		    get { return warningImage; }
		    set { warningImage = value; }
		}

		public override Size MinSize
		{
		    get
		    {
		        Size size = base.MinSize;
		        if (WarningImage == null)
		            return size;
		        // Adds 18 pixels of width when a warning image is set. The height is unchanged.
		        return new Size(size.Width + 18, size.Height);
		    }
		}

		/// <summary>
		/// An IDbDataTable that queries its record count reports it directly. Otherwise the loaded
		/// list size of an IListSource or IList source is added to CurrentPageOffset, and any other
		/// source gives 0. For example, 50 loaded rows at offset 100 give 150.
		/// </summary>
		private int RecordCount
		{
		    get
		    {
		        DataGridControl grid = (DataGridControl)((ControlNavigator)Buttons.Owner).NavigatableControl;
		        Devart.SytaTor.Data.IDbDataTable table = grid.DataSource as Devart.SytaTor.Data.IDbDataTable;
		        if (table != null && table.QueryRecordCount)
		            return table.RecordCount;
		        IListSource listSource = grid.DataSource as IListSource;
		        if (listSource != null)
		            return listSource.GetList().Count + grid.CurrentPageOffset;
		        IList list = grid.DataSource as IList;
		        if (list != null)
		            return list.Count + grid.CurrentPageOffset;
		        return 0;
		    }
		}

		/// <summary>
		/// Gives the absolute index of the focused row. A non-negative row handle is shifted by
		/// CurrentPageOffset. A missing view or a negative handle gives -1.
		/// </summary>
		private int FocusedRecordIndex
		{
		    get
		    {
		        DataGridControl grid = (DataGridControl)((ControlNavigator)Buttons.Owner).NavigatableControl;
		        ColumnView view = grid.FocusedView as ColumnView;
		        if (view != null && view.FocusedRowHandle >= 0)
		            return view.FocusedRowHandle + grid.CurrentPageOffset;
		        return -1;
		    }
		}

		/// <summary>
		/// Measures the widest text the navigator can show. The position is replaced by zeros, one
		/// digit more than the count needs. For example, RecordCount 150 gives ceil(log10 151) = 3,
		/// plus one makes 4 zeros. A count of 0 uses log10 2, which gives 1 and then 2 digits.
		/// </summary>
		protected override Size TextSize
		{
		    get
		    {
		        Size size = Size.Empty;
		        // A temporary Graphics is acquired for measuring, and the finally block releases
		        // it even if measuring throws.
		        ViewInfo.GInfo.AddGraphics(null);
		        try
		        {
		            int digits = (int)Math.Ceiling(Math.Log10(RecordCount > 0 ? RecordCount + 1 : 2));
		            digits++;
		            SizeF textSize = Buttons.Appearance.CalcTextSize(ViewInfo.GInfo.Graphics, string.Format(TextStringFormat, new string('0', digits), RecordCount), 0);
		            size.Width = (int)textSize.Width;
		            size.Height = (int)textSize.Height;
		        }
		        finally
		        {
		            ViewInfo.GInfo.ReleaseGraphics();
		        }
		        return size;
		    }
		}

		/// <summary>
		/// Ignores the position and count arguments. It shows the 1-based focused index, or 0 when
		/// no row is focused, followed by RecordCount.
		/// </summary>
		protected override string GetText(int position, int count)
		{
		    return string.Format(TextStringFormat, FocusedRecordIndex < 0 ? 0 : FocusedRecordIndex + 1, RecordCount);
		}
	}

	internal class DataGridNavigatorButtonsViewInfo : NavigatorButtonsViewInfo
	{
		public DataGridNavigatorButtonsViewInfo(NavigatorButtonsBase buttons)
		    : base(buttons)
		{
		}

		/// <summary>
		/// Copies the navigator's current warning image into each new text view info. The owner
		/// control must be a DataGridNavigator.
		/// </summary>
		protected override NavigatorTextViewInfo CreateTextViewInfo()
		{
		    DataGridNavigatorTextViewInfo textViewInfo = new DataGridNavigatorTextViewInfo(this);
		    DataGridNavigator navigator = (DataGridNavigator)OwnerControl;
		    textViewInfo.WarningImage = navigator.WarningImage;
		    return textViewInfo;
		}

		/// <summary>
		/// With a warning image, the text is drawn shifted right by half the image width and the
		/// bounds are restored. The image is then drawn at WarningImageLocation, computed from the
		/// restored bounds.
		/// </summary>
		public override void DrawText(GraphicsInfoArgs args)
		{
		    Image image = ((DataGridNavigatorTextViewInfo)TextViewInfo).WarningImage;
		    if (image == null)
		    {
		        base.DrawText(args);
		        return;
		    }
		    Rectangle bounds = TextViewInfo.Bounds;
		    bounds.Offset(image.Width / 2, 0);
		    TextViewInfo.Bounds = bounds;
		    base.DrawText(args);
		    bounds.Offset(-image.Width / 2, 0);
		    TextViewInfo.Bounds = bounds;
		    if (args.Graphics != null)
		        args.Graphics.DrawImage(image, WarningImageLocation);
		}

		internal Point WarningImageLocation
		{
		    // The image sits 1 pixel right of and 3 pixels below the top-left corner of the text
		    // bounds.
		    get { return new Point(TextViewInfo.Bounds.Location.X + 1, TextViewInfo.Bounds.Location.Y + 3); }
		}
	}

	internal class DataGridNavigatorButtons : ControlNavigatorButtons
	{
		public DataGridNavigatorButtons(INavigatorOwner owner)
		    : base(owner)
		{
		}

		/// <summary>
		/// Creates the view info and registers it with the owning DataGridNavigator through
		/// SetButtonsViewInfo before returning it.
		/// </summary>
		protected override NavigatorButtonsViewInfo CreateViewInfo()
		{
		    DataGridNavigatorButtonsViewInfo viewInfo = new DataGridNavigatorButtonsViewInfo(this);
		    ((DataGridNavigator)OwnerControl).SetButtonsViewInfo(viewInfo);
		    return viewInfo;
		}
	}
}
