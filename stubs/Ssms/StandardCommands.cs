// Stand-in for the host (SSMS): the host's standard editing commands (group "Standard") that the tool windows' menus
// show and hand to their editors, as SSMS defines them for its own editors.
using Devart.Shell;

namespace Ssms
{
  public static class StandardCommands
  {
    public static void Add()
    {
      ServiceManager.Commands.AddCommand("Copy", "Standard", "Edit", "Copy", "Copy", 0, CommandBehaviour.None);
      ServiceManager.Commands.AddCommand("SelectAll", "Standard", "Edit", "Select All", "Select All", 0, CommandBehaviour.None);
    }
  }
}
