using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell
{
  /// <summary>
  /// Named UI contexts (text editing, data, debugging ...); a command bar or tool window tied to contexts is
  /// shown while one of them is active. While changes are suspended, visibility is applied when they resume.
  /// </summary>
  public sealed class UIContextsService : IUIContextsService
  {
    private readonly List<UIContext> contexts = new List<UIContext>();
    private bool suspended;

    public IReadOnlyList<IUIContext> ActiveContexts => contexts.Where(c => c.IsActive).ToList();

    public IReadOnlyList<IUIContext> Contexts => contexts;

    public void SetUIContextActive(string contextName, bool active)
    {
      UIContext context = GetContext(contextName);
      if (context.IsActive == active)
        return;
      context.IsActive = active;
      Apply(context);
    }

    /// <summary>
    /// Returns whether changes were suspended before.
    /// </summary>
    public bool SetUIContextChangesSuspense(bool suspended)
    {
      bool was = this.suspended;
      this.suspended = suspended;
      if (was && !suspended)
        contexts.ForEach(Apply);
      return was;
    }

    public void SetCommandBarAutoVisibility(string commandBarName, string contextName)
    {
      UIContext context = GetContext(contextName);
      if (!context.Bars.Contains(commandBarName))
        context.Bars.Add(commandBarName);
      Apply(context);
    }

    public void SetToolWindowAutoVisibility(Guid toolWindowID, string contextName)
    {
      UIContext context = GetContext(contextName);
      if (!context.Windows.Contains(toolWindowID))
        context.Windows.Add(toolWindowID);
      Apply(context);
    }

    public void Load()
    {
    }

    public void Unload()
    {
      contexts.Clear();
    }

    private UIContext GetContext(string name)
    {
      UIContext context = contexts.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
      if (context == null)
        contexts.Add(context = new UIContext(name));
      return context;
    }

    /// <summary>
    /// Shows the context's command bars and tool windows when any context that holds them is active, else hides them.
    /// </summary>
    private void Apply(UIContext context)
    {
      if (suspended)
        return;
      ICommandBarService bars = ServiceManager.TryGetService<ICommandBarService>();
      foreach (string name in context.Bars)
      {
        ICommandBar bar = bars?[name];
        if (bar != null)
          bar.Visible = contexts.Any(c => c.IsActive && c.Bars.Contains(name));
      }
      IWindowService windows = ServiceManager.TryGetService<IWindowService>();
      foreach (Guid id in context.Windows)
      {
        IWindow window = windows?.FindToolWindow(id);
        if (window != null)
          window.Visible = contexts.Any(c => c.IsActive && c.Windows.Contains(id));
      }
    }

    private sealed class UIContext : IUIContext
    {
      public UIContext(string name)
      {
        Name = name;
      }

      public string Name { get; }

      public bool IsActive { get; set; }

      public List<string> Bars { get; } = new List<string>();

      public List<Guid> Windows { get; } = new List<Guid>();

      public IReadOnlyList<string> CommandBars => Bars;

      public IReadOnlyList<Guid> ToolWindows => Windows;
    }
  }
}
