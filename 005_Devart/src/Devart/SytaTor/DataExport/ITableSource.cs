/*
 * Exposes a DataTable from a source object through its Table property.
 */
using System.Data;

namespace Devart.SytaTor.DataExport
{
    public interface ITableSource
    {
        DataTable Table { get; }
    }
}
