/*
 * Shows the options of an option group, or of every group nested in an OptionGroupsContainer, as
 * DataTable rows in a DevExpress grid grouped by category, and writes edits back. EditOptionGroup
 * resolves the controller, gathers categories and options into dictionary/list pairs, then adds
 * one row per displayable option. Names, texts, values and enabled state are read through the
 * Option* helpers, which ask the controller when present and fall back to the OptionInfo or the
 * group. Grid events route changes into SetOptionValue or the controller's Edit; changed Ids
 * collect in fChangedOptions, which RefreshChangedOptions rereads and then empties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.Shell.Common;
using Devart.Shell.Common.Comparer;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Common.Utils;
using Devart.Shell.UI;
using OptionInfo = Devart.Shell.Common.OptionGroup.OptionInfo;

namespace Devart.Shell.Controls
{
    /// <summary>
    /// Displays the categories and options of an option group in a grid and lets the user edit the option values.
    /// If the option group or its controller implements IOptionGroupController, it can adjust the displayed names, descriptions, values
    /// and availability of the options as well as invoke a special editor.
    /// If the controller implements IOptionGroupEditorController, it can also supply the value editors.
    /// </summary>
    public sealed class OptionsEditGrid : UserControl
    {
        #region Consts

        /// <summary>
        /// Constant with the Category column name
        /// </summary>
        public const string ColCategory = "Category";
        /// <summary>
        /// Constant with the Value column name
        /// </summary>
        public const string ColValue = "Value";
        /// <summary>
        /// Constant with the Text column name
        /// </summary>
        public const string ColText = "Text";
        /// <summary>
        /// Constant with the Id column name
        /// </summary>
        public const string ColId = "Id";

        #endregion

        #region Fields

        /// <summary>
        /// The grid is bound to dtOptions in InitComponent, and its columns are created from the
        /// table's columns by ForceInitialize in LayoutColumns, so every Columns[...] lookup by the
        /// Col* names depends on the DataColumn names set there.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        /// <summary>
        /// Holds one row per displayed option: Id is the key into fOptionsDictionary, Category
        /// holds the category's Name (not its Id), and Value and Text are filled and refreshed
        /// through UpdateValueColumn.
        /// </summary>
        private DataTable dtOptions;
        private DataColumn colCategory;
        private DataColumn colValue;
        private DataColumn colText;
        private DataColumn colId;
        /// <summary>
        /// FillCategories gives this combo one item per category whose value is the category name,
        /// matching what rows store in the Category column.
        /// </summary>
        private RepositoryItemImageComboBox riCategory;
        /// <summary>
        /// Default Value editor, chosen in gridView_CustomRowCellEdit whenever neither the editor
        /// controller nor a special editor supplies another one.
        /// </summary>
        private OptionCheckEdit riCheckBox;
        private RepositoryItemTextEdit riText;
        /// <summary>
        /// Read-only button edit for options with a special editor; it is placed in the Value
        /// column when there is an editor controller and in the Text column otherwise.
        /// </summary>
        private RepositoryItemButtonEdit riTextButton;
        /// <summary>
        /// fController comes from OptionGroupInfo first and from the group itself second;
        /// fEditorController is that same object when it also implements
        /// IOptionGroupEditorController. fContext is passed unchanged to every controller call.
        /// </summary>
        private IOptionGroup fOptionGroup;
        private IOptionGroupController fController;
        private IOptionGroupEditorController fEditorController;
        private object fContext;
        /// <summary>
        /// Cleared whenever the focused row changes and set after a click on a check-box row;
        /// gridView_RowCellClick uses it so that a click on the Text column toggles only when the
        /// row was already clicked since it gained focus.
        /// </summary>
        private bool fDisableSelect;
        /// <summary>
        /// Holds a category Id, not a name; UpdateGridColumns maps it to the name through
        /// fCategoriesDictionary.
        /// </summary>
        private string fDisplayCategory;
        private string fOptionFilter;

        /// <summary>
        /// Categories and options are each held twice: the dictionaries give lookup by Id and
        /// reject duplicate Ids during scanning, while the lists keep the sorted order used to fill
        /// the combo and the table. EditOptionGroup rebuilds all of them.
        /// </summary>
        private readonly Dictionary<string, CategoryInfoAttribute> fCategoriesDictionary = new Dictionary<string, CategoryInfoAttribute>();
        private readonly List<CategoryInfoAttribute> fCategoriesList = new List<CategoryInfoAttribute>();
        private readonly Dictionary<string, OptionInfo> fOptionsDictionary = new Dictionary<string, OptionInfo>();
        private readonly List<OptionInfo> fOptionsList = new List<OptionInfo>();
        /// <summary>
        /// Shared with the controller: SetValue, OnValueChanging and Edit receive this list, and
        /// the edited Id is appended after a change. RefreshChangedOptions rereads every Id in it
        /// and then clears it, so it is empty between user actions.
        /// </summary>
        private readonly List<string> fChangedOptions = new List<string>();
        /// <summary>
        /// One comparer orders both fOptionsList and the grid's custom sort on the Category column,
        /// so both give the same order.
        /// </summary>
        private readonly OptionInfoComparer fOptionComparer = new OptionInfoComparer();
        private bool fHideSingleCategory;

        #endregion

        #region Ctor

        /// <summary>
        /// Constructs an instance of the OptionsEditGrid class.
        /// </summary>
        public OptionsEditGrid()
        {
            // InitComponent must run first, because LayoutColumns names the DataColumns and looks
            // the grid columns up by those names.
            InitComponent();
            LayoutColumns();
            if (ServiceManager.Images != null)
                riCategory.SmallImages = ServiceManager.Images.ImageList;
            HideSingleCategory = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the options group.
        /// </summary>
        /// <value>The options group.</value>
        public IOptionGroup OptionGroup
        {
            get { return fOptionGroup; }
        }

        /// <summary>
        /// Gets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public IOptionGroupController Controller
        {
            get { return fController; }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        public object Context
        {
            get { return fContext; }
        }

        /// <summary>
        /// Determines whether the displayed options must be restricted only to a one category
        /// </summary>
        public string DisplayCategory
        {
            get { return fDisplayCategory; }
            set
            {
                // Equal values, including two nulls, return early so the filter and grouping are
                // not rebuilt needlessly.
                if (string.Equals(fDisplayCategory, value))
                    return;
                fDisplayCategory = value;
                UpdateGridColumns();
            }
        }

        /// <summary>
        /// Determines whether the category column will be hided if there is only one category in the options.
        /// </summary>
        public bool HideSingleCategory
        {
            get { return fHideSingleCategory; }
            // The setter does not reapply the layout; a new value takes effect on the next
            // EditOptionGroup or DisplayCategory change.
            set { fHideSingleCategory = value; }
        }

        /// <summary>
        /// Gets the categories of the options
        /// </summary>
        public IList<CategoryInfoAttribute> Categories
        {
            get { return fCategoriesList; }
        }

        /// <summary>
        /// Gets the options
        /// </summary>
        public IList<OptionInfo> Options
        {
            get { return fOptionsList; }
        }

        /// <summary>
        /// Determines the text filter of the options. 
        /// </summary>
        public string OptionFilter
        {
            get { return fOptionFilter; }
            set
            {
                if (string.Equals(fOptionFilter, value))
                    return;
                fOptionFilter = value;
                // A null or empty filter removes the Text filter; otherwise a row stays visible
                // only when its Text contains the filter, e.g. "font" keeps "Default font size".
                if (string.IsNullOrEmpty(fOptionFilter))
                    gridView.Columns[ColText].ClearFilter();
                else
                    gridView.Columns[ColText].FilterInfo = new ColumnFilterInfo(
                      new FunctionOperator(FunctionOperatorType.Contains,
                                           new OperandProperty(ColText),
                                           new OperandValue(fOptionFilter))
                        );
            }
        }

        /// <summary>
        /// Determines the count of the options.
        /// </summary>
        public int VisibleItemCount
        {
            get
            {
                if (gridView != null)
                    return gridView.RowCount;
                return 0;
            }
        }

        #endregion

        /// <summary>Gets the grid view that displays the options.</summary>
        internal GridView View
        {
            get { return gridView; }
        }

        /// <summary>Gets the value indicating whether the edit controller is initialized and valid.</summary>
        private bool IsEditController
        {
            get { return fEditorController != null; }
        }

        #region Methods

        /// <summary>
        /// Edit a options group.
        /// </summary>
        /// <param name="optionGroup">The OptionGroup.</param>
        /// <param name="context">The context.</param>
        public void EditOptionGroup(IOptionGroup optionGroup, object context)
        {
            // BeginUpdate and EndUpdate in try/finally keep the grid from redrawing while the
            // table is cleared and refilled, and release the grid even if a scan throws.
            gridView.BeginUpdate();
            try
            {
                // All state is cleared before the new group is taken, so a null group leaves an
                // empty grid with no controller.
                fOptionGroup = null;
                fController = null;
                fContext = null;
                fCategoriesDictionary.Clear();
                fCategoriesList.Clear();
                fOptionsDictionary.Clear();
                fOptionsList.Clear();
                dtOptions.Clear();


                fOptionGroup = optionGroup;
                fContext = context;
                if (optionGroup != null)
                {
                    // The controller declared for the group's type wins; when there is none, the
                    // group itself serves as controller if it implements IOptionGroupController.
                    OptionGroupInfo optionGroupInfo = OptionGroupInfo.FromType(optionGroup.GetType());
                    fController = optionGroupInfo.Controller;
                    if (fController == null)
                        fController = optionGroup as IOptionGroupController;
                    fEditorController = fController as IOptionGroupEditorController;
                    OptionGroupsContainer container = optionGroup as OptionGroupsContainer;
                    // A container is flattened recursively so the options of all nested groups
                    // share one table. Categories are scanned and FillCategories runs before the
                    // options, because FillOptions keeps only options whose category Id is already
                    // in fCategoriesDictionary.
                    if (container != null)
                        ScanContainerCategories(container.EmbeddedGroups, true);
                    else
                        ScanGroupCategories(optionGroupInfo, true);
                    FillCategories();
                    if (container != null)
                        ScanContainerOptions(container.EmbeddedGroups, true);
                    else
                        ScanGroupOptions(optionGroupInfo, true);
                    FillOptions();
                }
                // Layout runs after the scans because it depends on IsEditController and on the
                // best width of the freshly filled Text column; UpdateGridColumns then applies
                // grouping or the DisplayCategory filter to the new category count.
                SetEditAppearance();
                UpdateGridColumns();
                gridView.ExpandAllGroups();
            }
            finally { gridView.EndUpdate(); }
        }

        /// <summary>
        /// Updates options without redrawning.
        /// </summary>
        public void UpdateOptions()
        {
            // Rereads value and text for every row in place; the row is passed in so no search is
            // needed, and no group is rebuilt.
            foreach (DataRow row in dtOptions.Rows)
                UpdateValueColumn((string)row[colId], row);
        }

        private void OnValueChanged()
        {
            // Fires only when the focused row is an option row; a focused category group row
            // raises nothing.
            if (ValueChanged == null)
                return;

            string categoryID, optionID;
            if (!GetFocusedCategoryOrOption(out categoryID, out optionID))
                ValueChanged(this, GetSelectedOption(optionID));
        }

        #region ScanCategories

        /// <summary>
        /// Walks the container depth-first. Only the outer call clears and sorts; nested calls pass
        /// false so everything accumulates into the same collections and is sorted once at the end.
        /// </summary>
        private void ScanContainerCategories(ICollection<IOptionGroup> optionGroups, bool clearCollection)
        {
            if (clearCollection)
            {
                fCategoriesDictionary.Clear();
                fCategoriesList.Clear();
            }
            foreach (IOptionGroup optionGroup in optionGroups)
            {
                OptionGroupsContainer container = optionGroup as OptionGroupsContainer;
                if (container != null)
                    ScanContainerCategories(container.EmbeddedGroups, false);
                else
                {
                    OptionGroupInfo optionGroupInfo = OptionGroupInfo.FromType(optionGroup.GetType());
                    ScanGroupCategories(optionGroupInfo, false);
                }
            }
            if (clearCollection)
                fCategoriesList.Sort(new CategoryInfoAttributeComparer());
        }

        private void ScanGroupCategories(OptionGroupInfo optionGroupInfo, bool clearCollection)
        {
            if (clearCollection)
            {
                fCategoriesDictionary.Clear();
                fCategoriesList.Clear();
            }
            foreach (CategoryInfoAttribute category in optionGroupInfo.Categories)
            {
                // The first category with a given Id wins; a later group declaring the same Id is
                // ignored.
                if (!fCategoriesDictionary.ContainsKey(category.Id))
                {
                    fCategoriesDictionary.Add(category.Id, category);
                    fCategoriesList.Add(category);
                }
            }
            if (clearCollection)
                fCategoriesList.Sort(new CategoryInfoAttributeComparer());
        }

        private void FillCategories()
        {
            riCategory.Items.Clear();
            for (int index = 0; index < fCategoriesList.Count; index++)
            {
                CategoryInfoAttribute category = fCategoriesList[index];
                ImageComboBoxItem item = new ImageComboBoxItem();
                item.Description = category.Name;
                item.Value = category.Name;
                // The item value is the category name because rows store the name in the Category
                // column; the image index is looked up by the category's ImageId.
                item.ImageIndex = ServiceManager.Images.GetImageIndex(category.ImageId);
                riCategory.Items.Add(item);
            }
        }

        #endregion

        #region ScanOptions

        /// <summary>
        /// Same depth-first accumulation as ScanContainerCategories. SetEditAppearance runs at the
        /// end of every scan call, nested ones included, and once more in EditOptionGroup.
        /// </summary>
        private void ScanContainerOptions(ICollection<IOptionGroup> optionGroups, bool clearCollection)
        {
            if (clearCollection)
            {
                fOptionsDictionary.Clear();
                fOptionsList.Clear();
            }
            foreach (IOptionGroup curOptionGroup in optionGroups)
            {
                OptionGroupsContainer container = curOptionGroup as OptionGroupsContainer;
                if (container != null)
                    ScanContainerOptions(container.EmbeddedGroups, false);
                else
                {
                    OptionGroupInfo optionGroupInfo = OptionGroupInfo.FromType(curOptionGroup.GetType());
                    ScanGroupOptions(optionGroupInfo, false);
                }
            }
            if (clearCollection)
                fOptionsList.Sort(fOptionComparer);
            SetEditAppearance();
        }

        private void ScanGroupOptions(OptionGroupInfo optionGroupInfo, bool clearCollection)
        {
            if (clearCollection)
            {
                fOptionsDictionary.Clear();
                fOptionsList.Clear();
            }
            foreach (OptionInfo curOption in optionGroupInfo.Options)
            {
                // When option Ids repeat across groups, the first OptionInfo found is kept, and
                // every later name, text and visibility lookup uses that one.
                if (!fOptionsDictionary.ContainsKey(curOption.Id))
                {
                    fOptionsDictionary.Add(curOption.Id, curOption);
                    fOptionsList.Add(curOption);
                }
            }
            if (clearCollection)
                fOptionsList.Sort(fOptionComparer);
            SetEditAppearance();
        }

        private void FillOptions()
        {
            dtOptions.Clear();
            for (int index = 0; index < fOptionsList.Count; index++)
            {
                OptionInfo option = fOptionsList[index];
                // A row is added only when the option is visible (controller or Browsable), has a
                // category that was scanned, and yields non-empty display text; options failing
                // any test stay in fOptionsList but get no row.
                if (OptionIsVisible(option.Id) && 
                    option.CategoryInfo != null &&
                    fCategoriesDictionary.ContainsKey(option.CategoryInfoId) &&
                    !string.IsNullOrEmpty(OptionText(option.Id)))
                {
                    DataRow row = dtOptions.NewRow();
                    row[ColId] = option.Id;
                    row[ColCategory] = option.CategoryInfo.Name;
                    // Value and Text are filled by the same helper that later refreshes them, so
                    // initial and refreshed cells come from the same sources.
                    UpdateValueColumn(option.Id, row);
                    dtOptions.Rows.Add(row);
                }
            }
        }

        private void UpdateValueColumn(string id, DataRow row)
        {
            // With no row given, the table is searched linearly for the matching Id;
            // RefreshChangedOptions relies on this because it holds only Ids.
            if (row == null)
                for (int i = 0; i < dtOptions.Rows.Count; i++)
                    if ((string)dtOptions.Rows[i][colId] == id)
                    {
                        row = dtOptions.Rows[i];
                        break;
                    }
            row[colValue] = OptionValue(id);
            row[colText] = OptionText(id);
        }

        #endregion

        #region Layout

        private void UpdateGridColumns()
        {
            // With a DisplayCategory the grid shows one flat, ungrouped list: the Category column
            // is hidden and filtered to that category's name.
            if (!string.IsNullOrEmpty(fDisplayCategory))
            {
                // An Id not found among the scanned categories keeps this placeholder as the name,
                // so the filter then matches only a category with exactly that name.
                string displayCategory = "#invalid_category_id#";
                CategoryInfoAttribute category = null;
                if (fCategoriesDictionary.TryGetValue(fDisplayCategory, out category))
                    displayCategory = category.Name;
                // The category name goes into the filter string between single quotes, with its quotes doubled.
                gridView.Columns[ColCategory].FilterInfo = new ColumnFilterInfo(string.Format("[{0}] = '{1}'", ColCategory, displayCategory.Replace("'", "''")));
                gridView.ClearGrouping();
                gridView.Columns[ColCategory].Visible = false;
            }
            else
            {
                gridView.Columns[ColCategory].ClearFilter();
                // Without a DisplayCategory, rows are grouped by category unless
                // HideSingleCategory is on and at most one category was scanned; e.g. with two
                // categories the column stays grouped even when HideSingleCategory is true.
                if (!fHideSingleCategory || fCategoriesList.Count > 1)
                {
                    gridView.Columns[ColCategory].Visible = true;
                    gridView.Columns[ColCategory].GroupIndex = 0;
                }
                else
                {
                    gridView.ClearGrouping();
                    gridView.Columns[ColCategory].Visible = false;
                }
            }
        }

        #endregion

        #region Manage Items

        /// <summary>
        /// Returns false with optionID set for a data row (handle &gt;= 0) and true with categoryID
        /// set for a group row (negative handle). For a group row, the view maps the group handle
        /// to a data row, and that row's option gives the CategoryInfoId, so the Id is returned
        /// rather than the displayed name.
        /// </summary>
        private bool GetFocusedCategoryOrOption(out string categoryID, out string optionID)
        {
            categoryID = optionID = null;
            if (gridView.FocusedRowHandle >= 0)
            {
                DataRow row = gridView.GetDataRow(gridView.FocusedRowHandle);
                if (row != null)
                    optionID = (string)row[colId];
                return false;
            }
            else
            {
                DataRow row = gridView.GetDataRow(gridView.GetDataRowHandleByGroupRowHandle(gridView.FocusedRowHandle));
                if (row != null)
                    categoryID = fOptionsDictionary[(string)row[colId]].CategoryInfoId;
                return true;
            }
        }

        private SelectedItemChangedEventArgs GetSelectedCategory(string id)
        {
            string categoryId = null;
            string name = null;
            string desc = null;
            CategoryInfoAttribute category = null;
            if (id != null && fCategoriesDictionary.TryGetValue(id, out category))
            {
                categoryId = category.Id;
                name = category.Name;
                desc = category.Description;
            }
            // Unknown or null Ids produce empty strings rather than nulls; the flags mark the item
            // as a category.
            return new SelectedItemChangedEventArgs(categoryId ?? String.Empty, name ?? String.Empty, desc ?? String.Empty, false, true);
        }

        private SelectedItemChangedEventArgs GetSelectedOption(string id)
        {
            // Event data always carries non-null strings; name and description come from the
            // controller, with the OptionInfo as fallback.
            return new SelectedItemChangedEventArgs(id ?? String.Empty, OptionName(id) ?? String.Empty, OptionDescription(id) ?? String.Empty, true, false);
        }

        #endregion

        #region Events customization

        #region Control events

        #region gridView

        private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Only the fore color changes: GrayText normally and InactiveCaptionText on a selected
            // row. Disabled cells can still be focused, but gridView_ShowingEditor blocks their
            // editors.
            if (!OptionIsEnabled(e.RowHandle))
            {
                if (gridView.IsRowSelected(e.RowHandle))
                    e.Appearance.ForeColor = SystemColors.InactiveCaptionText;
                else
                    e.Appearance.ForeColor = SystemColors.GrayText;
            }
        }

        private void gridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            GridGroupRowInfo info = e.Info as GridGroupRowInfo;
            // When the marker occurs after the start of the group text, everything before it is
            // dropped and ampersands are removed from the rest; text that starts with the marker
            // or lacks it stays unchanged.
            int delta = info.GroupText.IndexOf("[#image]");
            if (delta > 0)
            {
                info.GroupText = info.GroupText.Substring(delta).Replace("&", string.Empty);
            }
        }

        private void gridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Sorting on the Category column (SortMode Custom) compares the rows' OptionInfo with
            // fOptionComparer instead of the category text. Every row Id is present in
            // fOptionsDictionary because rows are built from it.
            string optionIdCurrent = (string)((DataRowView)e.RowObject1).Row[colId.Ordinal];
            string optionIdNext = (string)((DataRowView)e.RowObject2).Row[colId.Ordinal];
            OptionInfo infoCurrent = fOptionsDictionary[optionIdCurrent];
            OptionInfo infoNext = fOptionsDictionary[optionIdNext];
            e.Result = fOptionComparer.Compare(infoCurrent, infoNext);
            e.Handled = true;
        }

        private void gridView_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens the special editor only for an enabled row whose controller reports one;
            // HasEditForm also rejects group rows.
            if (e.KeyCode == Keys.F2 && OptionIsEnabled(gridView.FocusedRowHandle) && HasEditForm(gridView.FocusedRowHandle))
                InvokeEditForm(gridView.GetDataRow(gridView.FocusedRowHandle));
        }

        private void gridView_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (!gridView.IsDataRow(e.RowHandle))
                return;

            if (!IsValueEditableFocused())
                return;

            // Only clicks on data rows reach here, and only while the focused option is enabled.
            // The Value cell's editor for the clicked row decides the path: a check-box editor can
            // lead to toggling, and any other editor leads to InvokeEditForm on the focused row.
            GridHitInfo hi = gridView.CalcHitInfo(e.Location);
            GridViewInfo vi = gridView.GetViewInfo();
            GridCellInfo ci = vi.GetGridCellInfo(hi);
            RepositoryItem ri = ((GridDataRowInfo)vi.RowsInfo.FindRow(e.RowHandle)).Cells[gridView.Columns[ColValue]].Editor;
            ButtonEditViewInfo bi = ci.ViewInfo as ButtonEditViewInfo;
            RepositoryItemCheckEdit riCheck = ri as RepositoryItemCheckEdit;
            CheckEditViewInfo ciCheck = ci.ViewInfo as CheckEditViewInfo;

            bool hasButtons = false;
            if (riCheck != null)
            {
                if (ciCheck != null)
                {
                    // The glyph rectangle is relative to the cell, so it is shifted by the cell
                    // bounds before the click point is tested; a hit on the check box itself sets
                    // fDisableSelect, so the toggle below happens on this same click.
                    Rectangle gr = ciCheck.CheckInfo.GlyphRect;
                    gr.Location = new Point(gr.Left + ci.Bounds.Left, gr.Top + ci.Bounds.Top);
                    if (gr.Contains(e.Location))
                        fDisableSelect = true;
                }
                // For a check-box row this is true unless the clicked cell shows a button edit
                // with a button under the mouse; it stays false for any other editor.
                hasButtons = bi == null || bi.HotInfo.HitObject == null;
            }

            if (hasButtons)
            {
                // Toggles on a Value click when the glyph was hit, the row was already clicked, or
                // there is no editor controller, and on a Text click only once the row was already
                // clicked. E.g. with an editor controller, the first Text click after focusing
                // only sets the flag and the second click toggles.
                if (e.Column.FieldName == ColValue && (fDisableSelect || !IsEditController) || fDisableSelect && e.Column.FieldName == ColText)
                    ToggleValueMode();
                fDisableSelect = true;
            }
            else
                InvokeEditForm(gridView.GetFocusedDataRow());
        }

        #endregion

        #endregion

        #endregion

        #region Editing

        /// <summary>
        /// The controller's Edit decides whether anything changed; on true the edited Id joins any
        /// Ids already in the shared list, and all of them are refreshed.
        /// </summary>
        private void InvokeEditForm(DataRow row)
        {
            string id = (string)row[colId];
            if (fController.Edit(fContext, fOptionGroup, id, fChangedOptions))
            {
                fChangedOptions.Add(id);
                RefreshChangedOptions();
            }
        }

        private void RefreshChangedOptions()
        {
            try
            {
                // Changed rows get fresh Value and Text from their options. The finally block
                // repaints every other row, so CustomDrawCell recomputes their enabled-state
                // coloring, and always clears the list, even if a reread throws.
                for (int index = 0; index < fChangedOptions.Count; index++)
                    UpdateValueColumn(fChangedOptions[index], null);
            }
            finally
            {
                for (int index = 0; index < dtOptions.Rows.Count; index++)
                    if (!fChangedOptions.Contains((string)dtOptions.Rows[index][ColId]))
                        gridView.RefreshRow(gridView.GetRowHandle(index));

                fChangedOptions.Clear();
            }
        }

        #endregion

        #region Layout

        private void LayoutColumns()
        {
            // The DataColumn names must equal the Col* constants before ForceInitialize, which
            // builds the grid columns from the bound table; every Columns[Col*] lookup here and
            // elsewhere depends on this.
            colCategory.ColumnName = ColCategory;
            colValue.ColumnName = ColValue;
            colText.ColumnName = ColText;
            colId.ColumnName = ColId;

            gridControl.ForceInitialize();

            // The Text column wraps and cannot be focused or edited, so in-place editing only
            // happens in the Value column.
            gridView.Columns[ColText].AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
            gridView.Columns[ColText].AppearanceCell.TextOptions.Trimming = Trimming.EllipsisCharacter;            
            gridView.Columns[ColText].AppearanceCell.Options.UseTextOptions = true;            
            gridView.Columns[ColText].OptionsColumn.AllowEdit = false;
            gridView.Columns[ColText].OptionsColumn.AllowFocus = false;
            gridView.Columns[ColText].OptionsColumn.ReadOnly = true;

            // Group rows get no current row object, and the Category column starts grouped, with
            // custom sorting handled by gridView_CustomColumnSort.
            gridView.DataControllerCore.AllowCurrentRowObjectForGroupRow = false;
            gridView.Columns[ColCategory].ColumnEdit = riCategory;
            gridView.Columns[ColCategory].GroupIndex = 0;
            gridView.Columns[ColCategory].SortMode = ColumnSortMode.Custom;
        }

        private void SetEditAppearance()
        {
            gridView.GetViewInfo();
            gridView.Columns[ColCategory].VisibleIndex = 0;
            gridView.Columns[ColId].Visible = false;
            // Width limits are reset to zero first so the fixed width left by the other layout
            // does not constrain the one applied below.
            gridView.Columns[ColText].OptionsColumn.FixedWidth = false;
            gridView.Columns[ColText].MaxWidth = gridView.Columns[ColText].MinWidth = 0;
            gridView.Columns[ColValue].OptionsColumn.FixedWidth = false;
            gridView.Columns[ColValue].MaxWidth = gridView.Columns[ColValue].MinWidth = 0;

            // With an editor controller, Text comes first at a fixed width equal to its best width
            // plus 30 pixels, and Value follows it, left-aligned, with buttons always shown; e.g.
            // a best width of 120 gives a fixed 150-pixel Text column.
            if (IsEditController)
            {
                gridView.Columns[ColValue].VisibleIndex = 2;
                gridView.Columns[ColText].VisibleIndex = 1;
                gridView.Columns[ColValue].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
                riCheckBox.GlyphAlignment = HorzAlignment.Near;
                gridView.Columns[ColText].MinWidth = gridView.Columns[ColText].MaxWidth = gridView.Columns[ColText].Width = gridView.Columns[ColText].GetBestWidth() + 30;
                gridView.Columns[ColText].OptionsColumn.FixedWidth = true;
                gridView.Columns[ColText].ShowButtonMode = ShowButtonModeEnum.Default;
                gridView.Columns[ColValue].ShowButtonMode = ShowButtonModeEnum.ShowAlways;
            }
            else
            {
                // Without one, a narrow fixed Value column of centered check boxes comes first at
                // 20 pixels times WinUtils.ScaleFactor (30 at a factor of 1.5, with the cast
                // truncating fractions), and the Text column's buttons are shown instead.
                gridView.Columns[ColValue].VisibleIndex = 1;
                gridView.Columns[ColText].VisibleIndex = 2;
                gridView.Columns[ColValue].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
                riCheckBox.GlyphAlignment = HorzAlignment.Center;
                gridView.Columns[ColValue].MaxWidth = gridView.Columns[ColValue].MinWidth = gridView.Columns[ColValue].Width = (int)(20 * WinUtils.ScaleFactor);
                gridView.Columns[ColValue].OptionsColumn.FixedWidth = true;
                gridView.Columns[ColText].ShowButtonMode = ShowButtonModeEnum.ShowAlways;
                gridView.Columns[ColValue].ShowButtonMode = ShowButtonModeEnum.Default;
            }
        }

        #endregion

        private void InitComponent()
        {
            // Components are created and configured inside BeginInit/EndInit and
            // SuspendLayout/ResumeLayout, and all grid event handlers are attached here, so they
            // are active from construction on.
            this.dtOptions = new System.Data.DataTable();
            this.colCategory = new System.Data.DataColumn();
            this.colValue = new System.Data.DataColumn();
            this.colText = new System.Data.DataColumn();
            this.colId = new System.Data.DataColumn();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.riCategory = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.riCheckBox = new OptionCheckEdit();
            this.riText = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.riTextButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            ((System.ComponentModel.ISupportInitialize)(this.dtOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // colValue
            // 
            this.colValue.DataType = typeof(object);
            // 
            // colId
            // 
            this.colId.ReadOnly = true;
            // 
            // dtOptions
            // 
            this.dtOptions.Columns.AddRange(new System.Data.DataColumn[] {
            this.colValue,
            this.colText,
            this.colCategory,
            this.colId});
            // The table's column order is Value, Text, Category, Id; SetEditAppearance, not this
            // order, decides the visible column order.
            this.dtOptions.TableName = "dtOptions";
            // 
            // riCategory
            // 
            this.riCategory.Name = "riCategory";
            // 
            // riCheckBox
            // 
            this.riCheckBox.Caption = string.Empty;
            this.riCheckBox.Name = "riCheckBox";
            this.riCheckBox.Grid = this;
            // 
            // riText
            // 
            this.riText.Name = "riText";
            this.riText.ReadOnly = true;
            // 
            // riTextButton
            // 
            this.riTextButton.Name = "riTextButton";
            this.riTextButton.ReadOnly = true;
            // 
            // gridControl
            // 
            this.gridControl.DataSource = this.dtOptions;
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.EmbeddedNavigator.Name = "";
            this.gridControl.Location = new System.Drawing.Point(8, 36);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(382, 150);
            this.gridControl.TabIndex = 1;
            // 
            // gridView
            // 
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            // Editors open on mouse down only over the focused cell; check-box editors never open
            // at all, because gridView_ShowingEditor cancels them.
            this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
            this.gridView.OptionsCustomization.AllowGroup = true;
            this.gridView.OptionsNavigation.UseTabKey = false;
            this.gridView.OptionsSelection.MultiSelect = false;
            this.gridView.OptionsSelection.UseIndicatorForSelection = false;
            this.gridView.OptionsView.ShowColumnHeaders = false;
            this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.RowAutoHeight = true;
            this.gridView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
            // The find panel searches and highlights only the Text column.
            this.gridView.OptionsFind.FindFilterColumns = ColText;
            this.gridView.OptionsFind.HighlightFindResults = true;
            // These handlers provide the control's behaviour: focus tracking, gray drawing of
            // disabled rows, custom group text and sort, F2 and click handling, per-cell editor
            // choice, and writing back validated values.
            this.gridView.FocusedRowObjectChanged += new FocusedRowObjectChangedEventHandler(gridView_FocusedRowObjectChanged);
            this.gridView.CustomDrawCell += new RowCellCustomDrawEventHandler(gridView_CustomDrawCell);
            this.gridView.CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(gridView_CustomDrawGroupRow);
            this.gridView.CustomColumnSort += new CustomColumnSortEventHandler(gridView_CustomColumnSort);
            this.gridView.KeyDown += new KeyEventHandler(gridView_KeyDown);
            this.gridView.RowCellClick += new RowCellClickEventHandler(gridView_RowCellClick);
            this.gridView.CustomRowCellEdit += new CustomRowCellEditEventHandler(gridView_CustomRowCellEdit);
            this.gridView.ShowingEditor += new System.ComponentModel.CancelEventHandler(gridView_ShowingEditor);
            this.gridView.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(gridView_ValidatingEditor);
            // 
            // OptionsEditGrid
            // 
            this.Controls.Add(this.gridControl);
            this.Name = "OptionsEditGrid";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this.dtOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);
        }

        #region Condition methods

        internal bool OptionIsEnabled(int rowIndex)
        {
            // Both overloads judge a row by its Id, so the controller's IsEnabled decides, and
            // without a controller every option counts as enabled.
            string id = (string)gridView.GetRowCellValue(rowIndex, ColId);
            return OptionIsEnabled(id);
        }

        internal bool IsValueEditableFocused()
        {
            // Checks the focused row; gridView_RowCellClick uses it to ignore clicks while a
            // disabled option is focused.
            string id = (string)gridView.GetFocusedRowCellValue(ColId);
            return OptionIsEnabled(id);
        }

        private bool HasEditForm(int rowIndex)
        {
            // False for group rows and without a controller; otherwise the controller says whether
            // the option has a special editor.
            if (fController == null || !gridView.IsDataRow(rowIndex))
                return false;
            string id = (string)gridView.GetDataRow(rowIndex)[colId];
            return fController.HasSpecialEditor(fContext, fOptionGroup, id);
        }

        //returns null if there is no value editor, or not set
        private RepositoryItem ValueEditor(int rowIndex)
        {
            if (!IsEditController || !gridView.IsDataRow(rowIndex))
                return null;
            string id = (string)gridView.GetDataRow(rowIndex)[colId];
            return fEditorController.GetEditor(fContext, fOptionGroup, id);
        }
        #endregion

        #region OptionManager calls
        private bool OptionIsEnabled(string optionID)
        {
            if (fController != null)
                return fController.IsEnabled(fContext, fOptionGroup, optionID);
            else
                return true;
        }

        private bool OptionIsVisible(string optionID)
        {
            // Without a controller, visibility falls back to the OptionInfo's Browsable flag.
            if (fController != null)
                return fController.IsVisible(fContext, fOptionGroup, optionID);
            else
                return fOptionsDictionary[optionID].Browsable;
        }

        private string OptionName(string optionID)
        {
            // An empty controller answer counts as none, so the OptionInfo's name is used, and a
            // null there becomes an empty string; display text and description below follow the
            // same fallback.
            string result = fController == null ? null : (fController.GetName(fContext, fOptionGroup, optionID));
            if (string.IsNullOrEmpty(result))
                result = fOptionsDictionary[optionID].Name;
            return result ?? string.Empty;
        }

        private string OptionText(string optionID)
        {
            string result = fController == null ? null : (fController.GetDisplayText(fContext, fOptionGroup, optionID));
            if (string.IsNullOrEmpty(result))
                result = fOptionsDictionary[optionID].DisplayText;
            return result ?? string.Empty;
        }

        private string OptionDescription(string optionID)
        {
            string result = fController == null ? null : fController.GetDescription(fContext, fOptionGroup, optionID);
            if (string.IsNullOrEmpty(result))
                result = fOptionsDictionary[optionID].Description;
            return result ?? string.Empty;
        }

        /// <summary>
        /// Without a controller the value is read straight from the option group.
        /// </summary>
        private object OptionValue(string optionID)
        {
            if (fController != null)
                return fController.GetValue(fContext, fOptionGroup, optionID);
            else
                return fOptionGroup.GetValue(optionID);
        }

        private bool SetOptionValue(string optionID, object value)
        {
            // Without a controller the group is written directly and nothing is added to
            // fChangedOptions, so the refresh only repaints rows. With one, a disabled option
            // skips the write but still refreshes and returns true, and a refused SetValue returns
            // false with nothing refreshed; gridView_ValidatingEditor turns that into an invalid
            // edit and ToggleValueMode into a restored cell.
            if (fController == null)
                fOptionGroup.SetValue(optionID, value);
            else if (fController.IsEnabled(fContext, fOptionGroup, optionID))
            {
                bool result = fController.SetValue(fContext, fOptionGroup, optionID, value, fChangedOptions);
                if (!result)
                    return false;
                fChangedOptions.Add(optionID);
            }
            RefreshChangedOptions();
            // ValueChanged is raised for the focused option after the refresh, so handlers see
            // updated rows.
            OnValueChanged();
            return true;
        }

        private void ToggleValueMode()
        {
            // A null value is left alone. With a controller only bool values toggle; without one
            // the value is cast to bool directly.
            object valueCurrent = gridView.GetFocusedRowCellValue(ColValue);
            if (valueCurrent == null)
                return;
            string id = (string)gridView.GetFocusedRowCellValue(ColId);
            if (fController != null && !(valueCurrent is bool))
                return;
            object valueNew = !(bool)valueCurrent;
            // The controller can veto the change through OnValueChanging before the cell is
            // touched.
            if (fController != null && !fController.OnValueChanging(fContext, fOptionGroup, id, valueNew, fChangedOptions))
                return;
            // The cell is set first so the grid shows the new state; if SetOptionValue fails, the
            // old value is put back, and then the row is committed and the changed rows are
            // refreshed.
            gridView.SetFocusedRowCellValue(ColValue, valueNew);
            if (!SetOptionValue(id, valueNew))
                gridView.SetFocusedRowCellValue(ColValue, valueCurrent);
            gridView.UpdateCurrentRow();
            RefreshChangedOptions();
        }
        #endregion

        #endregion

        #region Event declarations for SelectedItemChanged and ValueChanged

        #region SelectedItemChanged

        /// <summary>
        /// The event handler of the OptionsGridControl that occurs when the focused item changed.
        /// </summary>
        public class SelectedItemChangedEventArgs : EventArgs
        {
            /// <summary>
            /// An identifier of the selected item
            /// </summary>
            public readonly string ID;

            /// <summary>
            /// A name of the selected item
            /// </summary>
            public readonly string Name;

            /// <summary>
            /// A description of the selected item
            /// </summary>
            public readonly string Description;

            /// <summary>
            /// Determines whether the selected item is an option.
            /// </summary>
            public readonly bool IsOption;

            /// <summary>
            /// Determines whether the selected item is a category.
            /// </summary>
            public readonly bool IsCategory;

            /// <summary>
            /// Initialize an instance of the SelectedItemChangedEventArgs class
            /// </summary>
            public SelectedItemChangedEventArgs(string id, string name, string desc, bool isOption, bool isCategory)
            {
                // IsOption and IsCategory come in pairs: GetSelectedOption passes true/false and
                // GetSelectedCategory passes false/true.
                ID = id;
                Name = name;
                Description = desc;
                IsOption = isOption;
                IsCategory = isCategory;
            }
        }

        /// <summary>
        /// The event handler of the OptionsGridControl that occurs when the focused item changed.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;

        private void gridView_FocusedRowObjectChanged(object sender, FocusedRowObjectChangedEventArgs e)
        {
            // Disable select by click
            fDisableSelect = false;

            if (this.SelectedItemChanged == null)
                return;

            string categoryID, optionID;
            // GetFocusedCategoryOrOption returns true for a group row, so its negation tells an
            // option from a category; either kind raises SelectedItemChanged.
            bool isOption = !GetFocusedCategoryOrOption(out categoryID, out optionID);
            if (isOption)
                this.SelectedItemChanged(this, GetSelectedOption(optionID));
            else
                this.SelectedItemChanged(this, GetSelectedCategory(categoryID));
        }

        #endregion

        #region ValueChanged

        /// <summary>
        /// The event handler of the OptionsGridControl that occurs when the value of the focused option changed.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> ValueChanged;

        #endregion

        #endregion

        #region Validation and editors events

        private void gridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            // Disabled rows never get an in-place editor. For the Value column, the editor choice
            // is recomputed by calling gridView_CustomRowCellEdit directly, and a check-box editor
            // is cancelled too, because those values change only through the clicks handled in
            // gridView_RowCellClick.
            e.Cancel = !OptionIsEnabled(gridView.FocusedRowHandle);
            if (gridView.FocusedColumn.FieldName == ColValue)
            {
                CustomRowCellEditEventArgs args = new CustomRowCellEditEventArgs(gridView.FocusedRowHandle, gridView.FocusedColumn);
                gridView_CustomRowCellEdit(gridView, args);
                e.Cancel |= args.RepositoryItem is RepositoryItemCheckEdit;
            }
        }

        private void gridView_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            object val = e.Value;
            ColumnView view = sender as ColumnView;
            // The column comes from the edit-form arguments when those raised the event, and from
            // the focused column otherwise.
            GridColumn column = (e as EditFormValidateEditorEventArgs)?.Column ?? view.FocusedColumn;

            if (column.FieldName == ColValue)
            {
                DataRow row = gridView.GetDataRow(view.FocusedRowHandle);
                // The edit is accepted only if SetOptionValue succeeds, so a controller that
                // refuses the value marks the edit invalid.
                e.Valid = SetOptionValue((string)row[colId], val);
            }
        }

        private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (!gridView.IsDataRow(e.RowHandle))
                return;

            RepositoryItem item = null;
            if (e.Column.FieldName == ColValue)
            {
                // Editor precedence for Value is the editor controller's item, then the button
                // edit when the option has a special editor and there is an editor controller,
                // then the default check box. E.g. with no editor controller and a special editor,
                // Value gets riCheckBox and Text gets riTextButton.
                item = ValueEditor(e.RowHandle);
                if (item == null && HasEditForm(e.RowHandle) && IsEditController)
                    item = riTextButton;
                item = item == null ? riCheckBox : item;

                RepositoryItemCheckEdit ri = item as RepositoryItemCheckEdit;
                // In the editor-controller layout, check-box editors are left-aligned and have no
                // caption to match the left-aligned Value column; every chosen item copies the
                // column's horizontal alignment.
                if (IsEditController && ri != null)
                {
                    ri.GlyphAlignment = HorzAlignment.Near;
                    ri.Caption = string.Empty;
                }
                item.Appearance.TextOptions.HAlignment = gridView.Columns[ColValue].AppearanceCell.TextOptions.HAlignment;
            }
            else if (e.Column.FieldName == ColText)
                item = HasEditForm(e.RowHandle) && !IsEditController ? riTextButton : riText;
            else
                return;
            // Category and Id cells returned earlier and keep the editor set in LayoutColumns or
            // the grid's default.
            e.RepositoryItem = item;
        }
        #endregion

    }
}
