/*
 * Builds a grid preview the same way as its base loader, then stores the data bounds detected for
 * the Excel sheet on the preview table under "DetectedDataBounds". The value is copied from the
 * reader's cached sheet when there is one; otherwise Rectangle.Empty is stored, so readers of the
 * table can rely on the property being present.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using Devart.SytaTor.DataImport;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
    class ExcelPreviewLoader : GridPreviewLoader
    {
        public ExcelPreviewLoader(IOptionGroup previewOptions, IDataImport import, int rowsCount) :
            base(previewOptions, import, rowsCount)
        {
        }

#region PreviewLoader members
        protected override DataTable LoadGridPreview(IDataReader reader, int rowsCount, Action<CancelEventArgs> cancelCallback)
        {
            DataTable table = base.LoadGridPreview(reader, rowsCount, cancelCallback);

            if (table != null)
            {
                // The cast assumes the reader passed in is an ExcelFileReader; any other reader
                // type throws InvalidCastException here.
                ExcelFileReader excelReader = (ExcelFileReader)(object)reader;
                if (excelReader.CachedSheet != null)
                    table.ExtendedProperties["DetectedDataBounds"] = excelReader.CachedSheet.ExtendedProperties["DetectedDataBounds"];
                else
                    table.ExtendedProperties["DetectedDataBounds"] = Rectangle.Empty;
            }

            return table;
        }
#endregion
    }
}
