/*
 * Defines the hotkey model. The manager service holds the active scheme, all schemes and all
 * contexts, and it raises events on key presses and when the active scheme changes. A scheme is a
 * named set of bindings grouped into tables, one table per context name. Each table entry binds
 * one command to a first key and a second key. Contexts and tables can each point to an inherited
 * parent. Components can supply a scheme as an XML stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
	/// <summary>
	/// Интерфейс менеджера горячих клавиш.
	/// </summary>
	[Guid("366170BF-0C0E-4931-B118-B6EF26D3210B")]
	public interface IShortcutManager : IService
	{
		/// <summary>
		/// Активный контекст.
		/// </summary>
		IShortcutContext ActiveContext { get; }
    /// <summary>
    /// Активная схема (набор горячих клавиш).
    /// </summary>
    IShortcutScheme ActiveScheme { get; set; }
		/// <summary>
		/// Reports whether a command shortcut is being processed at this moment.
		/// </summary>
		bool InCommandShortcutProcessing { get; }
		IShortcutSchemeCollection Schemes { get; }
		IShortcutContextCollection Contexts { get; }
		
		event EventHandler ActiveSchemeChanged;
		event KeyEventHandler KeyDown;
		event KeyEventHandler KeyUp;
	}

	public interface IShortcutContextCollection : ICollection
	{
		IShortcutContext this[string name] { get; }
		IShortcutContext this[int index] { get; }
	}

	public interface IShortcutContext
	{
		string Name { get; }
		string DisplayName { get; }
		/// <summary>
		/// Another context that this context inherits from.
		/// </summary>
		IShortcutContext InheritedContext { get; }
	}

	/// <summary>
	/// Интерфейс набора горячих клавиш.
	/// </summary>
	public interface IShortcutScheme : ICloneable
	{
    string Name { get; }
    string DisplayName { get; }
    IShortcutTableCollection ShortcutTables { get; }
		/// <summary>
		/// Binds a command, given by name and group, to a key pair inside the named context of this
		/// scheme; RemoveCommandShortcut takes the same arguments to undo that binding.
		/// </summary>
		void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
		void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
		/// <summary>
		/// Returns the entries already bound to the given key pair, so a caller can see clashes
		/// before it assigns the keys.
		/// </summary>
		IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey);
		void Save();
    void Load(bool loadDefault);
    void Unload();
	}

	public interface IShortcutSchemeCollection : ICollection
	{
    IShortcutScheme this[string name] { get; }
    IShortcutScheme this[int index] { get; }
    IShortcutScheme Add(string name, string displayName, string type);

    /// <summary>
    /// Overload that builds the new scheme from an existing scheme.
    /// </summary>
    IShortcutScheme Add(string name, string displayName, string type, IShortcutScheme originalScheme);
    void Remove(IShortcutScheme shortcutScheme);
	}
	
	public interface IShortcutSchemeComponent
	{
		/// <summary>
    /// Получает схему (набор горячих клавиш).
		/// </summary>
		/// <returns>Входной поток в формате xml.</returns>
    Stream GetScheme();
	}

	public interface IShortcutTableCollection : ICollection
	{
		IShortcutTable this[int index] { get; }
		/// <summary>
		/// Looks up the table for one context by its name; Add creates a table for a context.
		/// </summary>
		IShortcutTable this[string contextName] { get; }
		IShortcutTable Add(string context);
		void Remove(IShortcutTable table);
	}

	public interface IShortcutTable : ICollection
	{
		IShortcutTableEntry this[int index] { get; }
		string ContextName { get; }
		/// <summary>
		/// The table that this table inherits from.
		/// </summary>
		IShortcutTable InheritedTable { get; }
		IShortcutScheme Scheme { get; }
		/// <summary>
		/// Entries can be found either by key pair or by command.
		/// </summary>
		IShortcutTableEntry FindEntry(Shortcut firstKey, Shortcut secondKey);
		IShortcutTableEntry FindEntry(ICommand command);
	}

	public interface IShortcutTableEntry
	{
    /// <summary>
    /// Команда.
    /// </summary>
    ICommand Command { get; }
		/// <summary>
    /// Первая клавиша сочетания клавиш для команды.
		/// </summary>
		Shortcut FirstKey { get; }
    /// <summary>
    /// Вторая клавиша сочетания клавиш для команды.
    /// </summary>
    Shortcut SecondKey { get; }
    /// <summary>
    /// Таблица.
    /// </summary>
    IShortcutTable Table { get; }
	}
}
