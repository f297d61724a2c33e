using System.Windows.Forms;

namespace Devart.Shell.Common
{
  /// <summary>Base of the option and tool-window views of parts 005, 012, 013: a user control.</summary>
  public class ViewBase : UserControl
  {
  }
}
