using System.Windows.Forms;

using Devart.SytaTor.DataExport.Common;

namespace Devart.SytaTor.DataExport.Html
{
    /// <summary>
    /// Provides methods to configure the HTML page options.
    /// </summary>
    public class HtmlPageOptions : ExportOptionGroup
    {
    }
}
