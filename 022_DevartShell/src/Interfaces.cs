using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell.LanguageService;

using IServiceProvider = System.IServiceProvider;
using System.IO;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
    /// <summary>
    /// typeof(ICommandService).GUID returns this attribute value, so anything that finds the
    /// service by its interface GUID depends on this exact string.
    /// </summary>
    [Guid("17022581-EE41-4706-8A07-C5812BB3AF62")]
    public interface ICommandService : ICommandTarget
    {
        /// <summary>
        /// Returns the ICommand for a name and group pair, the same pair that the string overloads
        /// of FindCommand, InvokeCommand and UpdateCommand take. behavior is a flag set, so
        /// DefaultDisabled | DynamicText passes 1 + 8 = 9.
        /// </summary>
        ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText,
                            int imageId, CommandBehaviour behavior);

        /// <summary>
        /// Resolves the command by name and group; UnknownGroup (2) is a separate result from
        /// Unhandled (1), so callers can tell an unknown group from a command nobody handled.
        /// </summary>
        CommandStatus InvokeCommand(string commandName, string commandGroup, object instance);

        /// <summary>
        /// Overload taking the command object and an explicit target sequence. Together with the
        /// two-argument InvokeCommand inherited from ICommandTarget, the interface has three
        /// InvokeCommand overloads.
        /// </summary>
        CommandStatus InvokeCommand(ICommand command, object instance,
                                    IEnumerable<ICommandTarget> commandTargetChain);

        /// <summary>
        /// Update counterpart of the string InvokeCommand; it returns the same CommandStatus range.
        /// </summary>
        CommandStatus UpdateCommand(string commandName, string commandGroup, object instance);

        CommandStatus UpdateCommand(ICommand command, object instance,
                                    IEnumerable<ICommandTarget> commandTargetChain);

        /// <summary>
        /// Lookup by the same name and group pair that AddCommand takes.
        /// </summary>
        ICommand FindCommand(string commandName, string commandGroup);

        /// <summary>
        /// Ties a group string, the second half of every command key here, to a module Guid.
        /// </summary>
        void RegisterCommandGroup(string commandGroup, Guid moduleId);

        /// <summary>
        /// Returns a bool for the outcome instead of throwing.
        /// </summary>
        bool RemoveCommand(ICommand command);
    }


    /// <summary>
    /// Adds a typed target list per group. ICommandTarget is already inherited through
    /// ICommandService, so listing it again adds no members.
    /// </summary>
    public interface ICommandServiceEx : ICommandService, ICommandTarget
    {
        /// <summary>
        /// Each ICommandTargetItem pairs a target with its CommandTargetType, so the list carries
        /// what kind of target each entry is as well as its order.
        /// </summary>
        IList<ICommandTargetItem> GetCommandTargetChain(string commandGroup);

        /// <summary>
        /// Unlike the other UpdateCommand overloads this one takes no instance argument. It adds to
        /// the inherited overloads and does not hide them, since the parameter lists differ.
        /// </summary>
        CommandStatus UpdateCommand(ICommand command, IList<ICommandTargetItem> commandTargetChain);
    }


    /// <summary>
    /// Besides its own members, ICollection brings Count and CopyTo, and IPopupService is also
    /// inherited.
    /// </summary>
    [Guid("2DBCC899-2185-4b98-9215-0A7DE9A1402A")]
    public interface ICommandBarService : IService, ICollection, IPopupService
    {
        /// <summary>
        /// Positional access; the string indexer below gives access by bar name.
        /// </summary>
        ICommandBar this[int index]
        {
            get;
        }

        ICommandBar this[string name]
        {
            get;
        }

        /// <summary>
        /// A bar is described by type, internal name, display name, parent bar name, position,
        /// initial visibility and an optional command name and group, plus its own Guid, which
        /// ICommandBar.Id exposes.
        /// </summary>
        void AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position,
                           bool defaultVisible, string commandName, string commandGroup, Guid id);

        /// <summary>
        /// Overload chosen when the last argument is a string: a null literal converts to string
        /// but not to an enum, so AddBarControl(..., null) binds here.
        /// </summary>
        void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName,
                           int position, string attachedCommandBar);

        /// <summary>
        /// Overload chosen for a CommandBarItemFlags value; a literal 0 converts to any enum but
        /// not to string, so AddBarControl(..., 0) binds here with Default.
        /// </summary>
        void AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName,
                           int position, CommandBarItemFlags flags);

        /// <summary>
        /// Combo boxes take a width and a caption flag in place of the attached bar or flags of
        /// AddBarControl.
        /// </summary>
        void AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup, string commandBarName,
                            int position, int width, bool showCaption);

        /// <summary>
        /// Shows a popup bar found by name; the third argument is the target offered first for the
        /// popup's commands.
        /// </summary>
        void ShowPopup(string popupMenuBarName, Point position, ICommandTarget primaryCommandTarget);

        void UpdateControls();
    }


    /// <summary>
    /// A command handler. RegisterCommandHandlers takes two CommandHandler delegates for one name
    /// and group pair, one named for invoke and one for update, and both report back through their
    /// ref status.
    /// </summary>
    public interface ICommandTarget
    {
        /// <summary>
        /// Context string for shortcuts; IDocumentView has a property of the same name and type.
        /// </summary>
        string ShortcutContext { get; }

        void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update);
        CommandStatus UpdateCommand(ICommand command, object instance);
        CommandStatus InvokeCommand(ICommand command, object instance);
    }

    /// <summary>
    /// Element of the list ICommandServiceEx.GetCommandTargetChain returns.
    /// </summary>
    public interface ICommandTargetItem
    {
        ICommandTarget Instance { get; }

        CommandTargetType Type { get; }
    }


    /// <summary>
    /// Mutable display state of one command. Controls lists the bar controls showing it, while
    /// ICommandBarControl.Command points back, so both sides stay reachable.
    /// </summary>
    public interface ICommand
    {
        string Name { get; }

        string Text { get; set; }

        string ToolTip { get; set; }

        string Category { get; }

        string Group { get; }

        /// <summary>
        /// Enabled, Checked, Latched and Visible are settable; their starting values are not set
        /// here, though CommandBehaviour has DefaultDisabled, DefaultInvisible and DefaultChecked
        /// flags with matching names.
        /// </summary>
        bool Enabled { get; set; }

        bool Checked { get; set; }

        bool Latched { get; set; }

        bool Visible { get; set; }

        int ImageId { get; set; }

        Image Image { get; }

        /// <summary>
        /// Read-only; the flags passed to AddCommand, combined with bitwise OR.
        /// </summary>
        CommandBehaviour Behaviour { get; }

        IList<ICommandBarControl> Controls { get; }
    }

    /// <summary>
    /// DefaultText and DefaultToolTip are read-only, next to the settable Text and ToolTip of
    /// ICommand. AddControl and RemoveControl edit the Controls list that ICommand exposes
    /// read-only.
    /// </summary>
    public interface ICommandEx : ICommand
    {
        string DefaultText { get; }

        string DefaultToolTip { get; }

        void AddControl(ICommandBarControl control);

        void RemoveControl(ICommandBarControl control);
    }

    /// <summary>
    /// One menu, toolbar or popup. Name is the key that ICommandBarService's string indexer and
    /// ParentName use, and DisplayName is what is shown.
    /// </summary>
    public interface ICommandBar
    {
        string Name { get; }
        string DisplayName { get; }

        Guid Id { get; }

        string ParentName { get; }

        CommandBarType Type { get; }

        /// <summary>
        /// Both a Visibility value and a bool Visible are settable; how they relate is left to the
        /// implementation.
        /// </summary>
        Visibility Visibility { get; set; }

        bool Visible { get; set; }

        ICommandBarControlCollection Controls { get; }

        /// <summary>
        /// Creates a control for an existing command at the given position and returns it, so the
        /// caller can set Caption, Shortcut and the like afterwards.
        /// </summary>
        ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position);

        void Delete();

        void RemoveControl(ICommandBarControl control);

        /// <summary>
        /// Plain EventHandler with no extra data.
        /// </summary>
        event EventHandler Popup;

        /// <summary>
        /// Same role as ICommandBarService.ShowPopup, but on a bar already in hand instead of one
        /// looked up by name.
        /// </summary>
        void ShowPopup(Point position, ICommandTarget priorCommandTarget);
    }

    /// <summary>
    /// ICollection gives Count and CopyTo; the indexer adds typed access by position.
    /// </summary>
    public interface ICommandBarControlCollection : ICollection
    {
        ICommandBarControl this[int index]
        {
            get;
        }
    }

    /// <summary>
    /// One item on a bar. Command and ParentBar are read-only, so a control stays with the command
    /// and bar it was created for.
    /// </summary>
    public interface ICommandBarControl
    {
        bool CaptionVisible { get; set; }

        string Caption { get; set; }

        ICommand Command { get; }

        bool Enabled { get; set; }

        int Position { get; set; }

        /// <summary>
        /// Settable, so a shortcut can be attached to one control.
        /// </summary>
        IShortcutTableEntry Shortcut { get; set; }

        string ToolTip { get; set; }

        CommandBarControlType Type { get; }

        bool Visible { get; set; }

        ICommandBar ParentBar { get; }
    }

    /// <summary>
    /// List items are plain strings addressed by index; AddItem returns an int for the new item,
    /// and SelectedIndex is the current choice.
    /// </summary>
    public interface ICommandBarListBox : ICommandBarControl
    {
        string this[int index]
        {
            get; set;
        }

        int ItemCount { get; }

        int SelectedIndex { get; set; }

        int Width { get; set; }

        int AddItem(string item);

        void ClearItems();

        void RemoveItem(int index);
    }

    /// <summary>
    /// ICommandBarControl is already inherited through ICommandBarListBox; listing it again adds
    /// nothing. Text and Change are added on top of the list members.
    /// </summary>
    public interface ICommandBarComboBox : ICommandBarListBox, ICommandBarControl
    {
        string Text { get; set; }

        event EventHandler Change;
    }

    #region Command Enums
    /// <summary>
    /// Values 0 to 9 are distinct; Command and Item both equal Button (1), so a switch cannot have
    /// case labels for Button and Command together, and ToString on 1 may return any of the three
    /// names.
    /// </summary>
    public enum CommandBarControlType
    {
        Custom = 0,
        Button = 1,
        ComboBox = 2,
        DropDown = 3,
        MruEdit = 4,
        Popup = 5,
        MruPopup = 6,
        ListPopup = 7,
        FullButtonPopup = 8,
        ImageDropDown = 9,
        // Members the shell controls (024) use.
        Command = Button,
        Item = Button
    }

    /// <summary>
    /// Flag set with one bit in use; Default (0) means no flags.
    /// </summary>
    [Flags]
    public enum CommandBarItemFlags
    {
        Default = 0,
        ShowCaption = 1
    }

    /// <summary>
    /// Context equals Popup (2), Toolbar equals ToolBar (3), and SubMenu equals MenuSubmenu (5).
    /// Values 6 to 8 have no name, so (CommandBarType)7 still compiles and prints as 7.
    /// </summary>
    public enum CommandBarType
    {
        Unknown = 0,
        Menu = 1,
        Popup = 2,
        ToolBar = 3,
        PopupList = 4,
        // Members the shell controls (024) use.
        Context = Popup,
        Toolbar = ToolBar,
        MenuSubmenu = 5,
        SubMenu = MenuSubmenu,
        // Members the parts (003) use.
        CommandBar = 9
    }

    /// <summary>
    /// Each non-zero value is a single bit, from 1 up to 2097152, apart from Hidden, which reuses
    /// DefaultInvisible (2); Default equals None (0). Flags combine, e.g. Check | Persistent = 2048
    /// + 524288 = 526336, and (value &amp; Hidden) != 0 tests the same bit as DefaultInvisible.
    /// </summary>
    [Flags]
    public enum CommandBehaviour
    {
        None = 0,
        DefaultDisabled = 1,
        DefaultInvisible = 2,
        DefaultChecked = 4,
        DynamicText = 8,
        List = 16,
        DynamicImage = 32,
        // Members the shell controls (024) use.
        DefaultLocalBinding = 64,
        Grayed = 128,
        GrayedCheckable = 256,
        ShowAvailabilityOnMenu = 512,
        // Member the program (027) uses.
        RadioCheck = 1024,
        // Members the parts (003, 010-012, 017, 020, 023) use.
        Default = None,
        Hidden = DefaultInvisible,
        Check = 2048,
        Combo = 4096,
        Popup = 8192,
        New = 16384,
        Subscribing = 32768,
        KeyboardEnabled = 65536,
        NoBoldText = 131072,
        RecentlyUsed = 262144,
        Persistent = 524288,
        Favorite = 1048576,
        AlternativeText = 2097152
    }

    /// <summary>
    /// Many names share a value: 0 is Handled, Enabled, Ok, Default, Supported, Processed, Done and
    /// Executed, and 1 is Unhandled, NotSupported, Unsupported, Unprocessed and Ignored.
    /// default(CommandStatus) is 0, so an unset status reads as Handled. Values 4 to 7 have no
    /// name.
    /// </summary>
    public enum CommandStatus
    {
        Handled = 0,
        Unhandled = 1,
        UnknownGroup = 2,
        // Members the shell controls (024) use.
        Current = 3,
        Enabled = Handled,
        Ok = Handled,
        NotSupported = Unhandled,
        // Member the program (027) uses.
        Default = Handled,
        // Members the parts (003, 010, 012, 015, 017) use: other names of the members above, then new ones.
        Supported = Handled,
        Processed = Handled,
        Done = Handled,
        Executed = Handled,
        Unsupported = Unhandled,
        Unprocessed = Unhandled,
        Ignored = Unhandled,
        /// <summary>
        /// None is 8, not 0, so it is not the enum's default value.
        /// </summary>
        None = 8,
        Disabled = 9,
        IndeterminateState = 10,
        Updated = 11
    }

    /// <summary>
    /// Kinds of target a chain entry can be; the default value is ActiveWindow.
    /// </summary>
    public enum CommandTargetType
    {
        ActiveWindow = 0,
        ActiveDocument = 1,
        Module = 2,
        Filter = 3
    }

    /// <summary>
    /// status is passed by ref, so whatever the handler writes is what the caller reads afterwards;
    /// a multicast delegate passes the same variable to each handler, and each one sees what the
    /// previous one left.
    /// </summary>
    public delegate void CommandHandler(ICommand command, ref CommandStatus status, object instance);
    #endregion


    #region Document Interfaces
    /// <summary>
    /// The attribute fixes the GUID that typeof(IDocumentService).GUID returns.
    /// </summary>
    [Guid("4986B08C-C517-4980-8F9F-6A673978EFDC")]
    public interface IDocumentService : IService, ICollection
    {
        /// <summary>
        /// ICollection supplies Count; this indexer gives each open document by position.
        /// </summary>
        IDocument this[int index] { get; } // [] operator overload

        /// <summary>
        /// DocumentEventHandler passes only the document, with no sender argument, unlike
        /// EventHandler.
        /// </summary>
        event DocumentEventHandler DocumentAdded;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> becomes active.
        /// </summary>
        event EventHandler ActiveDocumentChanged;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> is activated.
        /// </summary>
        event DocumentEventHandler DocumentActivated;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> is closing.
        /// </summary>
        event DocumentClosingEventHandler DocumentClosing;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> is closed.
        /// </summary>
        event DocumentEventHandler DocumentClosed;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> is deactivated.
        /// </summary>
        event DocumentEventHandler DocumentDeactivated;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> is saving.
        /// </summary>
        event DocumentSavingEventHandler DocumentSaving;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> is saved.
        /// </summary>
        event DocumentEventHandler DocumentSaved;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> moniker changed.
        /// </summary>
        event DocumentMonikerChangedEventHandler DocumentMonikerChanged;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> content changed (but not document itself).
        /// The event is raised on each character typed or deleted or an undo/redo operation
        /// for <see cref="IDocument"/> that implements <see cref="IChangeTrackingUndoManager"/>,
        /// <see cref="DocumentMonikerChanged"/>, <see cref="DocumentReloaded"/> events are not raised  .
        /// </summary>
        event DocumentEventHandler DocumentChanged;

        /// <summary>
        /// Occurs when <see cref="IDocument"/> is reloaded.
        /// </summary>
        event DocumentEventHandler DocumentReloaded;

        /// <summary>
        /// Settable as well as readable.
        /// </summary>
        IDocument ActiveDocument { get; set; }

        /// <summary>
        /// The shorter overload; the one below adds an isModal flag and has otherwise the same
        /// parameters.
        /// </summary>
        IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding,
                                 IHierarchy hierarchy, INode item);

        IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding,
                                 IHierarchy hierarchy, INode item, bool isModal);

        /// <summary>
        /// Lookup by moniker, the same string CreateDocument takes.
        /// </summary>
        IDocument FindDocument(string moniker);


        /// <summary>
        /// newMoniker lets one call save under a different moniker.
        /// </summary>
        bool SaveDocument(IDocument document, SaveOptions saveOptions, string newMoniker);

        /// <summary>
        /// Takes an ICollection, which has a Count, while CloseDocuments accepts any IEnumerable.
        /// </summary>
        bool SaveDocuments(ICollection<IDocument> documents, SaveOptions saveOptions);

        bool CloseDocument(IDocument document, SaveOptions saveOptions);

        bool CloseDocuments(IEnumerable<IDocument> documents, SaveOptions saveOptions);

        bool IsDocumentViewSupported(Guid factoryId, string moniker, string documentView);

        /// <summary>
        /// The bool argument separates a reload from another change.
        /// </summary>
        void NotifyDocumentChanged(IDocument document, bool reloaded);

        bool IsFileDocument(string moniker);
    }

    public delegate void DocumentEventHandler(IDocument document);

    /// <summary>
    /// cancelClose is a ref flag; handlers on one multicast delegate share the same variable, so a
    /// true set by any of them stays unless a later handler resets it.
    /// </summary>
    public delegate void DocumentClosingEventHandler(IDocument document, ref bool cancelClose);

    public delegate void DocumentMonikerChangedEventHandler(IDocument document, string oldMoniker);

    /// <summary>
    /// saveOptions, targetMoniker and cancelSaving are all ref, so one handler can change the
    /// options, the target or the cancel flag before the save goes on.
    /// </summary>
    public delegate void DocumentSavingEventHandler(IDocument document, ref SaveOptions saveOptions, ref string targetMoniker,
                                                    ref bool cancelSaving);

    /// <summary>
    /// Carries both the new view and oldView, so a handler can compare them without keeping its own
    /// state.
    /// </summary>
    public delegate void DocumentWindowEventHandler(IDocumentWindow window, IDocumentView view, IDocumentView oldView);

    /// <summary>
    /// Read-only apart from Visible; CanShowWhenHidden is a separate read-only flag.
    /// </summary>
    public interface IDocumentView
    {
        string Caption { get; }

        string ToolTip { get; }

        string UIContext { get; }

        string ShortcutContext { get; }

        string Name { get; }

        int ImageId { get; }

        IDocumentViewControl Control { get; }

        bool Visible { get; set; }

        bool CanShowWhenHidden { get; }
    }

    /// <summary>
    /// Views can be fetched by position or by Name.
    /// </summary>
    public interface IDocumentViewCollection : ICollection
    {
        IDocumentView this[int index] { get; } // [] operator overload

        IDocumentView this[string name] { get; } // [] operator overload
    }

    /// <summary>
    /// Disposable; Changed is a plain EventHandler and Modified is settable here.
    /// </summary>
    public interface IDocumentViewControl : IDisposable
    {
        IDocument Document { get; set; }

        bool HasDataToSerialize { get; }

        bool Modified { get; set; }

        void LoadFromXml(XmlReader reader);
        /// <summary>
        /// An optional default binds to the declared type of the call: calls through this interface
        /// pass saveCopy = false when it is omitted, whatever default an implementing class
        /// declares.
        /// </summary>
        void SaveToXml(XmlWriter writer, bool saveCopy = false);

        event EventHandler Changed;
    }

    /// <summary>
    /// Document model: identity (Name, FileName, Moniker), state (IsNew, ReadOnly, Modified, undo),
    /// its views and window, and the On... callbacks raised on it.
    /// </summary>
    public interface IDocument
    {
        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        string Name { get; set; }

        string FileName { get; set; }

        bool IsNew { get; }

        bool ReadOnly { get; set; }

        /// <summary>
        /// Modified is read-only here, while IDocumentViewControl.Modified is settable.
        /// </summary>
        bool Modified { get; }
        bool CanUndo { get; }
        bool CanRedo { get; }

        bool Virtual { get; set; }

        /// <summary>
        /// Typed as object, so callers must cast to a specific undo interface before use.
        /// </summary>
        object UndoManager { get; }

        /// <summary>
        /// A Guid of the kind IDocumentFactoryInfo.Id and the factoryId of CreateDocument carry.
        /// </summary>
        Guid EditorFactoryId { get; set; }

        IEnumerable<string> DocumentContexts { get; }

        string Moniker { get; }

        int ImageId { get; }

        Guid CategoryId { get; }

        INode Item { get; set; }

        IHierarchy Hierarchy { get; set; }

        IDocumentViewCollection Views { get; }

        /// <summary>
        /// A view name string, the same key type the name indexer of IDocumentViewCollection takes.
        /// </summary>
        string InitialView { get; }

        IDocumentWindow Window { get; set; }

        void OnActivate();

        /// <summary>
        /// cancel is ref, so the document can set it before the active view changes.
        /// </summary>
        void OnActiveViewChanging(IDocumentView view, ref bool cancel);

        void OnActiveViewChanged(IDocumentView view);

        /// <summary>
        /// saveOptions is ref, so the document can change them while closing.
        /// </summary>
        void OnClosing(ref SaveOptions saveOptions);

        void OnClose();

        void OpenView(IDocumentView view);

        /// <summary>
        /// Maps one view name string to another.
        /// </summary>
        string MapLogicalView(string viewName);

        void Reload(string moniker);
        void Load(string moniker);
        void Save();
        void Redo();
        void Undo();

        /// <summary>
        /// Occurs when <see cref="IDocument"/> category has been changed.
        /// </summary>
        event EventHandler CategoryChanged;
    }

    /// <summary>
    /// Besides its own members it combines IWindow, IDisposable and ISelectedObjectsContainer.
    /// Document, Hierarchy and Item are read-only, so a window stays with one document.
    /// </summary>
    public interface IDocumentWindow : IWindow, IDisposable, ISelectedObjectsContainer
    {
        IDocument Document { get; }

        /// <summary>
        /// Settable; OpenView, CloseView and SwapViews also act on the window's views.
        /// </summary>
        IDocumentView ActiveView { get; set; }

        IHierarchy Hierarchy { get; }

        INode Item { get; }

        void OpenView(IDocumentView view);

        void CloseView(IDocumentView view);

        void SwapViews();

        void OnDocumentStateChanged();

        void OnDocumentClosed();
    }

    /// <summary>
    /// Descriptor of a factory: its Guid, name and the extensions it declares.
    /// </summary>
    public interface IDocumentFactoryInfo
    {
        Guid Id { get; }

        string Name { get; }

        IEnumerable<IFactoryExtension> Extensions { get; }

    }

    /// <summary>
    /// Flag set with one member, All = 1.
    /// </summary>
    [Flags]
    public enum FilterUsages
    {
        All = 1
    }

    public interface IDocumentFactoryProvider
    {
        IDocumentFactory GetFactory(Guid factoryId);

        /// <summary>
        /// Filters factories for a moniker and can leave out the universal ones; the parameterless
        /// overload takes no filter.
        /// </summary>
        IEnumerable<IDocumentFactoryInfo> GetFactoryList(string moniker, bool excludeUniversalFactories);

        IEnumerable<IDocumentFactoryInfo> GetFactoryList();

        /// <summary>
        /// Returns a non-generic ICollection; the mask is a FilterUsages flag set.
        /// </summary>
        ICollection GetFactoryDialogFilters(Guid factoryId, FilterUsages usageMask);
    }
    /// <summary>
    /// CreateDocData returns an IPropertyProvider, the same type CreateDocument takes as docData.
    /// </summary>
    public interface IDocumentFactory
    {
        IPropertyProvider CreateDocData();

        bool IsDocumentViewSupported(string moniker, string view);

        /// <summary>
        /// Type here is System.Type.
        /// </summary>
        Type GetDocumentType(string moniker);

        /// <summary>
        /// view is ref, so the factory can replace the requested view name and the caller gets the
        /// new string back.
        /// </summary>
        IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding,
            IHierarchy hierarchy, INode item, IPropertyProvider docData);
        IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding,
            IHierarchy hierarchy, INode item, IPropertyProvider docData, bool isModal);
    }

    /// <summary>
    /// Provides access to the services related to a <see cref="IDockPanel"/>.
    /// </summary>
    public interface IDockingManager
    {
        /// <summary>
        /// Two overloads: a screen point or a DockingSide.
        /// </summary>
        IDockPanel AddPanel(Point location);

        /// <summary>
        /// DockingSide numbers are Float 0, Top 1, Bottom 2, Left 3, Right 4 and Fill 5, so
        /// default(DockingSide) is Float.
        /// </summary>
        IDockPanel AddPanel(DockingSide location);

        void RemovePanel(IDockPanel dockPanel);
    }

    /// <summary>
    /// Specifies style for docking a <see cref="IDockPanel"/>.
    /// </summary>
    public enum DockingSide
    {
        /// <summary>
        /// The <see cref="IDockPanel"/> is floating.
        /// </summary>
        Float = 0,
        /// <summary>
        /// The <see cref="IDockPanel"/> is docked to the top edge.
        /// </summary>
        Top,
        /// <summary>
        /// The <see cref="IDockPanel"/> is docked to the bottom edge.
        /// </summary>
        Bottom,
        /// <summary>
        /// The control is docked to the left edge.
        /// </summary>
        Left,
        /// <summary>
        /// The control is docked to the right edge.
        /// </summary>
        Right,
        /// <summary>
        /// The control is docked to the center.
        /// </summary>
        Fill,
    }

    /// <summary>
    /// Represents a docking window, which contains user controls.
    /// </summary>
    public interface IDockPanel
    {
        /// <summary>
        /// Specifies the position of the upper-left corner of the <see cref="IDockPanel"/> when in <see cref="DockingSide.Float"/> mode.
        /// </summary>
        System.Drawing.Point FloatLocation { get; set; }

        /// <summary>
        /// Specifies the initial size of the <see cref="IDockPanel"/> when in <see cref="DockingSide.Float"/>mode.
        /// </summary>
        System.Drawing.Size FloatSize { get; set; }

        /// <summary>
        /// Gets or sets the size of the docked <see cref="IDockPanel"/>.
        /// </summary>
        System.Drawing.Size Size { get; set; }

        /// <summary>
        /// Settable image; Visible below is read-only, and Show and Close change it.
        /// </summary>
        System.Drawing.Image Image { get; set; }

        /// <summary>
        /// Gets the determining whether the <see cref="IDockPanel"/> visible or not.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Gets or sets the caption of the <see cref="IDockPanel"/>.
        /// </summary>
        string Caption { get; set; }

        /// <summary>
        /// Gets the collection of controls contained within the <see cref="IDockPanel"/>.
        /// </summary>
        Control.ControlCollection Controls { get; }

        /// <summary>
        /// Closes the <see cref="IDockPanel"/>. 
        /// </summary>
        void Close();

        /// <summary>
        ///Displays the <see cref="IDockPanel"/> to the user.
        /// </summary>
        void Show();

        /// <summary>
        /// Occurs when the <see cref="IDockPanel"/> is closed.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// Occurs when the <see cref="IDockPanel"/> is shown or hidden now.
        /// </summary>
        event EventHandler VisibilityChanged;

    }
    #endregion


    /// <summary>
    /// Argument is a single string; options come as a list and HasOption tests by name.
    /// </summary>
    public interface ICommandLine
    {
        string Argument { get; }

        bool HasOption(string optionName);

        IList<ICommandLineOption> Options { get; }
    }
    /// <summary>
    /// Attributes has the same type as Options, so options can nest to any depth.
    /// </summary>
    public interface ICommandLineOption
    {
        string Name { get; }

        string Value { get; }

        IList<ICommandLineOption> Attributes { get; }
    }
    // Services are keyed by their interface GUID; Mono gives interfaces without [Guid] an empty one.
    [Guid("866FBD24-5418-4253-AB23-D7054B49A9A5")]
    public interface ICommandLineService
    {
        /// <summary>
        /// All arguments as strings; GetCommandLineProvider takes one of those strings.
        /// </summary>
        IEnumerable<string> Arguments { get; }

        ICommandLineProvider GetCommandLineProvider(string argument);
    }

    /// <summary>
    /// Two formats; the default is NoFormat.
    /// </summary>
    public enum CommandLineOutputFormatType
    {
        NoFormat = 0,
        Html = 1
    }

    /// <summary>
    /// Must be implemented in the derived class
    /// </summary>
    public interface ICommandLineProvider
    {
        /// <summary>
        /// Read-only description text for the operation.
        /// </summary>
        string OperationDescription { get; }

        void Initialize(IOutput output);

        /// <summary>
        /// Keyed string maps; GetOptionsDescription narrows them to one argument and one output
        /// format.
        /// </summary>
        IDictionary<string, string> GetArgumentsDescription();

        IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType formatType);

        string GetSamples(string argumentName, string optionName, CommandLineOutputFormatType formatType);

        /// <summary>
        /// The method name is used exactly as declared.
        /// </summary>
        void ValidateCommamdLine(ICommandLine cmd);

        /// <summary>
        /// Takes the parsed command line and returns an int.
        /// </summary>
        int DoWork(ICommandLine commandLine);

        /// <summary>
        /// Asynchronous cancel request with no return value.
        /// </summary>
        void CancelAsync();
    }

    /// <summary>
    /// Each Append method returns the formatter, so calls can be chained.
    /// </summary>
    public interface ICommandLineOutputFormatter
    {
        ICommandLineOutputFormatter Append(string message);

        ICommandLineOutputFormatter AppendLine();

        ICommandLineOutputFormatter AppendLine(string message);

        ICommandLineOutputFormatter AppendFormat(string format, params object[] args);

        ICommandLineOutputFormatter AppendFormat(IFormatProvider formatProvider, string format, params object[] args);

        /// <summary>
        /// Any class already has a public ToString inherited from object, so this member is met
        /// even without an override.
        /// </summary>
        string ToString();

        /// <summary>
        /// Builds text from option descriptions plus a samples string.
        /// </summary>
        string FormatOptionsDescription(IDictionary<string, string> options, string samples);
    }

    public interface ICommandLineGenerator
    {
        /// <summary>
        /// Builds command text from a list of attribute names.
        /// </summary>
        string GetCommandLineText(List<string> EnabledAttributes);
    }

    /// <summary>
    /// Declares no members, so a reference of this type gives access to nothing without a cast.
    /// </summary>
    public interface ISelectionManager
    {

    }

    // IProductInfo: the fuller copy is IProductInfo.cs (this one declared no members).

    public interface ITracer
    {
        /// <summary>
        /// Takes an enabled flag, a module name and a message, and returns a bool.
        /// </summary>
        bool Log(bool enabled, string module, string message);
    }

    public interface ILogInfo
    {


    }

    /// <summary>
    /// One method that takes the context to show help for.
    /// </summary>
    public interface IHelp
    {
        void ShowHelp(IHelpContext context);
    }

    public interface IAboutInfo
    {

        /// <summary>
        /// Returns the about text as one string.
        /// </summary>
        string GetAboutInfo();
    }

    public interface ISearchResultHandler
    {
        /// <summary>
        /// Receives the find or replace context to run against.
        /// </summary>
        void PerformFind(IFindReplaceOperationContext context);
    }

    /// <summary>
    /// Generic over the type of property id, so ids can be an enum or any other type;
    /// PropertyChanged carries the same id type.
    /// </summary>
    public interface IBindablePropertyProvider<PropertyIdType>
    {
        bool IsPropertySupported(PropertyIdType propertyId);

        object GetProperty(PropertyIdType propertyId);

        void SetProperty(PropertyIdType propertyId, object value);

        event EventHandler<PropertyChangedEventArgs<PropertyIdType>> PropertyChanged;
    }


    /// <summary>
    /// Disposable. The int combo argument selects a combo box and is shared by GetItems,
    /// GetSelectedIndex and FormatItemText.
    /// </summary>
    public interface ICodeNavigationBarProvider : IDisposable
    {
        IImageCollection ImageList { get; }

        /// <summary>
        /// Takes the code source the provider works on.
        /// </summary>
        void Initialize(Devart.Shell.LanguageService.ICodeSource source);

        bool Navigate(ICodeNavigationBarItem item);

        /// <summary>
        /// Takes a point to synchronize to; SynchRequired is the event that asks for this.
        /// </summary>
        void Synchronize(Point position);

        IList<ICodeNavigationBarItem> GetItems(int combo);

        int GetSelectedIndex(int combo);

        string FormatItemText(int combo, ICodeNavigationBarItem item);

        event EventHandler SynchRequired;
    }

    /// <summary>
    /// Each item has a text address, a display name and an image index.
    /// </summary>
    public interface ICodeNavigationBarItem
    {
        ITextAddress Address { get; }

        string Name { get; }

        int ImageIndex { get; }
    }


    /// <summary>
    /// Adds code actions (comment, uncomment, snippets, outlining, multi-replace) to ITextEditor,
    /// plus a settable code source.
    /// </summary>
    public interface ICodeEditor : ITextEditor
    {
        Devart.Shell.LanguageService.ICodeSource Source { get; set; }

        void CommentCode();
        void InsertCodeSnippet(object codeSnippet);
        void ToggleOutlining(bool currentBlockOnly);

        void UncommentCode();

        /// <summary>
        /// A sequence of span and text pairs, not a dictionary, so equal spans may appear more than
        /// once.
        /// </summary>
        void MultiReplace(IEnumerable<KeyValuePair<TextSpan, string>> refactorItems);

        /// <summary>
        /// Returns an events provider for the editor's text source.
        /// </summary>
        ITextSourceEventsProvider CreateEventsProvider();
    }

    public interface IDependedDocument
    {
        /// <summary>
        /// Settable link from a document to its parent.
        /// </summary>
        IDocument ParentDocument { get; set; }
    }

    public interface ICustomSyntaxEdit
    {
        ITextEditor ParentEditor { get; }
    }

    // ICustomizableTextEditor
    public interface ICustomizableTextEditor
    {
        /// <summary>
        /// The colorizer delegate can be read or replaced.
        /// </summary>
        SymbolColorizerDelegate Colorizer
        {
            get; set;
        }
    }


    /// <summary>
    /// DialogResult comes from Windows Forms.
    /// </summary>
    public interface IDialog
    {
        DialogResult ShowDialog();
    }

    /// <summary>
    /// Caption, text and image are settable; ItemClick reports clicks with ClickEventArgs.
    /// </summary>
    public interface IAlertLayout
    {
        string Caption { get; set; }

        string Text { get; set; }

        Image Image { get; set; }

        /// <summary>
        /// Takes the visual style service to restyle from.
        /// </summary>
        void UpdateVisualStyle(IVisualStyleService visualStyleService);

        event EventHandler<ClickEventArgs> ItemClick;
    }

    public interface IBarManagerProvider
    {
        /// <summary>
        /// Typed as object, so callers cast to the real bar manager type.
        /// </summary>
        object BarManager { get; }
    }

    /// <summary>
    /// Both directions take and return object.
    /// </summary>
    public interface IDataObjectConverter
    {
        object ConvertToOleDataObject(object dataObject);

        object ConvertFromOleDataObject(object dataObject);
    }

    /// <summary>
    /// An option group that can be cloned; ActiveStyles maps style names to ColoredElement values.
    /// </summary>
    public interface IEditorStylesOptionGroup : IOptionGroup, ICloneable
    {
        IDictionary<string, Devart.Shell.Common.ColoredElement> ActiveStyles { get; }

        string FontName { get; set; }

        float FontSize { get; set; }

        string StylesOptionName { get; }

        /// <summary>
        /// Returns the default style map and hands back the default font through the two out
        /// parameters, which an implementation must assign before returning.
        /// </summary>
        IDictionary GetDefaults(out string fontName, out float fontSize);

        /// <summary>
        /// The bool picks the dark or light set of styles.
        /// </summary>
        IDictionary<string, Devart.Shell.Common.ColoredElement> GetStyles(bool dark);
    }

    /// <summary>
    /// ISynchronizeInvoke brings InvokeRequired, Invoke, BeginInvoke and EndInvoke; IsDisposed lets
    /// a caller test the dispatcher before posting work through them.
    /// </summary>
    public interface IDispatcher : System.ComponentModel.ISynchronizeInvoke, IDisposable
    {
        bool IsDisposed { get; }
    }

    /// <summary>
    /// Stream-based save and load pair plus DiscardLoadedData, under a fixed interface GUID.
    /// </summary>
    [Guid("AC3C9506-BC96-4c99-8F9B-7F1AAAE1EB2D")]
    public interface ICacheable
    {
        void SaveToCache(Stream stream);

        void LoadFromCache(Stream stream);

        void DiscardLoadedData();
    }

    /// <summary>
    /// IsCleanState is read, MarkCleanState sets the clean state, and CleanStateChanged reports
    /// changes to it.
    /// </summary>
    public interface IChangeTrackingUndoManager
    {
        bool IsCleanState { get; }

        void MarkCleanState();

        event EventHandler CleanStateChanged;
    }

    /// <summary>
    /// Each Can... flag pairs with the action of the same name.
    /// </summary>
    public interface IClipboardUser
    {
        bool CanCopy { get; }

        bool CanCut { get; }

        bool CanPaste { get; }

        void Copy();

        void Cut();

        void Paste();
    }

    /// <summary>
    /// Blocks Interfaces.
    /// </summary>
    public interface IBlockScope : IComparable<IBlockScope>
    {
        /// <summary>
        /// StartLine and EndLine are both settable; IsEmpty is read-only.
        /// </summary>
        int StartLine { get; set; }

        int EndLine { get; set; }

        bool IsEmpty { get; }
    }

    /// <summary>
    /// Backed by byte, so each value takes one byte; the values run from 0 to 6.
    /// </summary>
    public enum ComparisonState : byte
    {
        Unknown = 0,
        Identical = 1,
        Modified = 2,
        Similar = 3,
        OnlyInTarget = 4,
        OnlyInSource = 5,
        Moved = 6
    }

    /// <summary>
    /// State is read-only, while IsConflicted can be set.
    /// </summary>
    public interface IComparedBlockResult
    {
        ComparisonState State { get; }

        bool IsConflicted { get; set; }
    }

    /// <summary>
    /// Comparable, so lists of blocks can be ordered by the block's own CompareTo.
    /// </summary>
    public interface IComparedBlock : IComparable<IComparedBlock>
    {
        IBlockScope Scope { get; }

        IComparedBlockResult Result { get; }
    }

    /// <summary>
    /// A list of compared blocks with lookups by result and by line.
    /// </summary>
    public interface IComparedBlocks : IList<IComparedBlock>
    {
        IComparedBlock GetBlockByResult(IComparedBlockResult result);

        /// <summary>
        /// Returns an int index, not a block.
        /// </summary>
        int GetBlockIndexByLine(int lineNumber);

        /// <summary>
        /// Parameter names are used as declared: a caret line and a line count.
        /// </summary>
        void ModifyBlocks(int caretLine, int linesCountOdds);

        void Sort();

        /// <summary>
        /// Returns an array of LineChangeType.
        /// </summary>
        LineChangeType[] GetChangeMap();
    }

    /// <summary>
    /// Visual Studio DiffTagger.
    /// </summary>
    public interface IDiffTagger
    {
        /// <summary>
        /// Takes the non-generic IEnumerable, written in full as System.Collections.IEnumerable.
        /// </summary>
        void SetTags(System.Collections.IEnumerable spans);
    }

    public interface IDiffTagManager
    {
        /// <summary>
        /// The text view is typed as object.
        /// </summary>
        IDiffTagger GetDiffTagger(object textView);
    }


    /// <summary>
    /// A text buffer that also exposes its code editor.
    /// </summary>
    public interface ICodeEditorBuffer : ITextBuffer
    {
        ICodeEditor CodeEditor { get; }
    }

    /// <summary>
    /// ShowDialog has the same signature as IDialog.ShowDialog, so one public method on a class can
    /// serve both interfaces.
    /// </summary>
    public interface ICodeEditorForm
    {
        string Caption { get; set; }

        string CodeDescription { get; set; }

        string HelpKeyword { get; set; }

        ICodeEditor Editor { get; }

        DialogResult ShowDialog();
    }

    public interface ICompleteWordProvider
    {
        // сообщает является ли результат поиска точным или нет
        bool MaxMatch
        {
            get;
        }

        /// <summary>
        /// Returns an int and reports a second bool through the out parameter.
        /// </summary>
        int FindMember(string text, out bool singular);

        // проверяет на полное совпадение слова с найденным
        bool GetFullMatch(int index);
    }

    /// <summary>
    /// Cloneable; Id is a Guid, the key the providers and services below look categories up by.
    /// </summary>
    public interface ICategory : ICloneable
    {
        Guid Id { get; }

        string Name { get; }

        CategoryShape Shape { get; }

        Color Color { get; }
    }

    public interface ICategoryProvider
    {
        /// <summary>
        /// Added, removed and changed events carry the category in EventArgs&lt;ICategory&gt;.
        /// </summary>
        event EventHandler<EventArgs<ICategory>> CategoryAdded;

        event EventHandler<EventArgs<ICategory>> CategoryRemoved;

        event EventHandler<EventArgs<ICategory>> CategoryChanged;

        IEnumerable<ICategory> GetCategories();

        ICategory GetCategory(Guid id);

        void Add(ICategory item);

        /// <summary>
        /// Remove and Update return bools; Update takes the Guid apart from the new item.
        /// </summary>
        bool Remove(ICategory item);

        bool Update(Guid categoryId, ICategory item);

        void Reset();

        /// <summary>
        /// Read-only count.
        /// </summary>
        int Count
        {
            get;
        }
    }

    /// <summary>
    /// Images by Guid or by category object, plus image lists and composed images.
    /// </summary>
    public interface ICategoryImageProvider
    {
        Image GetImage(Guid categoryId);

        Image GetImage(ICategory category);

        IImageCollection GetImageList();

        IImageCollection GetComplexImageList();

        /// <summary>
        /// The LeftAlign default binds through the interface at compile time for calls that omit
        /// the argument.
        /// </summary>
        Image GetComplexImage(Guid categoryId, Image baseImage, ImageLocationType imageLocationType = ImageLocationType.LeftAlign);

        Image GetComplexImage(ICategory category, Image baseImage, ImageLocationType imageLocationType = ImageLocationType.LeftAlign);

        void Reset();

        event EventHandler ImageChanged;
    }

    /// <summary>
    /// Lookups are keyed two ways: by a category Guid (the ByCategory methods and GetCategory) or
    /// by a container Guid.
    /// </summary>
    [Guid("35753DB7-91E0-4189-9802-CCC913FE8F5A")]
    public interface ICategoryService : IService
    {
        ICategoryImageProvider GetCategoryImageProviderByCategory(Guid categoryId);

        ICategoryImageProvider GetCategoryImageProvider(Guid containerId);

        ICategoryProvider GetCategoryProviderByCategory(Guid categoryId);

        ICategory GetCategory(Guid categoryId);

        ICategoryProvider GetCategoryProvider(Guid containerId);

        event EventHandler<EventArgs<ICategory>> CategoryAdded;

        event EventHandler<EventArgs<ICategory>> CategoryRemoved;

        event EventHandler<EventArgs<ICategory>> CategoryChanged;
    }


    #region Event Aggregation
    /// <summary>
    /// The new() constraint means each event type has a public parameterless constructor, so an
    /// implementation can build one with new TEventType().
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// The token is settable; the strategy is an action taking an argument array.
    /// </summary>
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }
    #endregion

    #region Async Operations
    /// <summary>
    /// Operations are registered, found by name through the indexer and IsRunning, and
    /// unregistered, with an event for each change; Target is the IDispatcher the service exposes.
    /// </summary>
    [Guid("28D29425-5CC8-4548-9B47-E64304DA6668")]
    public interface IAsyncOperationService : IService
    {
        IDispatcher Target { get; }

        IAsyncOperation this[string name] { get; }

        bool IsRunning(string operationName);

        void RegisterOperation(IAsyncOperation operation);

        void UnregisterOperation(IAsyncOperation operation);

        event EventHandler<AsyncOperationEventArgs> OperationRegistered;

        event EventHandler<AsyncOperationEventArgs> OperationUnregistered;
    }

    /// <summary>
    /// Lifecycle contract: start, cancel, wait, and events for start, completion, cancellation,
    /// failure and done.
    /// </summary>
    public interface IAsyncOperation
    {
        bool CancelRequested { get; }
        bool IsDone { get; }
        string Name { get; set; }
        bool HasCompleted { get; }
        bool IsWaitable { get; }

        void Invoke();
        /// <summary>
        /// The optional default is bound through the interface, so Start() passes inCurrentThread =
        /// false.
        /// </summary>
        void Start(bool inCurrentThread = false);
        void Cancel();
        /// <summary>
        /// CancelAndWait and WaitUntilDone return bools, while Cancel returns nothing.
        /// </summary>
        bool CancelAndWait();
        bool WaitUntilDone();

        event EventHandler<AsyncOperationEventArgs> Completed;
        event EventHandler<AsyncOperationEventArgs> Canceled;
        event EventHandler<AsyncOperationEventArgs> Done;
        event EventHandler<AsyncExceptionEventArgs> Failed;
        /// <summary>
        /// CancelEventArgs has a settable Cancel property, so handlers can set it when the
        /// operation starts.
        /// </summary>
        event EventHandler<CancelEventArgs> StartOperation;
    }

    /// <summary>
    /// Adds status text, animation, priority and a ShowStatus flag.
    /// </summary>
    public interface IAsyncUIOperation : IAsyncOperation
    {
        Bitmap Animation { get; }

        string StatusText { get; }

        int UIPriority { get; }

        bool ShowStatus { get; }

        /// <summary>
        /// The delegate passes the operation and its new text.
        /// </summary>
        event StatusTextChangedEventHandler StatusTextChanged;
    }
    #endregion


    /// <summary>
    /// No members beyond IService.
    /// </summary>
    public interface IScriptEditorService : IService
    {
    }


    #region Misc Enums
    /// <summary>
    /// Two values; the default is None.
    /// </summary>
    public enum BuildAction
    {
        None,
        Build
    }

    /// <summary>
    /// Alpha 0, Beta 1, Release 2 and CTP 3 are numbered implicitly; Debug is set to 4, the next
    /// number in order.
    /// </summary>
    public enum BuildType
    {
        Alpha,
        Beta,
        Release,
        CTP,
        // Members the parts (020) use.
        Debug = 4
    }

    /// <summary>
    /// Four sides numbered 0 to 3.
    /// </summary>
    public enum Alignment
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3
    }

    /// <summary>
    /// Medium is 0 and so the default; Small is negative.
    /// </summary>
    public enum FontSize
    {
        Small = -1,
        Medium = 0,
        Large = 1
    }

    /// <summary>
    /// Values rise from None (0) to ToolWindowSelection (1000), so numeric comparison orders them;
    /// gaps such as 200 have no name.
    /// </summary>
    public enum HelpContextPriority
    {
        None = 0,
        Ambient = 100,
        Project = 300,
        ProjectItem = 400,
        DocumentWindow = 500,
        Selection = 600,
        ToolWindow = 900,
        ToolWindowSelection = 1000
    }

    /// <summary>
    /// F1 equals LookupF1 (2) and RegisterKeyword equals Lookup (1).
    /// </summary>
    public enum HelpKeywordUsage
    {
        None = 0,
        Lookup = 1,
        LookupF1 = 2,
        // Members the shell controls (024) use.
        F1 = LookupF1,
        RegisterKeyword = Lookup
    }

    /// <summary>
    /// Continue equals Ignore (2) and Stop equals Abort (1); the default value 0 is IgnoreAll.
    /// </summary>
    public enum HierarchyErrorAction
    {
        IgnoreAll = 0,
        Abort = 1,
        Ignore = 2,
        // Members the parts (020) use: other names of the members above, then new ones.
        Continue = Ignore,
        Stop = Abort,
        None = 3,
        Retry = 4
    }
    #endregion

    #region Find/Replace Enums
    /// <summary>
    /// Five modes from None (0) to ReplaceInFiles (4); it is not a flag set.
    /// </summary>
    public enum FindReplaceMode
    {
        None = 0,
        Find = 1,
        Replace = 2,
        FindInFiles = 3,
        ReplaceInFiles = 4
    }

    /// <summary>
    /// All is 15 = Find | FindAll | Replace | Mark (1 + 2 + 4 + 8); SelectionOnly (16) lies outside
    /// All, and MarkAll equals Mark.
    /// </summary>
    [Flags]
    public enum FindReplaceOperations
    {
        None = 0,
        Find = 1,
        FindAll = 2,
        Replace = 4,
        Mark = 8,
        All = 15,
        // Members the shell controls (024) use.
        MarkAll = Mark,
        SelectionOnly = 16
    }

    /// <summary>
    /// Each non-zero value is a single bit up to 65536, apart from the aliases: InSelection equals
    /// SelectionOnly (16), Reverse and SearchUp equal Backward (8), and WrapAround equals Cycled
    /// (1024). For example CaseSensitive | WholeWordsOnly | SearchUp = 1 + 2 + 8 = 11.
    /// </summary>
    [Flags]
    public enum FindReplaceOptions
    {
        None = 0,
        CaseSensitive = 1,
        WholeWordsOnly = 2,
        RegularExpressions = 4,
        Backward = 8,
        SelectionOnly = 16,
        EntireScope = 32,
        OnHiddenText = 64,
        FindTextAtCursor = 128,
        PromptOnReplace = 256,
        FindSelectedText = 512,
        Cycled = 1024,
        Silent = 2048,
        IncludeSubfolders = 4096,
        KeepOpen = 8192,
        FileNamesOnly = 16384,
        // Members the shell controls (024) use.
        InSelection = SelectionOnly,
        Reverse = Backward,
        SearchUp = Backward,
        WrapAround = Cycled,
        NoHighlight = 32768,
        // Members the shell controls (024) use.
        Text = 65536
    }

    /// <summary>
    /// Not a flag set; Simple (0) is the default.
    /// </summary>
    public enum FindReplacePattern
    {
        Simple = 0,
        Regex = 1,
        Wildcard = 2
    }
    #endregion

    #region Misc Delegates
    /// <summary>
    /// Passes the current and the previous selection.
    /// </summary>
    public delegate void BrowseObjectChangedEventHandler(ICollection curSelection, ICollection prevSelection);

    public delegate void DataObjectCreatedEventHandler(IHierarchy hierarchy, DataObjectCreatedArgs args);

    /// <summary>
    /// Sender plus exception, with no EventArgs wrapper.
    /// </summary>
    public delegate void ExceptionHandler(object sender, Exception exception);
    #endregion


    #region IErrorListService
    /// <summary>
    /// Error equals GeneralError (1), and Message and Messages equal Info (4); 7 to 9 have no name,
    /// and None (0) is the default.
    /// </summary>
    public enum ErrorCategory
    {
        None = 0,
        GeneralError = 1,
        SyntaxError = 2,
        Warning = 3,
        Info = 4,
        ThirdPartyError = 5,
        // Members the parts (005, 006, 010, 011, 020) use: other names of the members above, then new ones.
        Error = GeneralError,
        Message = Info,
        Messages = Info,
        Severe = 6,
        Catastrophe = 10,
        Debug = 11,
        Internal = 12,
        Note = 13,
        Other = 14
    }

    /// <summary>
    /// Mostly read-only; ErrorProvider, Location, Moniker and EditorFactoryId can be set.
    /// </summary>
    public interface IError
    {
        ErrorCategory Category { get; }
        int Column { get; }
        IErrorProvider ErrorProvider { get; set; }
        string Description { get; }
        int Line { get; }
        string Location { get; set; }
        string Moniker { get; set; }
        Guid EditorFactoryId { get; set; }
        TextSpan Span { get; }
        /// <summary>
        /// A List, so callers can add or remove markers on the returned object.
        /// </summary>
        List<ITextMarker> Markers { get; }
    }

    /// <summary>
    /// AddError takes an extra object value; CanNavigate returns Boolean, the same type as bool.
    /// </summary>
    public interface IErrorProvider
    {
        IError AddError(ErrorCategory category, string description, string moniker, object value);
        void NavigateToError(IError error);
        void OnRemoveError(IError error);
        Boolean CanNavigate(IError error);
    }

    /// <summary>
    /// Indexed, counted list of errors with batch add, removal by provider, moniker or predicate,
    /// and events for adds, changes and removals.
    /// </summary>
    [Guid("A6C21754-024A-4c0f-A7DB-5FFE8816B95D")]
    public interface IErrorListService : IService
    {
        IError this[int index] { get; }
        int Count { get; }
        IWindow Window { get; }
        Object SyncRoot { get; }
        void Add(IError error);
        void Add(IList<IError> errors);
        void Clear();
        /// <summary>
        /// The callback is a Predicate, so it returns a bool for each error.
        /// </summary>
        void ForEach(Predicate<IError> action);
        void RemoveError(IError error);
        /// <summary>
        /// RemoveErrors(null) does not compile, since null converts equally well to IErrorProvider,
        /// string and Predicate&lt;IError&gt;.
        /// </summary>
        void RemoveErrors(IErrorProvider errorProvider);
        void RemoveErrors(string moniker);
        void RemoveErrors(Predicate<IError> criteria);
        void SortErrors(Comparison<IError> comparison);
        void SelectError(IError error);
        event EventHandler<ErrorListEventArgs> ErrorsAdded;
        event EventHandler<ErrorListEventArgs> ErrorsChanged;
        event EventHandler<ErrorListEventArgs> ErrorsRemoved;
    }
    #endregion


    #region ICodeEditor
    /// <summary>
    /// Region list plus events around collapse changes and scan completion.
    /// </summary>
    public interface ICollapsableEditor
    {
        IList<ICollapsableRegion> GetCollapsableRegions();

        event EventHandler BeforeCollapseChanged;
        event EventHandler AfterCollapseChanged;
        event EventHandler RegionScanCompleted;

        /// <summary>
        /// Lets a caller check scan state without waiting for RegionScanCompleted.
        /// </summary>
        bool IsRegionScanCompleted { get; }
    }

    /// <summary>
    /// IsCollapsed is settable; Span is read-only.
    /// </summary>
    public interface ICollapsableRegion
    {
        TextSpan Span { get; }
        bool IsCollapsed { get; set; }
    }
    #endregion

    #region Error Handling
    /// <summary>
    /// Numbered 0 to 10 without gaps.
    /// </summary>
    public enum ErrorReportInfoType
    {
        General = 0,
        Exception = 1,
        Configuration = 2,
        Environment = 3,
        Components = 4,
        Specific = 5,
        System = 6,
        Miscellaneous = 7,
        Thread = 8,
        // Members the parts (012) use.
        FeatureStates = 9,
        PluginInfo = 10
    }

    /// <summary>
    /// Has a fixed interface GUID but does not inherit IService.
    /// </summary>
    [Guid("A89DC0CD-E2C3-4f9d-B37F-A1E691141CFB")]
    public interface IErrorReportService
    {
        void AddErrorHandler(IErrorHandler handler);
        void RemoveErrorHandler(IErrorHandler handler);
        bool IsMessageException(object sender, Exception ex);
    }

    /// <summary>
    /// Each check takes a sender and an exception; GetCustomMessage takes only the exception.
    /// </summary>
    public interface IErrorHandler
    {
        bool ShouldSuppressException(object sender, Exception ex);
        bool IsFatalException(object sender, Exception ex);
        string GetCustomMessage(Exception e);
        bool IsMessageException(object sender, Exception ex);
        bool ShouldShowMessageException(object sender, Exception ex);


        /// <summary>
        /// Adds text to the supplied StringBuilder for one content type.
        /// </summary>
        void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender,
                                IProductInfo productInfo, ErrorReportData errorReportData);
    }
    #endregion

    #region CategoryService
    /// <summary>
    /// Circle, Triangle and Diamond follow Rectangle as 1, 2 and 3.
    /// </summary>
    public enum CategoryShape
    {
        Rectangle = 0, //Default
        Circle,
        Triangle,
        Diamond
    }
    #endregion

    #region Async Operations
    /// <summary>
    /// Passes the operation and its new text.
    /// </summary>
    public delegate void StatusTextChangedEventHandler(IAsyncUIOperation operation, string statusText);
    #endregion

    #region Analytics

    // The service ID: Mono gives every interface without a Guid attribute the empty GUID.
    [System.Runtime.InteropServices.Guid("E9ABE625-6FEB-4933-B4A0-1B0282289C5A")]
    public interface IAnalyticsService
    {
        /// <summary>
        /// Track(null, x) does not compile, since null converts equally well to string and
        /// Exception.
        /// </summary>
        void Track(string eventName, object properties);
        void Track(Exception exception, object properties);

        void TrackFeature(string feature);
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        void Flush();
    }

    public interface IAnalyticsDataSource
    {
        /// <summary>
        /// Returns data as object.
        /// </summary>
        object GetData();
    }

    #endregion
}
