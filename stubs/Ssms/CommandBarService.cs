// Stand-in for the host (SSMS): its command bars and context menus, for runs and tests here. A menu or
// popup bar is a ContextMenuStrip, a toolbar a ToolStrip; each item runs its command through the
// program's command service. The host's own menus that the program adds to (e.g. CRViewMenu) are made
// on first use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;

namespace Ssms
{
  /// <summary>
  /// Command bars by name, their items ordered by position, and the popup providers by object type.
  /// </summary>
  public sealed class CommandBarService : ICommandBarService
  {
    private readonly Dictionary<string, CommandBar> bars = new Dictionary<string, CommandBar>(StringComparer.OrdinalIgnoreCase);
    private readonly List<CommandBar> barList = new List<CommandBar>();
    private readonly Dictionary<Type, IPopupProvider> popupProviders = new Dictionary<Type, IPopupProvider>();
    private ToolStripDropDown visiblePopup;

    public ICommandBar this[int index] => barList[index];

    public ICommandBar this[string name] => bars.TryGetValue(name, out CommandBar bar) ? bar : null;

    public int Count => barList.Count;

    public object SyncRoot => barList;

    public bool IsSynchronized => false;

    public bool PopupMenuVisible => visiblePopup != null && visiblePopup.Visible;

    public void Load()
    {
    }

    public void Unload()
    {
      foreach (CommandBar bar in barList)
        bar.Strip.Dispose();
      bars.Clear();
      barList.Clear();
    }

    /// <summary>
    /// A bar with a parent is shown as a submenu of it at the given position.
    /// </summary>
    public void AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position,
                              bool defaultVisible, string commandName, string commandGroup, Guid id)
    {
      CommandBar bar = GetOrAddBar(name, type);
      bar.DisplayName = displayName;
      bar.ParentName = parentName;
      bar.Id = id;
      bar.Visible = defaultVisible;
      if (string.IsNullOrEmpty(parentName))
        return;
      ToolStripMenuItem item = new ToolStripMenuItem(displayName) { DropDown = (ToolStripDropDown)bar.Strip };
      GetOrAddBar(parentName, CommandBarType.Popup).Insert(item, position, commandName, commandGroup);
    }

    public void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName,
                              int position, string attachedCommandBar)
    {
      CommandBar bar = GetOrAddBar(commandBarName, CommandBarType.Popup);
      ToolStripItem item = CreateItem(bar, commandName, commandGroup, true);
      if (!string.IsNullOrEmpty(attachedCommandBar) && item is ToolStripMenuItem menuItem)
        menuItem.DropDown = (ToolStripDropDown)GetOrAddBar(attachedCommandBar, CommandBarType.Popup).Strip;
      bar.Insert(item, position, commandName, commandGroup);
    }

    public void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName,
                              int position, CommandBarItemFlags flags)
    {
      CommandBar bar = GetOrAddBar(commandBarName, CommandBarType.Popup);
      bar.Insert(CreateItem(bar, commandName, commandGroup, (flags & CommandBarItemFlags.ShowCaption) != 0), position, commandName, commandGroup);
    }

    /// <summary>
    /// Choosing an entry runs the command with the chosen text.
    /// </summary>
    public void AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup, string commandBarName,
                               int position, int width, bool showCaption)
    {
      ToolStripComboBox comboBox = new ToolStripComboBox(commandName) { Width = width };
      comboBox.SelectedIndexChanged += (sender, e) => ServiceManager.Commands.InvokeCommand(commandName, commandGroup, comboBox.Text);
      GetOrAddBar(commandBarName, CommandBarType.ToolBar).Insert(comboBox, position, commandName, commandGroup);
    }

    public void ShowPopup(string popupMenuBarName, Point position, ICommandTarget primaryCommandTarget)
    {
      this[popupMenuBarName]?.ShowPopup(position, primaryCommandTarget);
    }

    /// <summary>
    /// Brings every item in line with its command's text, state and visibility.
    /// </summary>
    public void UpdateControls()
    {
      foreach (CommandBar bar in barList)
        bar.Update(null);
    }

    public void RegisterPopupProvider(Type objectType, IPopupProvider provider)
    {
      popupProviders[objectType] = provider;
    }

    /// <summary>
    /// The provider of the type or of its nearest base type.
    /// </summary>
    public IPopupProvider GetPopupProvider(Type objectType)
    {
      for (Type type = objectType; type != null; type = type.BaseType)
      {
        if (popupProviders.TryGetValue(type, out IPopupProvider provider))
          return provider;
      }
      return null;
    }

    /// <summary>
    /// The menu lists the commands the target's popup provider gives for the first object.
    /// </summary>
    public void ShowPopup(Point position, ICollection objects, ICommandTarget primaryCommandTarget)
    {
      object first = objects.Cast<object>().FirstOrDefault();
      IPopupProvider provider = primaryCommandTarget as IPopupProvider ?? (first == null ? null : GetPopupProvider(first.GetType()));
      if (provider == null)
        return;
      ContextMenuStrip menu = new ContextMenuStrip();
      foreach (CommandInfo info in provider.GetPopupCommands(first, null).OrderBy(i => i.Position))
      {
        ICommand command = info.Command;
        UpdateCommand(command, objects, primaryCommandTarget);
        if (!command.Visible)
          continue;
        ToolStripMenuItem item = new ToolStripMenuItem(command.Text, command.Image) { Enabled = command.Enabled, Checked = command.Checked };
        item.Click += (sender, e) => InvokeCommand(command, objects, primaryCommandTarget);
        menu.Items.Add(item);
      }
      menu.Closed += (sender, e) => visiblePopup = null;
      visiblePopup = menu;
      menu.Show(position);
    }

    public CommandStatus UpdateCommand(ICommand command, ICollection objects, ICommandTarget primaryCommandTarget)
    {
      return ServiceManager.Commands.UpdateCommand(command, objects, Chain(primaryCommandTarget, command.Group));
    }

    public CommandStatus InvokeCommand(ICommand command, ICollection objects, ICommandTarget primaryCommandTarget)
    {
      return ServiceManager.Commands.InvokeCommand(command, objects, Chain(primaryCommandTarget, command.Group));
    }

    public void CopyTo(Array array, int index) => ((ICollection)barList).CopyTo(array, index);

    public IEnumerator GetEnumerator() => barList.ToArray().GetEnumerator();

    internal void OnPopupShown(ToolStripDropDown popup)
    {
      visiblePopup = popup;
    }

    /// <summary>
    /// The given target first, then the targets the command service chains for the group.
    /// </summary>
    internal static IEnumerable<ICommandTarget> Chain(ICommandTarget target, string commandGroup)
    {
      IEnumerable<ICommandTarget> chain = (ServiceManager.Commands as ICommandServiceEx)?.GetCommandTargetChain(commandGroup)?.Select(i => i.Instance)
        ?? Enumerable.Empty<ICommandTarget>();
      return target == null ? chain : new[] { target }.Concat(chain.Where(t => t != target));
    }

    private CommandBar GetOrAddBar(string name, CommandBarType type)
    {
      if (bars.TryGetValue(name, out CommandBar bar))
        return bar;
      bar = new CommandBar(this, name, type);
      bars.Add(name, bar);
      barList.Add(bar);
      return bar;
    }

    /// <summary>
    /// A menu item on a popup bar, a button on a toolbar; the caption is the command's text.
    /// </summary>
    private static ToolStripItem CreateItem(CommandBar bar, string commandName, string commandGroup, bool showCaption)
    {
      ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
      string text = command?.Text ?? commandName;
      ToolStripItem item = bar.Strip is ToolStripDropDown
        ? new ToolStripMenuItem(text, command?.Image)
        : new ToolStripButton(text, command?.Image) { DisplayStyle = showCaption || command?.Image == null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image };
      item.ToolTipText = command?.ToolTip;
      item.Click += (sender, e) =>
      {
        if (!(item is ToolStripMenuItem menuItem) || !menuItem.HasDropDownItems)
          bar.Invoke(commandName, commandGroup);
      };
      return item;
    }
  }

  /// <summary>
  /// One command bar: its strip and, for each item, the command it runs.
  /// </summary>
  public sealed class CommandBar : ICommandBar
  {
    private readonly CommandBarService service;
    private readonly List<Entry> entries = new List<Entry>();
    private ICommandTarget popupTarget;

    public CommandBar(CommandBarService service, string name, CommandBarType type)
    {
      this.service = service;
      Name = name;
      DisplayName = name;
      Type = type;
      Strip = type == CommandBarType.ToolBar ? new ToolStrip() : new ContextMenuStrip();
      if (Strip is ToolStripDropDown dropDown)
      {
        dropDown.Opening += (sender, e) =>
        {
          Popup?.Invoke(this, EventArgs.Empty);
          Update(popupTarget);
          service.OnPopupShown(dropDown);
        };
        dropDown.Closed += (sender, e) => popupTarget = null;
      }
    }

    public event EventHandler Popup;

    public string Name { get; }

    public string DisplayName { get; set; }

    public Guid Id { get; set; }

    public string ParentName { get; set; }

    public CommandBarType Type { get; }

    public Visibility Visibility { get; set; }

    public bool Visible
    {
      get => Strip.Visible;
      set => Strip.Visible = value && !(Strip is ToolStripDropDown);
    }

    public ToolStrip Strip { get; }

    public ICommandBarControlCollection Controls => throw new NotSupportedException("The host stand-in lists no bar controls.");

    public ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position) => throw new NotSupportedException("The host stand-in adds bar controls through the service.");

    public void RemoveControl(ICommandBarControl control) => throw new NotSupportedException("The host stand-in lists no bar controls.");

    public void Delete()
    {
      Strip.Dispose();
    }

    /// <summary>
    /// Shows the bar as a context menu whose commands go first to the given target.
    /// </summary>
    public void ShowPopup(Point position, ICommandTarget priorCommandTarget)
    {
      if (!(Strip is ToolStripDropDown dropDown))
        return;
      popupTarget = priorCommandTarget;
      dropDown.Show(position);
    }

    internal void Insert(ToolStripItem item, int position, string commandName, string commandGroup)
    {
      int index = entries.TakeWhile(e => e.Position <= position).Count();
      entries.Insert(index, new Entry { Item = item, Position = position, CommandName = commandName, CommandGroup = commandGroup });
      Strip.Items.Insert(index, item);
    }

    internal void Invoke(string commandName, string commandGroup)
    {
      ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
      if (command != null && popupTarget != null)
        ServiceManager.Commands.InvokeCommand(command, null, CommandBarService.Chain(popupTarget, commandGroup));
      else
        ServiceManager.Commands.InvokeCommand(commandName, commandGroup, null);
    }

    internal void Update(ICommandTarget target)
    {
      foreach (Entry entry in entries)
      {
        ICommand command = string.IsNullOrEmpty(entry.CommandName) ? null : ServiceManager.Commands.FindCommand(entry.CommandName, entry.CommandGroup);
        if (command == null || entry.Item is ToolStripComboBox)
          continue;
        if (target == null)
          ServiceManager.Commands.UpdateCommand(entry.CommandName, entry.CommandGroup, null);
        else
          ServiceManager.Commands.UpdateCommand(command, null, CommandBarService.Chain(target, entry.CommandGroup));
        entry.Item.Text = command.Text;
        entry.Item.ToolTipText = command.ToolTip;
        entry.Item.Enabled = command.Enabled;
        entry.Item.Available = command.Visible;
        if (entry.Item is ToolStripMenuItem menuItem)
          menuItem.Checked = command.Checked;
        else if (entry.Item is ToolStripButton button)
          button.Checked = command.Checked;
      }
    }

    private sealed class Entry
    {
      public ToolStripItem Item;
      public int Position;
      public string CommandName;
      public string CommandGroup;
    }
  }
}
