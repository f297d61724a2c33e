using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor
{
  /// <summary>
  /// Base of the views a LOB view model shows in the data viewer (text, hex, image, error ...): a control
  /// that takes the viewer's commands; commands no handler takes stay unhandled.
  /// </summary>
  internal class LobViewBase : DevExpress.XtraEditors.XtraUserControl, ICommandTarget
  {
    private readonly CommandTargetHelper commandHelper = new CommandTargetHelper();

    public virtual string ShortcutContext
    {
      get { return null; }
    }

    public virtual void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
    {
      commandHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
    }

    public virtual CommandStatus UpdateCommand(ICommand command, object client)
    {
      return commandHelper.UpdateCommand(command, client);
    }

    public virtual CommandStatus InvokeCommand(ICommand command, object client)
    {
      return commandHelper.InvokeCommand(command, client);
    }
  }
}
