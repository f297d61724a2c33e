using DevExpress.XtraGrid.Columns;
using Devart.Shell.Common.Utils;
using System;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Represents a grid column info.
	/// </summary>
	public class ColumnInfo
	{
		string fieldName;

		int width;

		ColumnFilterInfo filterInfo;

		DevExpress.XtraGrid.ColumnFilterMode filterMode;

		DevExpress.XtraGrid.ColumnSortMode sortMode;

		DevExpress.Data.ColumnSortOrder sortOrder;

		int sortIndex;

		int visibleIndex;

    /// <summary>
    /// Only whether the column was grouped is kept. The group position is kept in sortIndex
    /// instead.
    /// </summary>
    bool groupIndex;

    Type type;
    


		/// <summary>
		/// Creates a new instance of a ColumnInfo class.
		/// </summary>
		/// <param name="column">The grid column.</param>
    public ColumnInfo(GridColumn column)
    {
      fieldName = column.FieldName;
      width = column.Width;
      this.groupIndex = column.GroupIndex > -1;
      filterInfo = new ColumnFilterInfo(column.FilterInfo.Type, column.FilterInfo.Value, column.FilterInfo.FilterCriteria, column.FilterInfo.DisplayText);
      this.filterMode = column.FilterMode;
      // For grouped columns this holds the group index, otherwise the sort index.
      sortIndex = this.groupIndex ? column.GroupIndex : column.SortIndex;

      this.sortMode = column.SortMode;
      this.sortOrder = column.SortOrder;
      this.visibleIndex = column.VisibleIndex;
      this.type = column.ColumnType;
    }

		/// <summary>
		/// Gets the column name.
		/// </summary>
		public string Name { get { return fieldName; } }
		
		/// <summary>
		/// Gets the column sort index.
		/// </summary>
		public int SortIndex
		{
			get { return sortIndex; }
		}

		/// <summary>
		/// Gets or sets the column visible index.
		/// </summary>
		public int VisibleIndex
		{
			get { return visibleIndex; }
			set { visibleIndex = value; }
		}

		/// <summary>
		/// Gets the column data type.
		/// </summary>
		public Type ColumnType
		{
			get { return type; }
		}

    #region methods
    
    /// <summary>
    /// Updates column fields from the saved data.
    /// </summary>
    /// <param name="column">The grid column to update.</param>
    public bool Update(GridColumn column)
    {
      return Update(column, false);
    }

		/// <summary>
		/// Updates column fields from the saved data.
		/// </summary>
		/// <param name="column">The grid column to update.</param>
		/// <param name="ignoreVisibleIndex">If true, the column visible index will not be saved.</param>
		public bool Update(GridColumn column, bool ignoreVisibleIndex)
		{
      return Update(column, ignoreVisibleIndex, false);
    }


		/// <summary>
		/// Updates column fields from the saved data.
		/// </summary>
		/// <param name="column">The grid column to update.</param>
		/// <param name="ignoreVisibleIndex">If true, the column visible index will not be saved.</param>
		public bool Update(GridColumn column, bool ignoreVisibleIndex, bool ignoreGroupIndex)
		{
			// Returns false and changes nothing when the saved info belongs to a different field.
			if (column.FieldName != fieldName) return false; // saved info for this column not found

      column.Width = width;

      if (!ignoreGroupIndex && groupIndex)
      {
        // Group() is called on every update where grouping is not ignored, and it does not restore
        // the group position.
        column.Group();
      }

			if (column.OptionsFilter.AllowFilter)
			{
				if (filterInfo != null) column.FilterInfo = filterInfo;
        // The filter is applied only once. Later updates keep the column's current FilterInfo.
        filterInfo = null;//so that will not be used on successive update
				if (column.FilterMode != filterMode) column.FilterMode = filterMode;
			}
			else if (column.FilterInfo != null) column.FilterInfo = null;

			if (column.OptionsColumn.AllowSort != DevExpress.Utils.DefaultBoolean.False)
			{
				column.SortMode = sortMode;
				column.SortOrder = sortOrder;
			}

			if (!ignoreVisibleIndex) column.VisibleIndex = visibleIndex;

      return true;
		}

		public bool EqualsTo(ColumnInfo columnInfo, bool ignoreVisibleIndex)
		{
			bool res = (columnInfo.fieldName == fieldName &&
				columnInfo.width == width &&
        columnInfo.groupIndex == groupIndex &&
				columnInfo.filterMode == filterMode &&
				columnInfo.sortIndex == sortIndex &&
				columnInfo.sortMode == sortMode &&
				columnInfo.sortOrder == sortOrder &&
				(ignoreVisibleIndex || columnInfo.visibleIndex == visibleIndex) &&
        columnInfo.type == type);

			if (res)
			{
				if ((filterInfo != null) && (columnInfo.filterInfo != null))
				{
					res = columnInfo.filterInfo.Equals(filterInfo);
				}
				else
				{
					// When one or both filters are null, the two infos are equal only if both are
					// null.
					res = (object.ReferenceEquals(filterInfo,columnInfo.filterInfo));
				}
			}

			return res;
		}

		public override string ToString()
		{
      return Name + " " + VisibleIndex;
		}
		#endregion 
	}
}
