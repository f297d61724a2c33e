/*
 * Adds text search, result navigation, context-menu handling and record navigation on top of a
 * master-detail grid. A search position is a row path that runs from the main view down through
 * detail views, plus a column. GetNextCellText walks cells in the search direction and hands each
 * one's display text to a FindReplaceUtils matcher. Find, FindNext and FindAll all drive that
 * walk. Three stacks run in step with the path depth: saved expansion states, keep-expanded flags
 * and, when searching within a selection, the selected rows of each level. These let the walk
 * expand detail rows on the way in and restore them on the way out.
 */
using Devart.Shell.Common;
using Devart.Shell.Common.Text;
using Devart.Shell.Common.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.Data;

namespace Devart.Shell.Controls
{
    public class CustomGridControl : GridControl, ITextSearchProvider, ISearchable, ITargetSelection, INavigatableControl
    {
        /// <summary>
        /// Win32 message and window-style values, checked against incoming messages in
        /// PreProcessMessage and WndProc and added to the extended style in CreateParams.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_CONTEXTMENU = 0x007B;
        private const int WS_EX_CONTROLPARENT = 0x00010000;
        private static string delimiterChars = ";.,:'\"{}[]()?!@#$%^&*-+=|\\/<>";
        private FindReplaceUtils findUtils;
        private FindReplaceOptions searchOptions;
        private string searchPattern;
        private int searchDirection;
        private bool endReached;
        private bool searchStarted;
        private bool startFromFocused;
        private bool restoredExpanded;
        private bool searchCancelled;
        private string currentMatch;
        public const string FolderKeyPrinting = "Printing\\";
        public const string PrintBarManager = "PrintManager";
        private int currentPageOffset;
        private bool canShowMenu;
        private ColumnView immediateEditView;
        private PopupMenu popupMenu;
        private bool editImmediately;
        /// <summary>
        /// Filled by InitDelimiters with the control characters 0 to 32 followed by each character
        /// of delimiterChars.
        /// </summary>
        private char[] delimiters;
        /// <summary>
        /// Found among the child controls in EndInit; FocusCell scrolls it to bring a nested
        /// match's top-level row into view.
        /// </summary>
        private VCrkScrollBar verticalScrollBar;
        /// <summary>
        /// While true, OnShowingEditor cancels every editor a registered view tries to open; set by
        /// a right click on another cell and cleared on mouse up or leave.
        /// </summary>
        private bool suppressEditor;
        /// <summary>
        /// When false, the next move does not step into the current master row's details, so a
        /// master row reached from below is visited without re-entering its detail rows.
        /// </summary>
        private bool descendIntoDetails = true;
        /// <summary>
        /// Each position holds a row path (the main-view row handle first, then one row per detail
        /// level) and a column index; both start at row 0, column 0 of the main view.
        /// </summary>
        private GridSearchPosition startPosition = new GridSearchPosition(new int[1], 0);
        private GridSearchPosition currentPosition = new GridSearchPosition(new int[1], 0);
        /// <summary>
        /// One int array per path level while searching within a selection; an array containing -1
        /// stands for "every row of this level".
        /// </summary>
        private Stack selectionStack = new Stack();
        /// <summary>
        /// expandedStack and keepExpandedStack get one entry per path level. The entry at depth k
        /// belongs to the master row at path[k-1] and is consumed by PopExpandedState when the walk
        /// leaves that level.
        /// </summary>
        private Stack expandedStack = new Stack();
        private Stack keepExpandedStack = new Stack();

        public event ShowPopupMenuHandler BeforeShowPopupMenu;

        /// <summary>
        /// Two handler pairs attach to every registered view. One resets the search position when
        /// its row count changes; the other lets immediate-edit suppression cancel its editors.
        /// </summary>
        public CustomGridControl()
        {
            base.UseDisabledStatePainter = false;
            MouseUp += new MouseEventHandler(OnControlMouseUp);
            InitDelimiters();
            base.ViewRegistered += new ViewOperationEventHandler(OnViewRegistered);
            base.ViewRemoved += new ViewOperationEventHandler(OnViewRemoved);
            base.ViewRegistered += new ViewOperationEventHandler(OnViewRegisteredForEditor);
            base.ViewRemoved += new ViewOperationEventHandler(OnViewRemovedForEditor);
        }

        public int ItemCount
        {
            get
            {
                return 1;
            }
        }

        public ITextSearchProvider NextTarget
        {
            get
            {
                return null;
            }
        }

        public ITextSearchProvider SearchTarget
        {
            get
            {
                return this;
            }
        }

        public FindReplaceOperations SupportedOperations
        {
            get
            {
                return FindReplaceOperations.Find | FindReplaceOperations.FindAll;
            }
        }

        public string Moniker
        {
            get
            {
                return MiscUtils.GetMoniker(this);
            }
        }

        internal string CurrentMatch
        {
            get
            {
                return currentMatch;
            }
            set
            {
                currentMatch = value;
            }
        }

        public string DocumentView
        {
            get
            {
                IDocument document = this.GetDocument();
                if (document != null)
                {
                    return document.Window.ActiveView.Name;
                }
                return null;
            }
        }

        public Guid EditorFactoryId
        {
            get
            {
                IDocument document = this.GetDocument();
                if (document != null)
                {
                    return document.EditorFactoryId;
                }
                return Guid.Empty;
            }
        }

        public string CurrentText
        {
            get
            {
                string result = string.Empty;
                // Reads the focused cell's display text. Nothing is read when the focused view has
                // no rows, and the result stays empty.
                ColumnView columnView = (ColumnView)base.FocusedView;
                if (!columnView.IsEmpty)
                {
                    result = columnView.GetFocusedDisplayText();
                }
                return result;
            }
        }

        public ITargetSelection TargetSelection
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Always scans from the main view's first row, whatever the focus. Each cell's text is
        /// matched in full and every hit is added to results with its row path and column. A large
        /// grid that the user declines to search returns false without scanning.
        /// </summary>
        public bool FindAll(IFindReplaceParameters parameters, ISearchResultSet results)
        {
            if (!ConfirmSearch(base.MainView as ColumnView))
            {
                return false;
            }
            List<ISearchResult> entries = new List<ISearchResult>();
            InitSearch(parameters, false);
            while (true)
            {
                string text = GetNextCellText();
                if (text == null)
                {
                    break;
                }
                findUtils.Text = text;
                findUtils.GetAllEntries(this, entries);
                if (entries.Count > 0)
                {
                    // GetNextCellText has already moved the column one step past the cell it
                    // returned, so subtracting the direction recovers the matched column.
                    int column = currentPosition.Column - searchDirection;
                    string locationName = GetViewLocationName(currentPosition.Path);
                    // Row and column are shown one-based: a match in detail path [2, 4], column 0,
                    // reads "name: cell[5, 1]".
                    string locationInfo = string.Format("{0}: cell[{1}, {2}]", locationName, currentPosition.Path[currentPosition.Path.Count - 1] + 1, column + 1);
                    foreach (SearchResult result in entries)
                    {
                        result.Moniker = Moniker;
                        result.ViewLocation = currentPosition.Path;
                        result.ColumnNumber = column;
                        result.LocationInfo = locationInfo;
                        // No text span is stored; GoToResult locates the cell from ViewLocation
                        // and ColumnNumber alone.
                        result.TextSpan = null;
                        results.Add(result);
                    }
                    // Cleared so that the next cell's entries are not added again with this cell's
                    // location.
                    entries.Clear();
                }
            }
            return results.MatchesCount > 0;
        }

        /// <summary>
        /// Outside a selection the search starts at the focused cell; inside one it starts at the
        /// selection's first (or, upward, last) row. When the user declines the large-data prompt
        /// the method returns true and no search runs.
        /// </summary>
        public bool Find(IFindReplaceParameters parameters)
        {
            ColumnView view = base.MainView as ColumnView;
            if (!IsMainViewEmpty)
            {
                InitSearch(parameters, (parameters.Options & FindReplaceOptions.InSelection) == 0);
                if (!ConfirmSearch(view))
                {
                    return true;
                }
                return FindNext();
            }
            searchStarted = false;
            ShowStatus(SearchStatus.NotFound);
            return false;
        }

        /// <summary>
        /// Repeats the search from the stored position. Find must have started a search first, and
        /// the search must not have been cancelled at the prompt. Cells are pulled one at a time
        /// until the first one that contains a match; running out of cells reports "passed end" and
        /// rewinds the position.
        /// </summary>
        public bool FindNext()
        {
            CurrentMatch = null;
            if (!searchStarted || searchCancelled || IsMainViewEmpty)
            {
                ShowStatus(SearchStatus.NotFound);
                return false;
            }
            bool found = false;
            do
            {
                string text = GetNextCellText();
                if (text == null)
                {
                    break;
                }
                findUtils.Text = text;
                found = findUtils.GetFirst() != null;
            }
            while (!found);
            if (found)
            {
                // The cell is focused and selected. The column again steps back by the direction
                // because GetNextCellText has already advanced past the match.
                FocusCell(currentPosition.Path, currentPosition.Column - searchDirection);
                CurrentMatch = findUtils.SearchMatch.Value;
                // Replaces the top keep-expanded flag with true, so the master row holding this
                // match stays expanded when the walk later leaves its detail level.
                keepExpandedStack.Pop();
                keepExpandedStack.Push(true);
                ShowStatus(SearchStatus.Found);
            }
            else
            {
                ShowStatus(SearchStatus.PassedEnd);
                // The walk has restored each level's selection as it unwound, so the selection is
                // captured again before ResetPosition reads it.
                if ((searchOptions & FindReplaceOptions.InSelection) != 0)
                {
                    StoreSelection();
                }
                ResetPosition((searchOptions & FindReplaceOptions.InSelection) == 0);
            }
            return found;
        }

        public void HighlightMatch(TextSpan matchSpan)
        {
        }

        public int MarkAll(IFindReplaceParameters parameters, bool clearPrevious)
        {
            return 0;
        }

        public bool ReplaceCurrent(IFindReplaceParameters parameters)
        {
            return false;
        }

        public int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet results)
        {
            return 0;
        }

        public void GoToResult(ISearchResult searchResult)
        {
            SearchResult result = (SearchResult)searchResult;
            FocusCell(result.ViewLocation, result.ColumnNumber);
        }

        public void TrackResults(IList<ISearchResult> results)
        {
        }

        /// <summary>
        /// Reports whether the selection counts as a searchable target. More than one selected row
        /// in any view makes it non-empty. So does a single selected collapsed master row that has
        /// details, since searching it would cover its hidden detail rows.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                foreach (ColumnView view in base.Views)
                {
                    int[] selectedRows = view.GetSelectedRows();
                    if (selectedRows.Length > 1)
                    {
                        return false;
                    }
                    GridView gridView = view as GridView;
                    if (gridView != null && selectedRows.Length == 1 && gridView.IsMasterRow(selectedRows[0]) && !gridView.IsMasterRowEmpty(selectedRows[0]) && !gridView.GetMasterRowExpanded(selectedRows[0]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Rectangle ContentRect
        {
            get
            {
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Screen bounds of the cell at the current search position, or Rectangle.Empty when its
        /// layout cannot be found. The column is stepped back by the direction to land on the cell
        /// that was last returned.
        /// </summary>
        public Rectangle ScreenRect
        {
            get
            {
                ColumnView view = GetViewByPath(currentPosition.Path);
                int column = currentPosition.Column;
                column -= searchDirection;
                if (view is CardView)
                {
                    CardView cardView = view as CardView;
                    // The card layout is read from the view's non-public fViewInfo field by
                    // reflection. A card view yields the whole card's client bounds rather than a
                    // single field's.
                    CardViewInfo cardViewInfo = typeof(CardView).GetField("fViewInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cardView) as CardViewInfo;
                    CardInfo cardInfo = cardViewInfo.Cards.CardInfoByRow(currentPosition.Path[currentPosition.Path.Count - 1]);
                    if (cardInfo != null)
                    {
                        return RectangleToScreen(cardInfo.ClientBounds);
                    }
                }
                else if (view is GridView)
                {
                    GridView gridView = view as GridView;
                    GridViewInfo gridViewInfo = typeof(GridView).GetField("fViewInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gridView) as GridViewInfo;
                    GridCellInfo cellInfo = gridViewInfo.GetGridCellInfo(currentPosition.Path[currentPosition.Path.Count - 1], view.Columns[column]);
                    if (cellInfo != null)
                    {
                        return RectangleToScreen(cellInfo.Bounds);
                    }
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Above 10,000 rows the user is asked whether to go on. Button index 1 (Cancel) marks the
        /// search as cancelled, which makes FindNext stop until the next Find.
        /// </summary>
        private bool ConfirmSearch(ColumnView view)
        {
            searchCancelled = false;
            if (view.RowCount > 10000 && ServiceManager.Messages.ShowMessage(null, ControlsSR.TooMuchDataForSearch, ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.OkButton, GlossaryRes.CancelButton }, 0, 1, MessageIcon.Question) == 1)
            {
                searchCancelled = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Forward, the end is reached only when three things hold. The row at every level is the
        /// last data row of its view. The last row is not a master row that has details still to
        /// enter. The column has run past the last one. Backward, the end is top-level row 0 with
        /// the column at -1, one step before the first column.
        /// </summary>
        private bool IsAtEnd()
        {
            ColumnView view = null;
            if (searchDirection > 0)
            {
                for (int level = 0; level < currentPosition.Path.Count; level++)
                {
                    // Each prefix of the path picks the view at that depth. Any level not yet on
                    // its last row means rows remain.
                    view = GetViewByPath(currentPosition.Path.GetRange(0, level + 1));
                    if (currentPosition.Path[level] < view.DataRowCount - 1)
                    {
                        return false;
                    }
                }
                GridView gridView = view as GridView;
                int row = currentPosition.Path[currentPosition.Path.Count - 1];
                if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row))
                {
                    return false;
                }
                if (currentPosition.Column == view.Columns.Count)
                {
                    return true;
                }
            }
            else if (currentPosition.Path.Count == 1 && currentPosition.Path[0] == 0 && currentPosition.Column == -1)
            {
                return true;
            }
            return false;
        }

        private void ClearExpandedStates()
        {
            expandedStack.Clear();
            keepExpandedStack.Clear();
        }

        /// <summary>
        /// Returns the display text of the next visible cell that has a value, or null once the
        /// search is finished. Rows out of the selection scope, and rows with no data object, are
        /// skipped whole. When a row's columns are used up, MoveToNextRow moves the path and resets
        /// the column to the row's first or last column.
        /// </summary>
        private string GetNextCellText()
        {
            if (IsMainViewEmpty)
            {
                return null;
            }
            while (!IsSearchFinished())
            {
                ColumnView view = GetViewByPath(currentPosition.Path);
                int row = currentPosition.Path[currentPosition.Path.Count - 1];
                if (IsRowInScope(view, row) && view.GetRow(row) != null)
                {
                    // Columns are visited in the search direction and the loop stops once the
                    // column index leaves 0..Count-1. A column may be out of range on entry, for
                    // instance right after a wrap, and then the row is simply moved past.
                    while (currentPosition.Column >= 0 && currentPosition.Column < view.Columns.Count && !IsSearchFinished())
                    {
                        GridColumn column = view.Columns[currentPosition.Column];
                        if (column.Visible && GetCellValue(view, row, currentPosition.Column) != null)
                        {
                            try
                            {
                                return view.GetRowCellDisplayText(row, column);
                            }
                            finally
                            {
                                // The finally block advances the column after the text is read.
                                // The next call resumes at the following cell, and callers
                                // subtract searchDirection to find the cell just returned.
                                currentPosition.Column += searchDirection;
                            }
                        }
                        currentPosition.Column += searchDirection;
                    }
                }
                if (!IsSearchFinished())
                {
                    MoveToNextRow();
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the start of a new pass and clears the end-reached latch and the expansion stacks.
        /// Starting from focus, the path comes from the focused row and column, with one expansion
        /// entry pushed per path level. Otherwise the pass starts at the main view's first cell; an
        /// upward in-selection search starts at the last row and last column, descending into the
        /// last row's details when that row is selected.
        /// </summary>
        private void ResetPosition(bool fromFocused)
        {
            startFromFocused = fromFocused;
            endReached = false;
            restoredExpanded = false;
            ClearExpandedStates();
            if (fromFocused)
            {
                foreach (ColumnView view in base.Views)
                {
                    if (view == base.FocusedView)
                    {
                        int[] path = GetFocusedRowPath(view);
                        if (path != null && path.Length != 0)
                        {
                            foreach (int row in path)
                            {
                                PushExpandedState(true, false);
                            }
                            startPosition = new GridSearchPosition(path, view.FocusedColumn != null ? view.FocusedColumn.AbsoluteIndex : 0);
                            currentPosition.CopyFrom(startPosition);
                            break;
                        }
                        // Reached when the focused view gives no row path; the search cannot start
                        // without a position.
                        throw new MessageException("Can't obtain focused view");
                    }
                }
                // An upward search from a focused row must not re-enter that row's own details,
                // since those follow the row in forward order.
                descendIntoDetails = searchDirection >= 0;
                return;
            }
            descendIntoDetails = true;
            PushExpandedState(true, false);
            currentPosition = new GridSearchPosition(new int[1], 0);
            if (searchDirection < 0 && (searchOptions & FindReplaceOptions.InSelection) != 0)
            {
                currentPosition = new GridSearchPosition(new int[] { base.MainView.DataRowCount - 1 }, ((ColumnView)base.MainView).Columns.Count - 1);
                // Reads the top of selectionStack, so StoreSelection must have run first;
                // InitSearch and FindNext both call it before this method.
                if (ContainsRow((int[])selectionStack.Peek(), base.MainView.DataRowCount - 1))
                {
                    MoveBackwardInSelection(true);
                }
                // The column is set again because descending may have moved the path into a detail
                // view with a different column count.
                currentPosition.Column = GetViewByPath(currentPosition.Path).Columns.Count - 1;
            }
            startPosition.CopyFrom(currentPosition);
        }

        /// <summary>
        /// Captures the pattern, options and direction (-1 for SearchUp, else 1) and builds a new
        /// matcher. The selection is stored before ResetPosition, which reads it for in-selection
        /// searches.
        /// </summary>
        private void InitSearch(IFindReplaceParameters parameters, bool fromFocused)
        {
            searchStarted = true;
            searchPattern = parameters.Pattern;
            searchOptions = parameters.Options;
            searchDirection = (searchOptions & FindReplaceOptions.SearchUp) != 0 ? -1 : 1;
            findUtils = new FindReplaceUtils(parameters, string.Empty);
            if ((searchOptions & FindReplaceOptions.InSelection) != 0)
            {
                StoreSelection();
            }
            ResetPosition(fromFocused);
        }

        /// <summary>
        /// Replaces the selection stack with a single entry for the main view. In a grid view,
        /// selected group rows are expanded into the data rows under them, with duplicates dropped.
        /// </summary>
        private void StoreSelection()
        {
            ColumnView mainView = (ColumnView)base.MainView;
            GridView gridView = mainView as GridView;
            selectionStack.Clear();
            int[] selectedRows = mainView.GetSelectedRows();
            if (gridView != null)
            {
                ArrayList dataRows = new ArrayList();
                foreach (int row in selectedRows)
                {
                    CollectDataRows(gridView, row, dataRows);
                }
                selectionStack.Push((int[])dataRows.ToArray(typeof(int)));
                return;
            }
            selectionStack.Push(selectedRows);
        }

        /// <summary>
        /// Once set, endReached stays true until ResetPosition clears it, so a wrapped search does
        /// not see the end again on every step.
        /// </summary>
        private bool CheckEndReached()
        {
            if (!endReached)
            {
                endReached = IsAtEnd();
            }
            return endReached;
        }

        private bool IsSearchFinished()
        {
            // With WrapAround the search goes on past the end until the position comes back to
            // where it started; without it the search stops at the end.
            return CheckEndReached() && ((searchOptions & FindReplaceOptions.WrapAround) == 0 || currentPosition == startPosition);
        }

        /// <summary>
        /// Without InSelection every row is in scope. A collapsed master row with details counts
        /// when it is selected; its details are then searched as a whole. An expanded one counts
        /// only on the way up, when more than one row is selected and the walk is not coming back
        /// from its details. Any other row needs to be in a selection of two or more rows, so a
        /// single focused row does not limit the search.
        /// </summary>
        private bool IsRowInScope(ColumnView view, int row)
        {
            if ((searchOptions & FindReplaceOptions.InSelection) == 0)
            {
                return true;
            }
            int[] selectedRows = (int[])selectionStack.Peek();
            bool selected = ContainsRow(selectedRows, row);
            GridView gridView = view as GridView;
            if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row))
            {
                if (!gridView.GetMasterRowExpanded(row))
                {
                    if (selected)
                    {
                        return true;
                    }
                }
                else if (selected && selectedRows.Length > 1 && searchDirection < 0 && !restoredExpanded)
                {
                    return true;
                }
                return false;
            }
            return selected && selectedRows.Length > 1;
        }

        private bool ContainsRow(int[] rows, int row)
        {
            // A -1 entry marks the whole level as selected, so ContainsRow({-1, -1}, 5) is true.
            // The two entries also pass the "more than one row" test in IsRowInScope.
            return Array.IndexOf<int>(rows, row) != -1 || Array.IndexOf<int>(rows, -1) != -1;
        }

        /// <summary>
        /// Makes the cell at the path and column the focused and only selected cell. For a detail
        /// view the main scroll bar is first moved to the top-level row when the target is a card
        /// or is not visible, so the detail is laid out on screen.
        /// </summary>
        private void FocusCell(List<int> path, int column)
        {
            ColumnView view = GetViewByPath(path);
            GridView gridView = view as GridView;
            int row = path[path.Count - 1];
            if (view != base.MainView)
            {
                if (view is CardView || gridView != null && gridView.IsRowVisible(row) != RowVisibleState.Visible)
                {
                    verticalScrollBar.Value = path[0];
                }
            }
            view.FocusedRowHandle = row;
            view.FocusedColumn = view.Columns[column];
            base.FocusedView = view;
            view.ClearSelection();
            if (gridView != null && !gridView.OptionsSelection.InvertSelection)
            {
                // In multi-select cell mode only the cell is selected; in other modes the whole
                // row is selected. Grids with inverted selection are left unselected.
                if (gridView.OptionsSelection.MultiSelect && gridView.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
                {
                    gridView.SelectCell(row, view.FocusedColumn);
                }
                else
                {
                    gridView.SelectRow(row);
                }
                view.Focus();
            }
        }

        /// <summary>
        /// Moves the path one row back within the selection and goes as deep as the new row's
        /// selected details reach. nested=true marks a recursive call that has already moved: it
        /// only descends further and then stops. At row 0 of a level, that level's selection is
        /// restored and the walk climbs to its master row. At top-level row 0 the position returns
        /// to the start and the end is latched.
        /// </summary>
        private void MoveBackwardInSelection(bool nested)
        {
            List<int> path = currentPosition.Path;
            ColumnView view = GetViewByPath(path);
            GridView gridView = view as GridView;
            int row = path[path.Count - 1];
            bool skipDetails = false;
            if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row) && descendIntoDetails)
            {
                int[] selectedRows = (int[])selectionStack.Peek();
                bool selected = ContainsRow(selectedRows, row);
                if (!gridView.GetMasterRowExpanded(row))
                {
                    if (selected)
                    {
                        // Collapsed but selected: all of its detail rows are searched. E.g. master
                        // row 3 with 5 detail rows gives path [3, 4], with {-1, -1} pushed as that
                        // level's selection.
                        path.Add(0);
                        PushExpandedState(false, false);
                        path[path.Count - 1] = GetViewByPath(path).DataRowCount - 1;
                        selectionStack.Push(new int[] { -1, -1 });
                        MoveBackwardInSelection(true);
                    }
                    else
                    {
                        skipDetails = true;
                    }
                }
                else
                {
                    // An expanded master row keeps its detail view's own selection, and the walk
                    // starts at that detail's last row.
                    ColumnView detailView = (ColumnView)gridView.GetDetailView(row, 0);
                    selectionStack.Push(detailView.GetSelectedRows());
                    path.Add(detailView.DataRowCount - 1);
                    PushExpandedState(true, false);
                    MoveBackwardInSelection(true);
                }
                if (!skipDetails)
                {
                    return;
                }
            }
            if (nested && !skipDetails)
            {
                return;
            }
            descendIntoDetails = true;
            if (row == 0)
            {
                RestoreSelection(view, (int[])selectionStack.Pop());
                if (path.Count == 1)
                {
                    currentPosition.CopyFrom(startPosition);
                    endReached = true;
                    return;
                }
                path.RemoveAt(path.Count - 1);
                PopExpandedState();
                // The walk now sits on the master row. Turning off descent keeps the next step
                // from going back into the details it just left.
                descendIntoDetails = false;
                return;
            }
            path[path.Count - 1] = row + searchDirection;
            MoveBackwardInSelection(true);
        }

        /// <summary>
        /// Dispatches to the in-selection or whole-grid walker. Whatever path they leave, the
        /// finally block points the column at the first column (forward) or last column (backward)
        /// of the view at the new path.
        /// </summary>
        private void MoveToNextRow()
        {
            try
            {
                if ((searchOptions & FindReplaceOptions.InSelection) != 0)
                {
                    if (searchDirection > 0)
                    {
                        MoveForwardInSelection();
                        return;
                    }
                    MoveBackwardInSelection(false);
                    return;
                }
                MoveToNextRowInAll(false);
            }
            finally
            {
                currentPosition.Column = searchDirection < 0 ? GetViewByPath(currentPosition.Path).Columns.Count - 1 : 0;
            }
        }

        /// <summary>
        /// Moves the path one row forward within the selection. The master row's own cells come
        /// before its details, so it steps into an expanded master row's details, or a selected
        /// collapsed one's, before going on. A collapsed, unselected master row is stepped over. At
        /// the last row the walk climbs out, restoring selections and expansions, until it finds a
        /// level with a row to follow; at the top level it goes back to row 0 and latches the end.
        /// </summary>
        private void MoveForwardInSelection()
        {
            List<int> path = currentPosition.Path;
            ColumnView view = GetViewByPath(path);
            GridView gridView = view as GridView;
            int row = path[path.Count - 1];
            if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row))
            {
                int[] selectedRows = (int[])selectionStack.Peek();
                bool selected = ContainsRow(selectedRows, row);
                bool skipDetails = false;
                if (!gridView.GetMasterRowExpanded(row))
                {
                    if (selected)
                    {
                        path.Add(0);
                        PushExpandedState(false, false);
                        selectionStack.Push(new int[] { -1, -1 });
                    }
                    else if (row == view.DataRowCount - 1)
                    {
                        skipDetails = true;
                    }
                    else
                    {
                        // The next row is taken at once here because the collapsed, unselected
                        // master row's details are out of scope.
                        path[path.Count - 1] = row = row + 1;
                    }
                }
                else
                {
                    path.Add(0);
                    PushExpandedState(true, false);
                    ColumnView detailView = (ColumnView)gridView.GetDetailView(row, 0);
                    selectionStack.Push(detailView.GetSelectedRows());
                }
                if (!skipDetails)
                {
                    return;
                }
            }
            if (row == view.DataRowCount - 1)
            {
                int level = 0;
                do
                {
                    RestoreSelection(view, (int[])selectionStack.Pop());
                    if (path.Count == 1)
                    {
                        path.Clear();
                        ClearExpandedStates();
                        PushExpandedState(true, false);
                        path.Add(0);
                        endReached = true;
                        return;
                    }
                    level = path.Count - 1;
                    path.RemoveAt(level--);
                    PopExpandedState();
                    row = path[level];
                    view = GetViewByPath(path);
                }
                while (row >= view.DataRowCount - 1);
                path[level] = row + 1;
                return;
            }
            path[path.Count - 1] = row + searchDirection;
        }

        /// <summary>
        /// Moves the path one row through every row of every detail level. Forward, a master row
        /// with details is followed by its first detail row. Backward, the walk goes into the
        /// deepest last row under the master row before reaching the master row itself. nested=true
        /// means the path has already moved and only the downward descent is left.
        /// </summary>
        private void MoveToNextRowInAll(bool nested)
        {
            List<int> path = currentPosition.Path;
            ColumnView view = GetViewByPath(path);
            GridView gridView = view as GridView;
            int row = path[path.Count - 1];
            if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row) && descendIntoDetails)
            {
                if (searchDirection > 0)
                {
                    path.Add(0);
                    // The master row's current expansion is saved so that PopExpandedState can
                    // collapse it again when the walk leaves, unless a match was found inside it.
                    PushExpandedState(gridView.GetMasterRowExpanded(row), false);
                    return;
                }
                List<int> detailPath = new List<int>(path);
                detailPath.Add(0);
                PushExpandedState(gridView.GetMasterRowExpanded(row), false);
                view = GetViewByPath(detailPath);
                path.Add(view.DataRowCount - 1);
                MoveToNextRowInAll(true);
                return;
            }
            if (nested)
            {
                return;
            }
            descendIntoDetails = true;
            int level = 0;
            int parentRow = 0;
            // At the last row going forward the walk climbs levels. E.g. path [1, 2] with 3 detail
            // rows and 5 main rows drops to [1], restores row 1's expansion, then steps to [2].
            if (row == view.DataRowCount - 1 && searchDirection > 0)
            {
                do
                {
                    if (path.Count == 1)
                    {
                        endReached = true;
                        // With WrapAround the position goes back to row 0 and the stacks are
                        // rebuilt. Without it the path is left as is and only the latched end
                        // stops the search.
                        if ((searchOptions & FindReplaceOptions.WrapAround) != 0)
                        {
                            path.Clear();
                            ClearExpandedStates();
                            PushExpandedState(true, false);
                            path.Add(0);
                        }
                        return;
                    }
                    level = path.Count - 1;
                    path.RemoveAt(level--);
                    PopExpandedState();
                    parentRow = path[level];
                }
                while (parentRow >= GetViewByPath(path).DataRowCount - 1);
                path[level] = parentRow + 1;
                return;
            }
            if (row == 0 && searchDirection < 0)
            {
                if (path.Count == 1)
                {
                    endReached = true;
                    if ((searchOptions & FindReplaceOptions.WrapAround) != 0)
                    {
                        path.Clear();
                        ClearExpandedStates();
                        PushExpandedState(true, false);
                        // Wrapping upward starts over at the main view's last row and descends
                        // into its details, so the deepest last cell comes first.
                        path.Add(base.MainView.DataRowCount - 1);
                        descendIntoDetails = true;
                        MoveToNextRowInAll(true);
                    }
                    return;
                }
                path.RemoveAt(path.Count - 1);
                PopExpandedState();
                // Going up from a detail's row 0 lands on its master row, which must now be
                // searched without entering its details again.
                descendIntoDetails = false;
                MoveToNextRowInAll(true);
                return;
            }
            path[path.Count - 1] = row + searchDirection;
            MoveToNextRowInAll(true);
        }

        /// <summary>
        /// Sets the status bar to the formatted pattern, adding a "passed end" or "not found" note
        /// when there was no match.
        /// </summary>
        private void ShowStatus(SearchStatus status)
        {
            string text = string.Format(StringsRes.FindStatus, searchPattern);
            if (status == SearchStatus.PassedEnd)
            {
                text = text + " " + StringsRes.PassedEnd;
            }
            else if (status == SearchStatus.NotFound)
            {
                text = text + " " + StringsRes.NotFoundStatus;
            }
            if (status != SearchStatus.Found)
            {
                ServiceManager.StatusBar.SetText(text, true);
                return;
            }
            ServiceManager.StatusBar.SetText(text);
        }

        /// <summary>
        /// Reselects rows taken from selectionStack. Group rows were already expanded into data
        /// rows by StoreSelection, and a whole-level {-1, -1} entry is passed on to SelectRow
        /// unchanged.
        /// </summary>
        private void RestoreSelection(ColumnView view, int[] rows)
        {
            foreach (int row in rows)
            {
                view.SelectRow(row);
            }
        }

        /// <summary>
        /// Called after the path has dropped a level, so the path's last row is the master row
        /// being left. Its saved state is recorded in restoredExpanded; the row is kept expanded if
        /// it held a match and is otherwise set back to how it was.
        /// </summary>
        private void PopExpandedState()
        {
            List<int> path = currentPosition.Path;
            GridView gridView = GetViewByPath(path) as GridView;
            int row = path[path.Count - 1];
            restoredExpanded = (bool)expandedStack.Pop();
            if (gridView != null)
            {
                if ((bool)keepExpandedStack.Pop())
                {
                    gridView.SetMasterRowExpanded(row, true);
                    return;
                }
                gridView.SetMasterRowExpanded(row, restoredExpanded);
            }
        }

        private void PushExpandedState(bool expanded, bool keepExpanded)
        {
            expandedStack.Push(expanded);
            keepExpandedStack.Push(keepExpanded);
        }

        /// <summary>
        /// Any view's row count change, including a detail view's, restarts the current search pass
        /// from where it last started, because stored row handles may no longer point to the same
        /// rows.
        /// </summary>
        private void OnViewRowCountChanged(object sender, EventArgs e)
        {
            if (searchStarted)
            {
                ResetPosition(startFromFocused);
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // WS_EX_CONTROLPARENT lets dialog keyboard navigation step into the control's
                // child windows.
                createParams.ExStyle = createParams.ExStyle | WS_EX_CONTROLPARENT;
                return createParams;
            }
        }

        /// <summary>
        /// Set in OnMouseDown for right clicks on areas that support a menu; read in the mouse-up
        /// handler before the popup is shown.
        /// </summary>
        public bool CanShowMenu
        {
            get
            {
                return canShowMenu;
            }
        }

        public PopupMenu PopupMenu
        {
            get
            {
                return popupMenu;
            }
            set
            {
                popupMenu = value;
            }
        }

        /// <summary>
        /// Added to the row count and focused position that INavigatableControl reports, so a page
        /// of rows can report positions within the whole record set.
        /// </summary>
        public int CurrentPageOffset
        {
            get
            {
                return currentPageOffset;
            }
            set
            {
                currentPageOffset = value;
            }
        }

        public bool EditImmediatelly
        {
            get
            {
                return editImmediately;
            }
            set
            {
                editImmediately = value;
            }
        }

        int INavigatableControl.RecordCount
        {
            get
            {
                if (NavView == null)
                {
                    return 0;
                }
                return NavView.RowCount + currentPageOffset;
            }
        }

        /// <summary>
        /// The focused row handle plus the page offset. An invalid handle or one past the row count
        /// gives 0. The new-item row maps to the last row, e.g. 10 rows and offset 100 give 109.
        /// </summary>
        int INavigatableControl.Position
        {
            get
            {
                if (NavView == null)
                {
                    return 0;
                }
                int rowHandle = NavView.FocusedRowHandle;
                if (rowHandle == int.MinValue || rowHandle >= NavView.RowCount)
                {
                    return 0;
                }
                if (rowHandle == GridControl.NewItemRowHandle)
                {
                    return Math.Max(NavView.RowCount - 1, 0) + currentPageOffset;
                }
                return rowHandle + currentPageOffset;
            }
        }

        /// <summary>
        /// Looks up the vertical scroll bar among the child controls before initialization
        /// finishes, so FocusCell can use it later.
        /// </summary>
        public override void EndInit()
        {
            foreach (Control control in base.Controls)
            {
                verticalScrollBar = control as VCrkScrollBar;
                if (verticalScrollBar != null)
                {
                    break;
                }
            }
            base.EndInit();
        }

        private bool IsMainViewEmpty
        {
            get
            {
                ColumnView view = base.MainView as ColumnView;
                return view == null || view.IsEmpty;
            }
        }

        /// <summary>
        /// Adds a registrator for the "CustomGridView" view type, so this grid can create that view
        /// and its handler.
        /// </summary>
        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new CustomGridInfoRegistrator());
        }

        /// <summary>
        /// Gives the text that decides whether a cell is searched: GetNextCellText skips cells for
        /// which it returns null. Overrides may supply a different value.
        /// </summary>
        protected virtual string GetCellValue(ColumnView view, int row, int column)
        {
            return view.GetRowCellDisplayText(row, view.Columns[column]);
        }

        /// <summary>
        /// Adds rowHandle when it is a data row. For a group row it adds the data rows under it,
        /// recursing into nested groups. Handles already in the list are skipped, so overlapping
        /// selections add each row once.
        /// </summary>
        private void CollectDataRows(GridView view, int rowHandle, IList rows)
        {
            if (!view.IsGroupRow(rowHandle))
            {
                if (!rows.Contains(rowHandle))
                {
                    rows.Add(rowHandle);
                }
                return;
            }
            for (int i = 0; i < view.GetChildRowCount(rowHandle); i++)
            {
                int childHandle = view.GetChildRowHandle(rowHandle, i);
                if (view.IsGroupRow(childHandle))
                {
                    CollectDataRows(view, childHandle, rows);
                }
                else if (!rows.Contains(childHandle))
                {
                    rows.Add(childHandle);
                }
            }
        }

        /// <summary>
        /// Builds the path from the main view down to the focused row. The leaf is filled first,
        /// then each parent view's source row handle moving upward. A focused group row is replaced
        /// by its first data row. A negative handle becomes row 0 when the view has rows.
        /// </summary>
        private int[] GetFocusedRowPath(ColumnView view)
        {
            BaseView current = view;
            int[] path = new int[view.DetailLevel + 1];
            int index = path.Length - 1;
            int rowHandle = view.FocusedRowHandle;
            GridView gridView = view as GridView;
            if (gridView != null && gridView.IsGroupRow(rowHandle))
            {
                do
                {
                    rowHandle = gridView.GetChildRowHandle(rowHandle, 0);
                }
                while (gridView.IsGroupRow(rowHandle));
            }
            if (rowHandle < 0 && view.RowCount > 0)
            {
                rowHandle = 0;
            }
            path[index] = rowHandle;
            index--;
            for (; index >= 0; index--)
            {
                path[index] = current.SourceRowHandle;
                current = current.ParentView;
            }
            return path;
        }

        /// <summary>
        /// Follows the path from the main view through each master row's first detail view. Each
        /// master row on the way is expanded, because a detail view only exists while it is
        /// expanded. The walk stops at the first row that is not a master row and returns the view
        /// reached so far.
        /// </summary>
        private ColumnView GetViewByPath(List<int> path)
        {
            ColumnView view = base.MainView as ColumnView;
            if (path.Count > 1)
            {
                GridView gridView = base.MainView as GridView;
                for (int level = 0; level < path.Count - 1 && gridView != null; level++)
                {
                    if (!gridView.IsMasterRow(path[level]))
                    {
                        break;
                    }
                    gridView.SetMasterRowExpanded(path[level], true);
                    view = gridView.GetDetailView(path[level], 0) as ColumnView;
                    gridView = view as GridView;
                }
            }
            return view;
        }

        /// <summary>
        /// A DataSet with exactly one table gives its table name and a top-level path gives
        /// "Table". A detail path gives the text of its parent row's data object.
        /// </summary>
        private string GetViewLocationName(List<int> path)
        {
            string name = string.Empty;
            DataSet dataSet = DataSource as DataSet;
            if (dataSet != null && dataSet.Tables.Count == 1)
            {
                name = dataSet.Tables[0].TableName;
            }
            else if (path.Count == 1)
            {
                name = "Table";
            }
            else
            {
                List<int> parentPath = path.GetRange(0, path.Count - 1);
                name = GetViewByPath(parentPath).GetRow(parentPath[parentPath.Count - 1]).ToString();
            }
            return name;
        }

        /// <summary>
        /// Finds the document window that hosts this control. Without one, DocumentView returns
        /// null and EditorFactoryId returns Guid.Empty.
        /// </summary>
        private IDocument GetDocument()
        {
            IDocumentWindow window = ServiceManager.Windows.GetWindowFromControl(this) as IDocumentWindow;
            if (window == null)
            {
                return null;
            }
            return window.Document;
        }

        private void InitDelimiters()
        {
            // 33 slots hold the characters 0 to 32 and the rest hold delimiterChars, so
            // delimiterChars[0] lands at index 33.
            delimiters = new char[(delimiterChars != null ? delimiterChars.Length : 0) + 32 + 1];
            for (int i = 0; i <= 32; i++)
            {
                delimiters[i] = (char)i;
            }
            if (delimiterChars != null)
            {
                for (int i = 0; i < delimiterChars.Length; i++)
                {
                    delimiters[32 + i + 1] = delimiterChars[i];
                }
            }
        }

        protected override EditorContainerHelper CreateHelper()
        {
            return new CustomGridEditorContainerHelper(this);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Passes focus on to an open in-place editor so that typing keeps going to it.
            if (base.FocusedView != null && base.FocusedView.ActiveEditor != null)
            {
                base.FocusedView.ActiveEditor.Focus();
            }
        }

        /// <summary>
        /// Focuses the grid and re-evaluates canShowMenu from a hit test at the cursor. A right
        /// click on a grid cell or card field may start an immediate edit first. The base handler
        /// runs last, so it sees the suppression already in place.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            canShowMenu = false;
            Point point = PointToClient(Cursor.Position);
            ColumnView view = base.GetViewAt(point) as ColumnView;
            if (view == null)
            {
                base.OnMouseDown(e);
                return;
            }
            if (view is GridView)
            {
                GridHitInfo hitInfo = view.CalcHitInfo(point) as GridHitInfo;
                if (hitInfo.InRowCell && e.Button == MouseButtons.Right)
                {
                    BeginImmediateEdit(view, hitInfo.Column, hitInfo.RowHandle);
                }
                canShowMenu = e.Button == MouseButtons.Right && (hitInfo.HitTest == GridHitTest.RowPreview || hitInfo.HitTest == GridHitTest.GroupPanelColumn || hitInfo.HitTest == GridHitTest.FilterPanel || hitInfo.HitTest == GridHitTest.RowCell || hitInfo.HitTest == GridHitTest.EmptyRow || hitInfo.HitTest == GridHitTest.FilterPanelCustomizeButton || hitInfo.HitTest == GridHitTest.RowDetailIndicator);
            }
            else if (view is CardView)
            {
                CardHitInfo hitInfo = view.CalcHitInfo(point) as CardHitInfo;
                if (hitInfo.InField && e.Button == MouseButtons.Right)
                {
                    BeginImmediateEdit(view, hitInfo.Column, hitInfo.RowHandle);
                }
                canShowMenu = e.Button == MouseButtons.Right && (hitInfo.HitTest == CardHitTest.FieldPopupActionArea || hitInfo.HitTest == CardHitTest.Card || hitInfo.HitTest == CardHitTest.CardCaption || hitInfo.HitTest == CardHitTest.Field || hitInfo.HitTest == CardHitTest.FieldCaption || hitInfo.HitTest == CardHitTest.FieldValue || hitInfo.HitTest == CardHitTest.None);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            EndImmediateEdit(immediateEditView);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A column being dragged and released outside the column header, filter and group
            // panels has its drag cancelled.
            if (DragController.IsDragging && DragController.DragObject is GridColumn)
            {
                bool overColumnArea = false;
                Point point = PointToClient(Cursor.Position);
                ColumnView view = base.GetViewAt(point) as ColumnView;
                if (view is GridView)
                {
                    GridHitInfo hitInfo = ((GridView)view).CalcHitInfo(point);
                    overColumnArea = hitInfo.InColumnPanel || hitInfo.InFilterPanel || hitInfo.InGroupColumn || hitInfo.InGroupPanel;
                }
                if (!overColumnArea)
                {
                    DragController.CancelDrag();
                }
            }
            base.OnMouseUp(e);
            EndImmediateEdit(immediateEditView);
        }

        /// <summary>
        /// Escape first clears a grid's incremental-search text. Otherwise it presses the embedded
        /// navigator's enabled Cancel Edit button. Either way the key is consumed; in other cases
        /// normal processing goes on.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == WM_KEYDOWN && (int)msg.WParam == (int)Keys.Escape)
            {
                GridView gridView = base.MainView as GridView;
                if (gridView != null && !string.IsNullOrEmpty(gridView.GetIncrementalText()))
                {
                    gridView.StopIncrementalSearch();
                    return true;
                }
                if (EmbeddedNavigator.Visible)
                {
                    NavigatorButton cancelButton = EmbeddedNavigator.Buttons.CancelEdit;
                    if (cancelButton != null && cancelButton.Enabled)
                    {
                        ((INavigatorOwner)EmbeddedNavigator).OnButtonClick(new NavigatorButtonClickEventArgs(cancelButton));
                        return true;
                    }
                }
            }
            return base.PreProcessMessage(ref msg);
        }

        /// <summary>
        /// With several tables or list items, the focused view is exported, or the first detail of
        /// its focused master row, expanded if needed. Otherwise the main view is exported.
        /// </summary>
        public ColumnView GetViewToExport()
        {
            ColumnView view = (ColumnView)base.MainView;
            DataSet dataSet = DataSource as DataSet;
            IList list = DataSource as IList;
            if (dataSet != null && dataSet.Tables.Count > 1 || dataSet == null && list != null && list.Count > 1)
            {
                view = (ColumnView)base.FocusedView;
                GridView gridView = view as GridView;
                if (gridView != null && view.ViewRepository.Views.Count > 0 && gridView.CanExpandMasterRow(view.FocusedRowHandle))
                {
                    if (!gridView.GetMasterRowExpanded(view.FocusedRowHandle))
                    {
                        gridView.SetMasterRowExpanded(view.FocusedRowHandle, true);
                    }
                    view = (ColumnView)gridView.GetDetailView(view.FocusedRowHandle, 0);
                }
            }
            return view;
        }

        public bool CanSelectAll
        {
            get
            {
                ColumnView view = base.FocusedView as ColumnView;
                return view != null && view.RowCount > 0 && Focused;
            }
        }

        public void SelectAll()
        {
            ((ColumnView)base.FocusedView).SelectAll();
        }

        /// <summary>
        /// When immediate editing is on and the right click lands on a cell other than the focused
        /// one, any open editor is closed. Editors are then held back until the mouse is released,
        /// so moving the focus does not open a new editor.
        /// </summary>
        private void BeginImmediateEdit(ColumnView view, GridColumn column, int rowHandle)
        {
            if (editImmediately)
            {
                if (view.FocusedRowHandle != rowHandle || view.FocusedColumn != column)
                {
                    if (view.IsEditing)
                    {
                        view.CloseEditor();
                    }
                    suppressEditor = true;
                    immediateEditView = view;
                }
            }
        }

        private void EndImmediateEdit(ColumnView view)
        {
            if (editImmediately && immediateEditView != null)
            {
                suppressEditor = false;
                immediateEditView = null;
            }
        }

        private void OnShowingEditor(object sender, CancelEventArgs e)
        {
            // Only adds a cancel; an earlier handler's cancel is kept.
            e.Cancel = e.Cancel || suppressEditor;
        }

        private void ShowPopupMenu(Point point)
        {
            if (popupMenu != null)
            {
                OnBeforeShowPopupMenu(point);
                popupMenu.ShowPopup(point);
            }
        }

        protected void OnBeforeShowPopupMenu(Point point)
        {
            if (BeforeShowPopupMenu != null)
            {
                BeforeShowPopupMenu(this, point);
            }
        }

        /// <summary>
        /// A WM_CONTEXTMENU whose lParam is -1 comes from the keyboard rather than the mouse, so
        /// the menu opens at the control's top-left corner instead of a cursor position.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CONTEXTMENU)
            {
                if (m.LParam.ToInt32() == -1)
                {
                    ShowPopupMenu(PointToScreen(Point.Empty));
                    return;
                }
            }
            try
            {
                // An ArgumentNullException thrown while the base class handles the message is
                // caught here and the message is dropped.
                base.WndProc(ref m);
            }
            catch (ArgumentNullException)
            {
            }
        }

        private void OnControlMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && CanShowMenu)
            {
                ShowPopupMenu(Cursor.Position);
            }
        }

        /// <summary>
        /// The two handlers added in the constructor track the views the grid registers and
        /// removes, so every live view resets the search when its row count changes.
        /// </summary>
        private void OnViewRegistered(object sender, ViewOperationEventArgs e)
        {
            e.View.RowCountChanged += new EventHandler(OnViewRowCountChanged);
        }

        private void OnViewRemoved(object sender, ViewOperationEventArgs e)
        {
            e.View.RowCountChanged -= new EventHandler(OnViewRowCountChanged);
        }

        private void OnViewRegisteredForEditor(object sender, ViewOperationEventArgs e)
        {
            ((ColumnView)e.View).ShowingEditor += new CancelEventHandler(OnShowingEditor);
        }

        private void OnViewRemovedForEditor(object sender, ViewOperationEventArgs e)
        {
            ((ColumnView)e.View).ShowingEditor -= new CancelEventHandler(OnShowingEditor);
        }

        /// <summary>
        /// Maps the "CustomGridView" view name to a CustomGridHandler, which receives the view cast
        /// to CustomGridView.
        /// </summary>
        private class CustomGridInfoRegistrator : GridInfoRegistrator
        {
            public override string ViewName
            {
                get
                {
                    return "CustomGridView";
                }
            }

            public override BaseViewHandler CreateHandler(BaseView view)
            {
                return new CustomGridHandler((CustomGridView)view);
            }
        }
    }
}
