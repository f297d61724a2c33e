/*
 * Gathers shortcut contexts from exports when it is loaded and answers lookups of contexts by name
 * or by index, with names compared without regard to case. The active scheme has no tables, so a
 * context's table in it is null, its conflict list is empty and its editing calls throw. The key
 * events have empty accessors, so handlers added to them are not kept and never run. Key
 * processing itself throws. Unloading drops the contexts and the external target but keeps the
 * active scheme.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// The shell's shortcuts: the contexts that [ShortcutContext] classes export (found with MEF, kept where their
  /// feature is available), and the active scheme, whose tables hold the shortcuts of each context. No scheme's
  /// definitions are among the parts here, so the active scheme ("Default") has no tables and no command has a
  /// shortcut. The command target that keys go to while a popup editor is open is kept as ExternalTarget.
  /// </summary>
  public sealed class ShortcutManager : IShortcutManager, IKeyboardProcessor
  {
    private readonly ContextCollection contexts = new ContextCollection();

    public IShortcutContext ActiveContext => null;

    public IShortcutScheme ActiveScheme { get; set; } = new Scheme("Default");

    public bool InCommandShortcutProcessing => false;

    public IShortcutSchemeCollection Schemes => throw new NotSupportedException("No part here lists or adds shortcut schemes.");

    public IShortcutContextCollection Contexts => contexts;

    public ICommandTarget ExternalTarget { get; set; }

    public event EventHandler ActiveSchemeChanged { add { } remove { } }

    public event KeyEventHandler KeyDown { add { } remove { } }

    public event KeyEventHandler KeyUp { add { } remove { } }

    public void Load()
    {
      foreach (MefService.ExportDefinitionInfo export in ServiceManager.GetService<IMefService>().GetExports<IShortcutContextComponent>().OfType<MefService.ExportDefinitionInfo>())
      {
        string id = export.GetProperty<string>("Id");
        // The first export for an id wins: later exports with the same id, in any case, are
        // skipped, as are exports with no id or whose feature is unavailable.
        if (id != null && contexts[id] == null && ServiceManager.Features.IsAvailable(export.GetProperty<string>("Feature")))
          contexts.Items.Add(new Context(contexts, id, export.GetProperty<string>("Name"), export.GetProperty<Type>("Resource"), export.GetProperty<string>("Inherits")));
      }
    }

    public void Unload()
    {
      contexts.Items.Clear();
      ExternalTarget = null;
    }

    public bool ProcessKey(int vkCode, int scanCode, ICommandTarget target = null) => throw new NotSupportedException("The shell reads no keys itself; the host does.");

    private sealed class Context : IShortcutContext
    {
      /// <summary>
      /// The collection this context belongs to, used to find its inherited context by name.
      /// </summary>
      private readonly ContextCollection owner;
      private readonly string displayName;
      private readonly Type resource;
      private readonly string inherits;

      public Context(ContextCollection owner, string name, string displayName, Type resource, string inherits)
      {
        this.owner = owner;
        Name = name;
        this.displayName = displayName;
        this.resource = resource;
        this.inherits = inherits;
      }

      public string Name { get; }

      /// <summary>
      /// The resource string is used when both a resource type and a display name are given,
      /// otherwise the display name, and otherwise the id.
      /// </summary>
      public string DisplayName => resource == null || displayName == null ? displayName ?? Name : StringResourceAttribute.GetValue(resource, displayName);

      /// <summary>
      /// The inherited context is looked up on each read, so it is found even when its export was
      /// loaded after this one; the result is null when no context is named or the named one was
      /// not loaded.
      /// </summary>
      public IShortcutContext InheritedContext => inherits == null ? null : owner[inherits];
    }

    private sealed class ContextCollection : IShortcutContextCollection
    {
      /// <summary>
      /// Filled directly by Load and cleared by Unload; the collection interface itself offers no
      /// way to add contexts.
      /// </summary>
      public readonly List<IShortcutContext> Items = new List<IShortcutContext>();

      public IShortcutContext this[string name] => Items.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

      public IShortcutContext this[int index] => Items[index];

      public int Count => Items.Count;

      /// <summary>
      /// The list itself serves as the lock object, and the collection reports that it is not
      /// synchronized.
      /// </summary>
      public object SyncRoot => Items;

      public bool IsSynchronized => false;

      public void CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);

      public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>A scheme with no shortcut tables: a context's table is null, as for a context the scheme doesn't bind.</summary>
    private sealed class Scheme : IShortcutScheme, IShortcutTableCollection
    {
      public Scheme(string name)
      {
        Name = name;
      }

      public string Name { get; }

      public string DisplayName => Name;

      public IShortcutTableCollection ShortcutTables => this;

      /// <summary>
      /// With no tables, every index is out of range.
      /// </summary>
      public IShortcutTable this[int index] => throw new ArgumentOutOfRangeException(nameof(index));

      /// <summary>
      /// Null tells a caller that the scheme holds no table for that context.
      /// </summary>
      public IShortcutTable this[string contextName] => null;

      public int Count => 0;

      public object SyncRoot => this;

      public bool IsSynchronized => false;

      public void CopyTo(Array array, int index)
      {
      }

      public IEnumerator GetEnumerator() => Enumerable.Empty<IShortcutTable>().GetEnumerator();

      public IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey) => new IShortcutTableEntry[0];

      /// <summary>
      /// The name is all a scheme holds, so a clone with the same name is equivalent.
      /// </summary>
      public object Clone() => new Scheme(Name);

      public IShortcutTable Add(string context) => throw new NotSupportedException("No part here edits shortcuts.");

      public void Remove(IShortcutTable table) => throw new NotSupportedException("No part here edits shortcuts.");

      public void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey) => throw new NotSupportedException("No part here edits shortcuts.");

      public void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey) => throw new NotSupportedException("No part here edits shortcuts.");

      /// <summary>
      /// Saving and loading have nothing to write or read, since the scheme holds no tables.
      /// </summary>
      public void Save()
      {
      }

      public void Load(bool loadDefault)
      {
      }

      public void Unload()
      {
      }
    }
  }
}
