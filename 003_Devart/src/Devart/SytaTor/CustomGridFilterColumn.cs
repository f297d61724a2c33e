/*
 * Changes which group of filter operators a grid column offers in the filter editor, treating
 * generic columns whose type carries a TypeConverter as text columns.
 */
using System.Runtime;
using System.ComponentModel;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.FilterEditor;


namespace Devart.SytaTor
{
  class CustomGridFilterColumn : GridFilterColumn
  {
    public CustomGridFilterColumn(GridColumn gridColumn) : base(gridColumn) { }

    public override FilterColumnClauseClass ClauseClass
    {
      get
      {
        FilterColumnClauseClass clauseClass = base.ClauseClass;
        // Only the Generic class is remapped. The attribute lookup is inherited, so a converter
        // declared on a base type also counts. Every other class passes through unchanged.
        if (clauseClass == FilterColumnClauseClass.Generic && ColumnType.GetCustomAttributes(typeof(TypeConverterAttribute), true).Length != 0)
          return FilterColumnClauseClass.String;
        return clauseClass;
      }
    }
  }
}
