/*
 * Adds search-match highlighting and focus tracking to a DevExpress column view, and provides
 * static helpers that rebuild the grid's built-in popup menus as bar-manager menus and collect
 * distinct column values. The constructor subscribes to focus and custom-draw events, and Dispose
 * removes the same handlers, so each helper must be disposed for the view it was created with.
 * Drawing reads the CustomGridControl's CurrentMatch to highlight the focused cell, and any change
 * of focused row or column clears that match. DoShowGridMenu converts a grid menu through
 * GetGridMenu, which disposes and rebuilds one shared static menu on each call, and clicks are
 * passed back to the original menu items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;
using Wintellect.PowerCollections;
using DevExpress.XtraEditors.Registrator;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Provides commonly-used methods for the grid view.
	/// </summary>
	public class ColumnViewHelper : IDisposable
	{
		/// <summary>
		/// The view this helper is bound to. Dispose sets it to null, so the event handlers must
		/// not fire after that.
		/// </summary>
		protected ColumnView view;

		/// <summary>
		/// Held for callers. The static menu helpers take their own BarManager argument instead of
		/// this one.
		/// </summary>
		private BarManager barManager;

		/// <summary>
		/// Shared by all helpers. It holds the most recently converted grid menu so the next
		/// GetGridMenu call can dispose it and its items before it builds a new one.
		/// </summary>
		private static PopupMenu lastGridMenu;

		/// <summary>
		/// Creates a new instance of a ColumnViewHelper class.
		/// </summary>
		/// <param name="view">The grid view.</param>
		public ColumnViewHelper(ColumnView view)
		{
			this.view = view;
      // Visual styles from IntelliJVs2015 onward in enum order draw the view without a border. A
      // null VisualStyle or an older style gets the default border.
      if (ServiceManager.VisualStyle != null && ServiceManager.VisualStyle.Style >= VisualStyle.IntelliJVs2015)
      {
        view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      }
      else
      {
        view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      }
			view.OptionsSelection.MultiSelect = true;
			// Any focus change clears the current search match; see the two handlers at the end of
			// the class.
			view.FocusedRowChanged += new FocusedRowChangedEventHandler(view_FocusedRowChanged);
			view.FocusedColumnChanged += new FocusedColumnChangedEventHandler(view_FocusedColumnChanged);

			// Card views raise CustomDrawCardFieldValue and grid views raise CustomDrawCell. Both
			// are routed to grid_CustomDrawCell, and other view types get no highlighting.
			CardView card = view as CardView;
			if (card != null)
			{
				card.CustomDrawCardFieldValue += new RowCellCustomDrawEventHandler(grid_CustomDrawCell);
			}
			else
			{
				GridView grid = view as GridView;
				if (grid != null)
				{
					grid.CustomDrawCell += new RowCellCustomDrawEventHandler(grid_CustomDrawCell);
				}
			}
		}

		/// <summary>
		/// Removes the references to the grid view.
		/// </summary>
		public void Dispose()
		{
			// The custom-draw and focus handlers attached in the constructor are removed before the
			// view reference is dropped.
			CardView card = view as CardView;
			if (card != null)
			{
				card.CustomDrawCardFieldValue -= new RowCellCustomDrawEventHandler(grid_CustomDrawCell);
			}
			else
			{
				GridView grid = view as GridView;
				if (grid != null)
				{
					grid.CustomDrawCell -= new RowCellCustomDrawEventHandler(grid_CustomDrawCell);
				}
			}
			view.FocusedRowChanged -= new FocusedRowChangedEventHandler(view_FocusedRowChanged);
			view.FocusedColumnChanged -= new FocusedColumnChangedEventHandler(view_FocusedColumnChanged);
			this.view = null;
		}

		/// <summary>
		/// Gets or sets a <see cref="DevExpress.XtraBars.BarManager"/> object that manages toolbars, menus, and other UI elements within an application.
		/// </summary>
		public BarManager BarManager
		{
			get { return barManager; }
			set { barManager = value; }
		}		

		/// <summary>
		/// Helper method for the ShowGridMenu event.
		/// </summary>
		/// <param name="barManager">A <see cref="DevExpress.XtraBars.BarManager"/> object that manages toolbars, menus, and other UI elements within an application.</param>
		/// <param name="e">A <see cref="PopupMenuShowingEventArgs"/> that contains the event data.</param>
		public static void DoShowGridMenu(BarManager barManager, PopupMenuShowingEventArgs e)
		{
			PopupMenu concreteMenu = GetGridMenu(barManager, e.MenuType, e.Menu);
			// Allow is cleared for every menu type, so the built-in menu never appears. For
			// column-header menus or a null BarManager, GetGridMenu returns null and no menu is
			// shown at all.
			e.Allow = false;
			if (concreteMenu != null)
			{
				// e.Point is in grid-control client coordinates and is converted to screen
				// coordinates for ShowPopup.
				concreteMenu.ShowPopup(e.Menu.View.GridControl.PointToScreen(e.Point));
			}
		}

		/// <summary>
		/// Returns an unique values collection for the specified column. Optionally only values from visible lines of data are included.
		/// </summary>
		/// <param name="column">A column.</param>
		/// <param name="includeAllRows">True to include all data lines; false - only data lines visible in grid.</param>
		/// <param name="dataController">The data controller that provides the column data.</param>
		/// <param name="maxRowCount">The maximum number of rows to check.</param>
		/// <param name="truncateDateToDay">True to ignore time parts for dates; otherwise, false.</param>
		/// <returns>A collection of values.</returns>
    internal static object[] GetColumnValues(GridColumn column, bool includeAllRows, DataController dataController, int maxRowCount, bool truncateDateToDay)
		{
			DataController dc = dataController;
      bool is_sorted = false;
      bool includeAll = includeAllRows;


			// Returns null while the data controller is not ready or the column handle is invalid.
			if (!dc.IsReady || !dc.IsColumnValid(column.ColumnHandle)) return null;


			// When the sort client needs display text for this column, display strings are
			// collected instead of raw values, and date truncation is turned off.
			is_sorted = dc.SortClient != null && dc.SortClient.RequireDisplayText(dc.Columns[column.ColumnHandle]);

			if (!dc.IsReady)
				return null;

			// includeAllRows counts every list-source row; otherwise only rows that pass the
			// current filter are counted. A maxRowCount of -1 means no limit. For example, 5000
			// filtered rows with maxRowCount 1000 scan only the first 1000.
			int count = includeAll ? dc.ListSourceRowCount : dc.GetVisibleListSourceRowCount(dc.FilterHelper.VisibleListSourceRows);
			if (maxRowCount != -1 && count > maxRowCount)
				count = maxRowCount;


			// With no rows to scan, the result is null rather than an empty array.
			if (!dc.IsColumnValid(column.ColumnHandle) || count < 1) return null;



			DataColumnInfo column_info = dc.Columns[column.ColumnHandle];
			bool is_date = !(is_sorted) && (column_info.Type.Equals(typeof(System.DateTime)) || column_info.Type.Equals(typeof(DateTime?)));
      // set capacity
      int list_capacity = 303;

      // The set orders and deduplicates values through the controller's ValueComparer. The
      // returned array is therefore sorted and holds each value once, as judged by that comparer.
      OrderedSet<Object> list = new OrderedSet<Object>(
      Algorithms.GetComparerFromComparison<Object>(delegate(Object x, Object y) { return dc.ValueComparer.Compare(x, y); }
      ));

      for (int i = 0; i < count; i++)
      {
        // With includeAll, i is already a list-source row. Otherwise i indexes the filtered rows
        // and is mapped to its list-source row.
        int control_row = includeAll ? i : dc.FilterHelper.VisibleListSourceRows.GetListSourceRow(i);
        Object value = dc.Helper.GetRowValue(control_row, column_info);

        if (is_sorted)
        {
          value = dc.SortClient.GetDisplayText(control_row, column_info, value, column.FieldName);
        }
        // Null values and values that do not implement IComparable are skipped, because the set
        // has to compare them.
        if (!MiscUtils.IsNull(value) && value is IComparable)
        {
          if (is_date && truncateDateToDay && value is DateTime)
          {
            DateTime d = (DateTime)value;
            // Only the date part is kept, so values at 09:15 and 17:40 on the same day collapse
            // into one midnight value.
            value = new DateTime(d.Year, d.Month, d.Day);
          }
          list.Add(value);
          if (list.Count >= list_capacity) break;

        }
      }
      return list.ToArray();
		}

		protected static void PopupMenu_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Each converted button carries the original DXMenuItem in its Tag. The click is
			// replayed on that item so the grid's own action runs.
			DXMenuItem origItem = (DXMenuItem)e.Item.Tag;
			origItem.GenerateClickEvent();
		}
		
		static PopupMenu GetGridMenu(BarManager barManager, GridMenuType menuType, GridViewMenu originalMenu)
		{
			if (menuType == GridMenuType.Column || barManager == null)
			{
				return null;
			}
			// The previous menu's items are disposed last to first, and then the menu itself,
			// before it is replaced.
			if (lastGridMenu != null)
			{
				for (int j = lastGridMenu.ItemLinks.Count - 1; j >= 0; j--)
				{
					lastGridMenu.ItemLinks[j].Item.Dispose();
				}
				lastGridMenu.Dispose();
			}
			PopupMenu tempMenu = new PopupMenu(barManager);
			lastGridMenu = tempMenu;
			BarButtonItem biTmp;
			// Each original item is copied into a check-style BarButtonItem. Group-by and footer
			// sort-sum items are skipped.
			for (int i = 0; i < originalMenu.Items.Count; i++)
			{
				DXMenuItem itm = originalMenu.Items[i];
				if (itm.Tag is DevExpress.XtraGrid.Localization.GridStringId && ((DevExpress.XtraGrid.Localization.GridStringId)itm.Tag) == DevExpress.XtraGrid.Localization.GridStringId.MenuGroupBy)
        {
          continue;
        }
				if (itm.Tag is DevExpress.XtraGrid.Localization.GridStringId && ((DevExpress.XtraGrid.Localization.GridStringId)itm.Tag) == DevExpress.XtraGrid.Localization.GridStringId.MenuFooterSortSum)
        {
          continue;
        }
        biTmp = new BarButtonItem(barManager, itm.Caption);
        if (itm.Image != null)
        {
          // ImageIndex is cleared to -1 so the copied Glyph supplies the image.
          biTmp.ImageIndex = -1;
          biTmp.Glyph = itm.Image;
        }
        biTmp.Enabled = itm.Enabled;
        biTmp.ButtonStyle = BarButtonStyle.Check;
        // Column-customization and hide-column items take their captions from local resource
        // strings instead of the grid's own text.
        if (itm.Tag is DevExpress.XtraGrid.Localization.GridStringId && ((DevExpress.XtraGrid.Localization.GridStringId)itm.Tag) == DevExpress.XtraGrid.Localization.GridStringId.MenuColumnColumnCustomization)
        {
          biTmp.Caption = ControlsRes.FormCustomizeColumns_this_Text + "...";
        }
        if (itm.Tag is DevExpress.XtraGrid.Localization.GridStringId && ((DevExpress.XtraGrid.Localization.GridStringId)itm.Tag) == DevExpress.XtraGrid.Localization.GridStringId.MenuColumnHide)
				{
					biTmp.Caption = ControlsSR.HideColumn;
				}
        if (itm is DXMenuCheckItem)
        {
          // The button's pressed state mirrors the checked state of the original check item.
          biTmp.Down = ((DXMenuCheckItem)itm).Checked;
        }
        tempMenu.AddItem(biTmp);
        // AddItem creates the item's link, so Links[0] is its link in this menu and receives the
        // group-separator flag.
        biTmp.Links[0].BeginGroup = itm.BeginGroup;
        biTmp.Tag = originalMenu.Items[i];
        biTmp.ItemClick += new ItemClickEventHandler(PopupMenu_ItemClick);
      }
      return tempMenu;
    }

    void grid_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			CustomGridControl grid = view.GridControl as CustomGridControl;

			// There is nothing to highlight unless the grid is a CustomGridControl that has a
			// current match.
			if (grid == null || grid.CurrentMatch == null) return;

      if (view.FocusedColumn == e.Column && e.RowHandle == view.FocusedRowHandle)
      {
        GridCellInfo cell = e.Cell as GridCellInfo;
        // Grid cells carry a GridCellInfo; any other cell is treated as a CardFieldInfo.
        BaseEditViewInfo vi = (cell == null) ? (e.Cell as CardFieldInfo).EditViewInfo : cell.ViewInfo;
        vi.MatchedString = grid.CurrentMatch;
        // Contains matching highlights the match anywhere in the cell text, not only at its start.
        vi.MatchedStringUseContains = true;
      }

			// Tells the card view whether the card being drawn belongs to the focused row. Its
			// IsAllowHighlightFind and GetFindMatchedText overrides check this flag.
			if (view is CustomCardView) ((CustomCardView)view).SetFindOptions(e.RowHandle == view.FocusedRowHandle);
		}

		/// <summary>
		/// Clearing CurrentMatch here and on row changes means a highlight lasts only until the
		/// user focuses another column or row.
		/// </summary>
		void view_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
		{
			CustomGridControl grid = view.GridControl as CustomGridControl;
			if (grid != null) grid.CurrentMatch = null;
		}

		void view_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			CustomGridControl grid = view.GridControl as CustomGridControl;
			if (grid != null) grid.CurrentMatch = null;
		}

	}
}
