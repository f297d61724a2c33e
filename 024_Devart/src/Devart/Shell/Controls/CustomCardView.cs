/*
 * A card view preset with expandable, multi-selectable cards that owns a ColumnViewHelper for
 * search-match highlighting. While drawing, the helper sets a per-card find flag, and the find
 * overrides combine it with the grid's CurrentMatch to highlight the focused field. Header clicks
 * run a custom sort cycle. Editing is blocked for read-only DataTable columns. Filter dialogs get
 * a minimum size and F1 help. Dispose releases the helper, which detaches its own view handlers.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Card;
using Devart.Shell.Common.Utils;
using DevExpress.Utils;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Common;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// A custom <see cref="CardView"/> implementation.
	/// </summary>
	public class CustomCardView : CardView
	{
		/// <summary>
		/// Created in the constructor through the overridable CreateColumnViewHelper and disposed
		/// in Dispose.
		/// </summary>
		ColumnViewHelper helper;

		public CustomCardView()
		{
			helper = CreateColumnViewHelper();

			OptionsBehavior.AllowExpandCollapse = true;
			OptionsBehavior.AutoFocusNewCard = true;
			OptionsBehavior.AutoHorzWidth = false;
			OptionsBehavior.FieldAutoHeight = true;
			OptionsBehavior.ImmediateUpdateRowPosition = true;

			OptionsSelection.MultiSelect = true;

			OptionsView.ShowCardCaption = true;
			OptionsView.ShowCardExpandButton = true;
			OptionsView.ShowEmptyFields = true;
			OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Default;
			OptionsView.ShowHorzScrollBar = true;
			OptionsView.ShowLines = false;
			OptionsView.ShowQuickCustomizeButton = true;

			VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;

			// Card captions use the format from the string resources.
			CardCaptionFormat = StringsRes.CardCaptionFormat;

		 

			SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(CustomCardView_SelectionChanged);
			ShowingEditor += new System.ComponentModel.CancelEventHandler(CustomCardView_ShowingEditor);
		}

		public ColumnViewHelper Helper
		{
			get
			{
				return helper;
			}
		}

		public void ColumnsCustomization()
		{
      ShowQuickCustomization();
		}

		protected virtual ColumnViewHelper CreateColumnViewHelper()
		{
			return new ColumnViewHelper(this);
		}

		/// <summary>
		/// Clones made by the grid are CustomCardViews bound to the same GridControl, so they keep
		/// this setup.
		/// </summary>
		protected override BaseView CreateInstance()
		{
			CustomCardView view = new CustomCardView();
			view.GridControl = this.GridControl;
			return view;
		}
		
    /// <summary>
    /// Sorting cycles None, Ascending, Descending, then back to None. From Ascending, Ctrl leaves
    /// newOrder at None and clears the sort instead. A plain click on an ungrouped column first
    /// clears all other sorting, while Shift or Ctrl alone keep it for multi-column sorting. Keys
    /// are compared exactly, so Ctrl+Shift counts as a plain click.
    /// </summary>
    protected override void DoMouseSortColumn(GridColumn column, Keys key)
    {
      if (!CanSortColumn(column))
        return;
      // Pending edits in the current row are committed first; if that fails, the sort is
      // abandoned.
      if (!UpdateCurrentRow())
        return;
      DevExpress.Data.ColumnSortOrder newOrder = DevExpress.Data.ColumnSortOrder.None;
      BeginSynchronization();
      try
      {
        // The data update is nested inside synchronization, so the new sort is applied once in
        // EndDataUpdateCore.
        BeginDataUpdate();
        try
        {
          switch (column.SortOrder)
          {
            case DevExpress.Data.ColumnSortOrder.None:
              newOrder = DevExpress.Data.ColumnSortOrder.Ascending;
              break;
            case DevExpress.Data.ColumnSortOrder.Ascending:
              if (key != Keys.Control)
                newOrder = DevExpress.Data.ColumnSortOrder.Descending;
              break;
          }

          switch (key)
          {
            case Keys.Shift:
              break;
            case Keys.Control:
              break;
            default:
              if (column.GroupIndex == -1)
                ClearSorting();
              break;
          }
          OnBeforeMouseSortColumn();

          column.SortOrder = newOrder;
        }
        finally
        {
          EndDataUpdateCore(true);
        }
      }
      finally
      {
        EndSynchronization();
      }
      // Synchronized views are told about the presentation change only after both update scopes
      // have closed.
      if (CanSynchronized)
        OnViewPropertiesChanged(DevExpress.XtraGrid.Views.Base.SynchronizationMode.Presentation);
    }

    internal bool GetFindOptions() { return vFindOptions; }

		internal void SetFindOptions(bool value)
		{
			vFindOptions = value;
		}

		/// <summary>
		/// Set by ColumnViewHelper for each card it draws: true only while the focused row's card
		/// is being drawn.
		/// </summary>
		bool vFindOptions;

    /// <summary>
    /// Highlighting is allowed for the focused column while the focused card is drawn and a match
    /// exists. This path casts GridControl to CustomGridControl.
    /// </summary>
    protected override bool IsAllowHighlightFind(GridColumn column)
    {
      return column == this.FocusedColumn && GetFindOptions() && ((CustomGridControl)(this.GridControl)).CurrentMatch != null || base.IsAllowHighlightFind(column);
    }

    protected override string GetFindMatchedText(string column, string displayText)
    {
      // Returns the grid's CurrentMatch as the text to highlight in place of the default find
      // text.
      if (this.FocusedColumn.FieldName == column && GetFindOptions() && ((CustomGridControl)(this.GridControl)).CurrentMatch != null)
        return ((CustomGridControl)(this.GridControl)).CurrentMatch;
      return base.GetFindMatchedText(column, displayText);
    }


    void CustomCardView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Only rows backed by a DataRow are checked; other data sources never cancel editing here.
      DataRow dr = GetDataRow(FocusedRowHandle);
      GridColumn c = FocusedColumn;

      if (dr != null && c != null)
      {
        DataColumn dc = dr.Table.Columns[c.FieldName];
        if (dc != null)
        {
          // Editing is cancelled exactly when the matching DataColumn is ReadOnly.
          e.Cancel = dc.ReadOnly;
        }
      }
    }
    #region filter
    protected override Form CreateFilterBuilderDialog(DevExpress.XtraEditors.Filtering.FilterColumnCollection filterColumns, DevExpress.XtraEditors.Filtering.FilterColumn defaultFilterColumn)
    {
      Form dlg = base.CreateFilterBuilderDialog(filterColumns, defaultFilterColumn);

      // The filter builder cannot be shrunk below 300 by 150, and F1 opens its help topic.
      dlg.MinimumSize = new Size(300, 150);
      dlg.HelpRequested += new HelpEventHandler(filterPopupForm_HelpRequested);

      return dlg;
    }

    protected override FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
    {
      FilterCustomDialog filterForm = base.CreateCustomFilterDialog(column);

      filterForm.HelpRequested += new HelpEventHandler(filterPopupCustomForm_HelpRequested);

      return filterForm;
    }
    #endregion
    
    protected override DevExpress.XtraGrid.Views.Card.CardQuickCustomizationForm CreateCardQuickCustomizationForm()
    {
      return new CustomCardQuickCustomizationForm(this);
    }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SelectionChanged -= new DevExpress.Data.SelectionChangedEventHandler(CustomCardView_SelectionChanged);
				if (helper != null)
				{
					helper.Dispose();
					helper = null;
				}
			}
			base.Dispose(disposing);
		}

		void CustomCardView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			// Repaints the focused card so its selection appearance updates.
			InvalidateCard(FocusedRowHandle);
		}

    #region event handlers
    void filterPopupForm_HelpRequested(object sender, HelpEventArgs e)
    {
      MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.FilterBuilderDialog);
    }

    void filterPopupCustomForm_HelpRequested(object sender, HelpEventArgs e)
    {
      MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.CustomFilterDialog);
    }
    #endregion
  }
}
