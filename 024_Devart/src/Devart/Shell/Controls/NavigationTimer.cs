/*
 * A Windows Forms timer created inside a container that carries one NavigationHistoryItem; the
 * property stores and returns the value unchecked.
 */
namespace Devart.Shell.Controls
{
  internal class NavigationTimer : System.Windows.Forms.Timer
  {
    public NavigationTimer(System.ComponentModel.IContainer container)
      : base(container)
    {
    }

    public NavigationHistoryItem NavigationItem
    {
      get
      {
        return this.navigationItem;
      }
      set
      {
        this.navigationItem = value;
      }
    }

    private NavigationHistoryItem navigationItem;
  }
}
