/*
 * Grid preview loader that adds nothing to its base; it only forwards the options, import and row
 * limit.
 */
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Newtonsoft.Json;


namespace Devart.SytaTor.DataImport
{
    class GoogleSheetsPreviewLoader : GridPreviewLoader
    {
        public GoogleSheetsPreviewLoader(IOptionGroup previewOptions, IDataImport import, int rowsCount)
            : base(previewOptions, import, rowsCount)
        {
        }
    }
}
