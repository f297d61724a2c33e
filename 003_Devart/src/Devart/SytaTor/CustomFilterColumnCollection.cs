/*
 * Makes the filter-editor column list of a DataGridView wrap each grid column in a
 * CustomGridFilterColumn instead of the default filter column type.
 */
using System.Runtime;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.FilterEditor;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Filtering;

namespace Devart.SytaTor
{
    class CustomFilterColumnCollection : ViewFilterColumnCollection
    {
        public CustomFilterColumnCollection(DataGridView view) : base(view) { }
        protected override FilterColumn CreateFilterColumn(GridColumn gridColumn)
        {
            return new CustomGridFilterColumn(gridColumn);
        }
    }
}
