/*
 * Keeps commands in a case-insensitive table keyed by group and name, and maps each command group
 * to the id of the module that handles it. Invoking or updating a command routes it in a fixed
 * order: first the caller's target chain, then the module registered for the command's group,
 * loaded on demand through the module manager. The service's own handlers, inherited from
 * CommandTargetHelper, are asked last. A group must be registered through RegisterCommandGroup
 * before routing can reach its module; otherwise only the caller's chain and the service itself
 * answer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Devart.Shell.Common;

namespace Devart.Shell
{
  /// <summary>
  /// The commands that the modules add, found by name and group and run through the given targets, then the module
  /// that registered the command's group, then the handlers registered on the service itself.
  /// </summary>
  public class CommandService : CommandTargetHelper, ICommandServiceEx
  {
    /// <summary>
    /// Keyed by Key(name, group) and compared ignoring case, so "File\nSave" and "FILE\nsave" are
    /// the same command.
    /// </summary>
    private readonly Dictionary<string, ICommand> commands = new Dictionary<string, ICommand>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Maps a group name to the module id given by RegisterCommandGroup; registering the same group
    /// again replaces the id.
    /// </summary>
    private readonly Dictionary<string, Guid> groups = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

    public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, CommandBehaviour behavior)
    {
      // A command starts enabled unless its behaviour carries the DefaultDisabled flag.
      Command command = new Command(commandName, commandGroup, category, behavior)
      {
        Text = displayText, ToolTip = toolTipText, ImageId = imageId, Enabled = (behavior & CommandBehaviour.DefaultDisabled) == 0
      };
      // Adding a name and group that are already present replaces the stored command, and the old
      // object is no longer found.
      commands[Key(commandName, commandGroup)] = command;
      return command;
    }

    public ICommand FindCommand(string commandName, string commandGroup)
    {
      return commands.TryGetValue(Key(commandName, commandGroup), out ICommand command) ? command : null;
    }

    /// <summary>
    /// Removes by the command's own name and group, so any command object with the same pair
    /// removes the stored one; returns false when none is stored.
    /// </summary>
    public bool RemoveCommand(ICommand command) => commands.Remove(Key(command.Name, command.Group));

    public void RegisterCommandGroup(string commandGroup, Guid moduleId) => groups[commandGroup] = moduleId;

    public CommandStatus InvokeCommand(string commandName, string commandGroup, object instance)
    {
      ICommand command = FindCommand(commandName, commandGroup);
      // When no such command exists, the answer tells whether the group is at least known:
      // Unhandled for a registered group, UnknownGroup otherwise.
      return command == null ? Unknown(commandGroup) : InvokeCommand(command, instance, null);
    }

    public CommandStatus UpdateCommand(string commandName, string commandGroup, object instance)
    {
      ICommand command = FindCommand(commandName, commandGroup);
      return command == null ? Unknown(commandGroup) : UpdateCommand(command, instance, null);
    }

    public CommandStatus InvokeCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain)
    {
      return Route(command.Group, commandTargetChain, target => target.InvokeCommand(command, instance));
    }

    public CommandStatus UpdateCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain)
    {
      return Route(command.Group, commandTargetChain, target => target.UpdateCommand(command, instance));
    }

    public CommandStatus UpdateCommand(ICommand command, IList<ICommandTargetItem> commandTargetChain)
    {
      // A null item list gives a null chain, so only the group's module and the service itself are
      // asked.
      return UpdateCommand(command, null, commandTargetChain?.Select(item => item.Instance));
    }

    /// <summary>The module that registered the group (RegisterCommandGroup) handles its commands.</summary>
    public IList<ICommandTargetItem> GetCommandTargetChain(string commandGroup)
    {
      var chain = new List<ICommandTargetItem>();
      // The chain stays empty when the group is null or unregistered, when no module manager is
      // available, or when the loaded module is not a command target.
      if (commandGroup != null && groups.TryGetValue(commandGroup, out Guid moduleId)
        && ServiceManager.TryGetService<IModuleManager>()?.LoadModule(moduleId) is ICommandTarget module)
        chain.Add(new CommandTargetItem(module, CommandTargetType.Module));
      return chain;
    }

    /// <summary>
    /// The first target that handles the command answers; the service's own handlers come last.
    /// </summary>
    private CommandStatus Route(string commandGroup, IEnumerable<ICommandTarget> chain, Func<ICommandTarget, CommandStatus> call)
    {
      // The caller's targets come before the group's module, so they get the first chance to
      // answer.
      IEnumerable<ICommandTarget> targets = (chain ?? Enumerable.Empty<ICommandTarget>()).Concat(GetCommandTargetChain(commandGroup).Select(item => item.Instance));
      // Nulls and the service itself are dropped here because the service is called once at the
      // end. Distinct keeps a target that comes both from the caller and as the group's module
      // from being asked twice.
      foreach (ICommandTarget target in targets.Where(t => t != null && t != this).Distinct())
      {
        CommandStatus status = call(target);
        // Unhandled and UnknownGroup pass the command on to the next target; any other status ends
        // the route.
        if (status != CommandStatus.Unhandled && status != CommandStatus.UnknownGroup)
          return status;
      }
      return call(this);
    }

    private CommandStatus Unknown(string commandGroup) => groups.ContainsKey(commandGroup) ? CommandStatus.Unhandled : CommandStatus.UnknownGroup;

    /// <summary>
    /// For example, name "Save" in group "File" gives "File\nSave", and a null group gives
    /// "\nSave".
    /// </summary>
    private static string Key(string commandName, string commandGroup) => commandGroup + "\n" + commandName;

    private sealed class CommandTargetItem : ICommandTargetItem
    {
      public CommandTargetItem(ICommandTarget instance, CommandTargetType type)
      {
        Instance = instance;
        Type = type;
      }

      public ICommandTarget Instance { get; }

      public CommandTargetType Type { get; }
    }

    /// <summary>A command of the shell; a list command (a drop-down or menu of items) where its handlers fill it.</summary>
    private sealed class Command : IListCommand
    {
      /// <summary>
      /// Filled by handlers through AddItem and emptied by Clear; Items hands out a copied array,
      /// so changes made later do not reach earlier readers.
      /// </summary>
      private readonly List<IListCommandItem> items = new List<IListCommandItem>();

      public Command(string name, string group, string category, CommandBehaviour behaviour)
      {
        Name = name;
        Group = group;
        Category = category;
        Behaviour = behaviour;
        // Commands start visible; whether one starts enabled is set by AddCommand from its
        // behaviour.
        Visible = true;
      }

      public string Name { get; }

      public string Text { get; set; }

      public string ToolTip { get; set; }

      public string Category { get; }

      public string Group { get; }

      public bool Enabled { get; set; }

      public bool Checked { get; set; }

      public bool Latched { get; set; }

      public bool Visible { get; set; }

      public int ImageId { get; set; }

      /// <summary>
      /// Resolved from the image repository on every read; a negative ImageId, or no repository,
      /// gives null.
      /// </summary>
      public Image Image => ImageId < 0 ? null : ServiceManager.TryGetService<IImageRepository>()?.GetImage(ImageId);

      public CommandBehaviour Behaviour { get; }

      public IList<ICommandBarControl> Controls { get; } = new List<ICommandBarControl>();

      /// <summary>
      /// -1 means no item is selected.
      /// </summary>
      public int SelectedIndex { get; set; } = -1;

      public bool FillItems { get; set; }

      public IListCommandItem[] Items => items.ToArray();

      public string HighlightItem { get; set; }

      public IImageCollection ImageList { get; set; }

      public void AddItem(string text, int imageIndex = -1) => items.Add(new ListItem { Text = text, ImageIndex = imageIndex });

      public void Clear() => items.Clear();
    }

    private sealed class ListItem : IListCommandItem
    {
      public string Text { get; set; }

      public int ImageIndex { get; set; }
    }
  }
}
