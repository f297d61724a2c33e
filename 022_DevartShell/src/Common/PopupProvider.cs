namespace Devart.Shell.Common
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;

  /// <summary>
  /// Describes base functionality to show the popup commands, using for editor controls.
  /// </summary>
  public class PopupProvider : CommandTargetHelper, IPopupProvider
  {
    /// <summary>
    /// Keyed by the parent ICommand. Top-level entries use string.Empty as the key.
    /// </summary>
    private Dictionary<object, List<CommandInfo>> commandsInfo;
    private bool initialized;
    private string commandGroup;
    private string commandPrefix;

    /// <summary>
    /// Initializes a new instance of the <see cref="PopupProvider"/> class.
    /// </summary>
    public PopupProvider()
      : base()
    {
      this.commandsInfo = new Dictionary<object, List<CommandInfo>>(1);
    }

    /// <summary>
    /// Gets or sets the name of the command group.
    /// </summary>
    /// <value>The name of the command group.</value>
    public string CommandGroup
    {
      get { return this.commandGroup; }
      set { this.commandGroup = value; }
    }

    /// <summary>
    /// Gets or sets the name prefix for commands of the command group.
    /// </summary>
    public string CommandPrefix
    {
      get { return this.commandPrefix; }
      set { this.commandPrefix = value; }
    }

    /// <summary>
    /// Initializes the popup provider to contain specified command group.
    /// </summary>
    /// <param name="commandGroup">The name of the command group.</param>
    /// <param name="commandPrefix">The name prefix for commands of the command group.</param>
    protected virtual void Initialize(string commandGroup, string commandPrefix)
    {
      this.CommandGroup = commandGroup;
      this.CommandPrefix = commandPrefix;
    }

    /// <summary>
    /// Registers the command info for the command inside a group.
    /// </summary>
    /// <param name="commandName">The name of the command.</param>
    /// <param name="commandGroup">The name of the command group.</param>
    /// <param name="parentCommandName">The name of the parent command or null.</param>
    /// <param name="parentCommandGroup">The name of the command group for parent command or null.</param>
    /// <param name="position">The command index in the command group.</param>
    /// <param name="controlType">Represents the control type of group item.</param>
    protected void RegisterCommandInfo(string commandName, string commandGroup, string parentCommandName, string parentCommandGroup, int position, CommandBarControlType controlType)
    {
      this.RegisterCommandInfo(commandName, commandGroup, parentCommandName, parentCommandGroup, position, controlType, false);
    }

    /// <summary>
    /// Throws MessageException when the parent or the command can't be found. With
    /// complexRegistration, a command that has a parent is also listed at top level.
    /// </summary>
    protected void RegisterCommandInfo(string commandName, string commandGroup, string parentCommandName, string parentCommandGroup, int position, CommandBarControlType controlType, bool complexRegistration)
    {
      // string.Empty is the key for commands that have no parent.
      object parent = string.Empty;
      if (parentCommandName != null)
      {
        parent = ServiceManager.Commands.FindCommand(parentCommandName, parentCommandGroup);
        if (parent == null)
          throw new MessageException(string.Format(CultureInfo.InvariantCulture, "Cannot find command '{0}' in the group '{1}'", parentCommandName, parentCommandGroup));
      }

      ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
      if (command == null)
        throw new MessageException(string.Format(CultureInfo.InvariantCulture, "Cannot find command '{0}' in the group '{1}'", commandName, commandGroup));

      CommandInfo info = new CommandInfo(command, position, controlType);
      this.AddCommandInfo(info, parent);

      // A top-level command is already stored under string.Empty, so it isn't added twice.
      if (complexRegistration && parent is ICommand)
        this.AddCommandInfo(info, string.Empty);
    }

    /// <summary>
    /// Registers the command info for the command inside a group.
    /// </summary>
    /// <param name="commandName">The name of the command.</param>
    /// <param name="commandGroup">The name of the command group.</param>
    /// <param name="position">The command index in the command group.</param>
    /// <param name="controlType">Represents the control type of group item.</param>
    protected void RegisterCommandInfo(string commandName, string commandGroup, int position, CommandBarControlType controlType)
    {
      this.RegisterCommandInfo(commandName, commandGroup, null, null, position, controlType, false);
    }

    /// <summary>
    /// Checks the visibility of command.
    /// </summary>
    /// <param name="info">Holds information about a specified command.</param>
    /// <param name="objectItem">The instance of specified object.</param>
    protected virtual bool IsCommandInfoValid(CommandInfo info, object objectItem, ICommand command)
    {
      //// The default implementation.
      return true;
    }

    /// <summary>
    /// Runs Initialize lazily, only once. The flag is set first so calls made from inside
    /// Initialize don't start it again.
    /// </summary>
    private void CheckInitialized()
    {
      if (!this.initialized)
      {
        this.initialized = true;
        this.Initialize(this.CommandGroup, this.CommandPrefix);
      }
    }

    /// <summary>
    /// Commands are kept in registration order. Registering the same command twice lists it twice.
    /// </summary>
    private void AddCommandInfo(CommandInfo command, object parent)
    {
      List<CommandInfo> infos = null;
      if (this.commandsInfo.ContainsKey(parent))
        infos = this.commandsInfo[parent];
      if (infos == null)
        infos = new List<CommandInfo>();
      infos.Add(command);
      this.commandsInfo[parent] = infos;
    }

    /// <summary>
    /// Creates and initializes a Popup Commands for current context.
    /// </summary>
    /// <param name="item">The instance of any <see cref="Object"/>.</param>
    /// <param name="command">The parent command</param>
    /// <returns>A list of PopupCommandInfo class instances.</returns>
    public virtual IList<CommandInfo> GetPopupCommands(object item, ICommand command)
    {
      this.CheckInitialized();

      object parent = string.Empty;
      if (command != null)
        parent = command;

      List<CommandInfo> result = null;
      List<CommandInfo> infos = null;
      if (this.commandsInfo.ContainsKey(parent))
        infos = this.commandsInfo[parent];

      if (infos != null)
      {
        result = new List<CommandInfo>(infos.Count);
        foreach (CommandInfo c in infos)
        {
          if (this.IsCommandInfoValid(c, item, command))
            result.Add(c);
        }
      }
      return result;
    }

    public CommandStatus UpdateCommand(string commandName, string commandGroup, object instance)
    {
      // The result is UnknownGroup when the command isn't found.
      CommandStatus commandStatus = CommandStatus.UnknownGroup;

      ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
      if (command != null)
        commandStatus = this.UpdateCommand(command, instance);
      return commandStatus;
    }

    public CommandStatus InvokeCommand(string commandName, string commandGroup, object instance)
    {
      CommandStatus commandStatus = CommandStatus.UnknownGroup;

      ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
      if (command != null)
        commandStatus = this.InvokeCommand(command, instance);
      return commandStatus;
    }

    public override CommandStatus UpdateCommand(ICommand command, object instance)
    {
      // Makes sure registrations exist before the base class handles the command.
      this.CheckInitialized();
      return base.UpdateCommand(command, instance);
    }

    public override CommandStatus InvokeCommand(ICommand command, object instance)
    {
      this.CheckInitialized();
      return base.InvokeCommand(command, instance);
    }
  }
}
