using System.Windows.Forms;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration.Interop.UI.VSIntegration.Editors
{
  /// <summary>
  /// The host's results control of a query window (SSMS's DisplaySQLResultsControl), read by name as the grid's other
  /// classes read the host's grid: its grid results page is the panel that holds the query's grids.
  /// </summary>
  public class DisplaySqlResultsControlAdapter
  {
    private readonly object control;

    public DisplaySqlResultsControlAdapter(object control)
    {
      this.control = control;
    }

    public Panel FirstGridPanel => Accessor.Get<Panel>(control, "m_gridResultsPage");
  }
}
