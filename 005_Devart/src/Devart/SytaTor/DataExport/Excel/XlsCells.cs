/*
 * In-memory rows of a sheet, plus Merge, which validates a rectangle with
 * MergeArea.CheckMergeValues and registers it on the owning sheet, where overlapping an existing
 * area throws.
 */
using System.Collections.Generic;
namespace Devart.SytaTor.DataExport.Excel
{
    public class XlsCells : List<XlsRowCollection>
    {
        private Sheet _parentSheet;

        internal XlsCells(Sheet sheet)
        {
            _parentSheet = sheet;
        }

        public void Merge(int rowMin, int rowMax, int colMin, int colMax)
        {
            MergeArea.CheckMergeValues(rowMin, rowMax, colMin, colMax);
            _parentSheet.AddMergeArea(new MergeArea(rowMin, rowMax, colMin, colMax));
        }
    }
}
