using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// The add-in's context menus in the host (the base of SSMS19/CommandBarService): the popup providers of the object
  /// types, and a menu of the commands that the provider gives, shown over the add-in's own (WinForms) windows.
  /// </summary>
  public abstract class AddinPopupServiceBase : IPopupService
  {
    private readonly Dictionary<Type, IPopupProvider> providers = new Dictionary<Type, IPopupProvider>();
    private ContextMenuStrip menu;

    public bool PopupMenuVisible => menu != null && menu.Visible;

    public void RegisterPopupProvider(Type objectType, IPopupProvider provider) => providers[objectType] = provider;

    /// <summary>The provider of the type, else of its nearest base type.</summary>
    public IPopupProvider GetPopupProvider(Type objectType)
    {
      IPopupProvider provider = null;
      for (Type type = objectType; type != null && !providers.TryGetValue(type, out provider); type = type.BaseType)
      {
      }
      return provider;
    }

    public void ShowPopup(Point position, ICollection objects, ICommandTarget primaryCommandTarget)
    {
      object item = objects?.Cast<object>().FirstOrDefault();
      IPopupProvider provider = primaryCommandTarget as IPopupProvider ?? (item == null ? null : GetPopupProvider(item.GetType()));
      if (provider == null)
        return;
      ContextMenuStrip strip = new ContextMenuStrip();
      foreach (ICommand command in provider.GetPopupCommands(item, null).OrderBy(i => i.Position).Select(i => i.Command))
      {
        UpdateCommand(command, objects, primaryCommandTarget);
        if (command.Visible)
          strip.Items.Add(new ToolStripMenuItem(command.Text, command.Image, (sender, e) => InvokeCommand(command, objects, primaryCommandTarget))
          {
            Enabled = command.Enabled, Checked = command.Checked
          });
      }
      strip.Closed += (sender, e) => menu = null;
      menu = strip;
      strip.Show(position);
    }

    public CommandStatus UpdateCommand(ICommand command, ICollection objects, ICommandTarget primaryCommandTarget) =>
      ServiceManager.Commands.UpdateCommand(command, objects, Targets(primaryCommandTarget, command.Group));

    public CommandStatus InvokeCommand(ICommand command, ICollection objects, ICommandTarget primaryCommandTarget) =>
      ServiceManager.Commands.InvokeCommand(command, objects, Targets(primaryCommandTarget, command.Group));

    /// <summary>The given target, then those that the command service chains for the command's group.</summary>
    private static IEnumerable<ICommandTarget> Targets(ICommandTarget target, string group)
    {
      IEnumerable<ICommandTarget> chain = ((ServiceManager.Commands as ICommandServiceEx)?.GetCommandTargetChain(group)?.Select(i => i.Instance)
        ?? Enumerable.Empty<ICommandTarget>()).Where(t => t != target);
      return target == null ? chain : chain.Prepend(target);
    }
  }
}
