/*
 * Filter editor column that offers string clauses for a column whose type carries a
 * TypeConverterAttribute, searched with inheritance, when the base class would offer only generic
 * clauses.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraGrid.FilterEditor;
namespace Devart.SytaTor
{
	internal class DataGridFilterColumn : GridFilterColumn
	{
		public DataGridFilterColumn(GridColumn column) : base(column)
		{
		}

		public override FilterColumnClauseClass ClauseClass
		{
			get
			{
				FilterColumnClauseClass clauseClass = base.ClauseClass;
				// Every other clause class, and a generic class on a type without that attribute,
				// passes through unchanged.
				if (clauseClass == FilterColumnClauseClass.Generic && ((FilterColumn)this).ColumnType.GetCustomAttributes(typeof(TypeConverterAttribute), true).Length != 0)
				{
					return FilterColumnClauseClass.String;
				}
				return clauseClass;
			}
		}
	}
}
