/*
 * Registers the text editor's commands and places them on shell menus, context popups and
 * submenus, and defines a text marker that holds a marker type, a span and a tooltip and reports
 * changes through events. Register reads three services from ServiceManager, adds commands under
 * the TextEditor category, creates command bars, and then attaches controls that name commands and
 * bars by string. TextMarker derives its kind once, at construction. Type changes must pass
 * KkZp.pkZI, and any reaction to span changes or deletion is left to subscribers of its events.
 */
using System;
using Devart.Shell;

namespace jQO2 {
	
	internal static class TextEditorCommands {
		
		/// <summary>
		/// Everything here is keyed by string. A control names its command by name and category,
		/// and names its parent bar by name, so renaming a command or bar means changing every
		/// AddBarControl line that uses it.
		/// </summary>
		internal static void Register() {
			// The three services are fetched once and reused for every registration in the method.
			Devart.Shell.ICommandService commands = Devart.Shell.ServiceManager.Commands;
			Devart.Shell.ICommandBarService commandBars = Devart.Shell.ServiceManager.CommandBars;
			Devart.Shell.IUIContextsService uiContexts = Devart.Shell.ServiceManager.UIContexts;
			// Each command gets a name, the TextEditor category, the string Edit, display text and
			// tooltip from TextEditorSR, a number (GotoLine passes -1, as several others do), and
			// behaviour flags.
			commands.AddCommand("GotoLine", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditGotoCmdText, Devart.Shell.TextEditorSR.EditGotoCmdTooltip, -1, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("DecreaseIndent", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditDecreaseIndentCmdText, Devart.Shell.TextEditorSR.EditDecreaseIndentCmdToolTip, 208, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("IncreaseIndent", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditIncreaseIndentCmdText, Devart.Shell.TextEditorSR.EditIncreaseIndentCmdToolTip, 209, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("ToggleBookmark", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditToggleBookmarkCmdText, Devart.Shell.TextEditorSR.EditToggleBookmarkCmdToolTip, 200, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("PrevBookmark", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditPrevBookmarkCmdText, Devart.Shell.TextEditorSR.EditPrevBookmarkCmdToolTip, 201, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("NextBookmark", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditNextBookmarkCmdText, Devart.Shell.TextEditorSR.EditNextBookmarkCmdToolTip, 202, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("ClearBookmarks", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditClearBookmarksCmdText, Devart.Shell.TextEditorSR.EditClearBookmarksCmdToolTip, 203, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("MakeUpper", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditMakeUpperCmdText, Devart.Shell.TextEditorSR.EditMakeUpperCmdTooltip, -1, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("MakeLower", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditMakeLowerCmdText, Devart.Shell.TextEditorSR.EditMakeLowerCmdTooltip, -1, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("ViewSpaces", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditViewSpacesCmdText, Devart.Shell.TextEditorSR.EditViewSpacesCmdTooltip, 213, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("WordWrap", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditWordWrapCmdText, Devart.Shell.TextEditorSR.EditWordWrapCmdTooltip, 212, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("ShowLineNumbers", "TextEditor", "Edit", Devart.Shell.TextEditorSR.ShowLineNumbersCmdText, Devart.Shell.TextEditorSR.ShowLineNumbersCmdTooltip, 218, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			// FormatDocument is the only command in this method that combines DefaultLocalBinding
			// with ShowAvailabilityOnMenu.
			commands.AddCommand("FormatDocument", "TextEditor", "Edit", Devart.Shell.TextEditorSR.FormatDocumentCmdText, Devart.Shell.TextEditorSR.FormatDocumentCmdToolTip, 214, Devart.Shell.CommandBehaviour.DefaultLocalBinding | Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			// These two commands use the same resource string for both text and tooltip and set no
			// behaviour flags. SubEditOutliningMenu and SubEditBookmarksMenu, further down, name
			// them as their commands.
			commands.AddCommand("MenuEditOutlining", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditOutliningBar_DisplayName, Devart.Shell.TextEditorSR.EditOutliningBar_DisplayName, -1, Devart.Shell.CommandBehaviour.None);
			commands.AddCommand("MenuEditBookmarks", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditBookmarksBar_DisplayName, Devart.Shell.TextEditorSR.EditBookmarksBar_DisplayName, -1, Devart.Shell.CommandBehaviour.None);
			commands.AddCommand("ToggleExpansion", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditToggleExpansionCmdText, Devart.Shell.TextEditorSR.EditToggleExpansionCmdTooltip, -1, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("ToggleAllOutlining", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditToggleAllOutliningCmdText, Devart.Shell.TextEditorSR.EditToggleAllOutliningCmdTooltip, -1, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("StopOutlining", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditStopOutliningCmdText, Devart.Shell.TextEditorSR.EditStopOutliningCmdTooltip, -1, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			commands.AddCommand("StartOutlining", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditStartOutliningCmdText, Devart.Shell.TextEditorSR.EditStartOutliningCmdTooltip, -1, Devart.Shell.CommandBehaviour.ShowAvailabilityOnMenu);
			// MoveToNavigationBar and LineCut are added with null text and tooltip, so they carry
			// no display strings.
			commands.AddCommand("MoveToNavigationBar", "TextEditor", "Edit", (string)null, (string)null, -1, Devart.Shell.CommandBehaviour.None);
			commands.AddCommand("LineCut", "TextEditor", "Edit", (string)null, (string)null, -1, Devart.Shell.CommandBehaviour.None);
			// The three font size commands use CommandBehaviour.None rather than
			// ShowAvailabilityOnMenu.
			commands.AddCommand("IncrementFontSize", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditIncrementFontSizeCmdText, Devart.Shell.TextEditorSR.EditIncrementFontSizeCmdTooltip, -1, Devart.Shell.CommandBehaviour.None);
			commands.AddCommand("DecrementFontSize", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditDecrementFontSizeCmdText, Devart.Shell.TextEditorSR.EditDecrementFontSizeCmdTooltip, -1, Devart.Shell.CommandBehaviour.None);
			commands.AddCommand("SetDefaultFontSize", "TextEditor", "Edit", Devart.Shell.TextEditorSR.EditSetDefaultFontSizeCmdText, Devart.Shell.TextEditorSR.EditSetDefaulFontSizeCmdTooltip, -1, Devart.Shell.CommandBehaviour.None);
			// Auto visibility is set for the Text bar before the next line adds the bar named
			// Text.
			uiContexts.SetCommandBarAutoVisibility("Text", "Text");
			// The Text menu takes its caption from GlossaryRes.Text and, like most bars here,
			// passes Guid.Empty.
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.Menu, "Text", GlossaryRes.Text, null, 30, false, null, null, Guid.Empty);
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.Popup, "PopupTextEditor", null, null, -1, false, null, null, Guid.Empty);
			// The three submenus hang off the bar named CREditMenu, which is not created in this
			// method. The bars must exist under these names before the controls below refer to
			// them.
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.SubMenu, "EditAdvancedMenu", Devart.Shell.TextEditorSR.EditAdvancedBar_DisplayName, "CREditMenu", 3010, true, null, null, Guid.Empty);
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.SubMenu, "EditBookmarksMenu", Devart.Shell.TextEditorSR.EditBookmarksBar_DisplayName, "CREditMenu", 3020, true, null, null, Guid.Empty);
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.SubMenu, "EditOutliningMenu", Devart.Shell.TextEditorSR.EditOutliningBar_DisplayName, "CREditMenu", 3030, true, null, null, Guid.Empty);
			// The numeric argument rises within each bar: 1010 and 1020 for the indent commands,
			// then 2010 to 2040 for the four bookmark commands.
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "DecreaseIndent", "TextEditor", "Text", 1010, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "IncreaseIndent", "TextEditor", "Text", 1020, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleBookmark", "TextEditor", "Text", 2010, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "PrevBookmark", "TextEditor", "Text", 2020, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "NextBookmark", "TextEditor", "Text", 2030, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ClearBookmarks", "TextEditor", "Text", 2040, null);
			// The text editor popup gets ToggleBookmark, plus Cut, Copy and Paste, which are
			// referenced from the Standard category rather than TextEditor.
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleBookmark", "TextEditor", "PopupTextEditor", 510, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Cut", "Standard", "PopupTextEditor", 1010, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Copy", "Standard", "PopupTextEditor", 1020, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Paste", "Standard", "PopupTextEditor", 1030, null);
			// GotoLine is placed directly on CREditMenu, not inside one of the submenus created
			// above.
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "GotoLine", "TextEditor", "CREditMenu", 2020, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "MakeUpper", "TextEditor", "EditAdvancedMenu", 510, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "MakeLower", "TextEditor", "EditAdvancedMenu", 520, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ViewSpaces", "TextEditor", "EditAdvancedMenu", 530, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "WordWrap", "TextEditor", "EditAdvancedMenu", 540, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ShowLineNumbers", "TextEditor", "EditAdvancedMenu", 550, null);
			// IncSearch is another Standard-category command placed on a TextEditor submenu.
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "IncSearch", "Standard", "EditAdvancedMenu", 560, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "IncreaseIndent", "TextEditor", "EditAdvancedMenu", 570, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "DecreaseIndent", "TextEditor", "EditAdvancedMenu", 580, null);
			// FormatDocument is attached last but passes 501, below the 510 to 580 used by the
			// other EditAdvancedMenu entries.
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "FormatDocument", "TextEditor", "EditAdvancedMenu", 501, null);
			// The same four bookmark commands also appear here, on EditBookmarksMenu, at 510 to
			// 540.
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleBookmark", "TextEditor", "EditBookmarksMenu", 510, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "PrevBookmark", "TextEditor", "EditBookmarksMenu", 520, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "NextBookmark", "TextEditor", "EditBookmarksMenu", 530, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ClearBookmarks", "TextEditor", "EditBookmarksMenu", 540, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleExpansion", "TextEditor", "EditOutliningMenu", 510, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleAllOutlining", "TextEditor", "EditOutliningMenu", 520, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "StopOutlining", "TextEditor", "EditOutliningMenu", 530, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "StartOutlining", "TextEditor", "EditOutliningMenu", 540, null);
			// PopupCodeEditor and PopupSyntaxEditor are the only bars in this method created with
			// a non-empty Guid; each takes its id from ShellConstants.
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.Popup, "PopupCodeEditor", null, null, -1, false, null, null, Devart.Shell.ShellConstants.CodeEditorMenuId);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Cut", "Standard", "PopupCodeEditor", 110, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Copy", "Standard", "PopupCodeEditor", 120, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Paste", "Standard", "PopupCodeEditor", 130, null);
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.Popup, "PopupSyntaxEditor", null, null, -1, false, null, null, Devart.Shell.ShellConstants.SyntaxEditorMenuId);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Cut", "Standard", "PopupSyntaxEditor", 1010, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Copy", "Standard", "PopupSyntaxEditor", 1020, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "Paste", "Standard", "PopupSyntaxEditor", 1030, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "WordWrap", "TextEditor", "PopupSyntaxEditor", 1110, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ShowLineNumbers", "TextEditor", "PopupSyntaxEditor", 1110, null);
			// These two submenus sit inside PopupSyntaxEditor. As a result the bookmark and
			// outlining commands appear a third time, under the command names registered at the
			// top of the method.
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.SubMenu, "SubEditOutliningMenu", Devart.Shell.TextEditorSR.EditOutliningBar_DisplayName, "PopupSyntaxEditor", 2010, true, "MenuEditOutlining", "TextEditor", Guid.Empty);
			commandBars.AddCommandBar(Devart.Shell.CommandBarType.SubMenu, "SubEditBookmarksMenu", Devart.Shell.TextEditorSR.EditBookmarksBar_DisplayName, "PopupSyntaxEditor", 2110, true, "MenuEditBookmarks", "TextEditor", Guid.Empty);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleBookmark", "TextEditor", "SubEditBookmarksMenu", 510, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "PrevBookmark", "TextEditor", "SubEditBookmarksMenu", 520, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "NextBookmark", "TextEditor", "SubEditBookmarksMenu", 530, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ClearBookmarks", "TextEditor", "SubEditBookmarksMenu", 540, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleExpansion", "TextEditor", "SubEditOutliningMenu", 510, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "ToggleAllOutlining", "TextEditor", "SubEditOutliningMenu", 520, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "StopOutlining", "TextEditor", "SubEditOutliningMenu", 530, null);
			commandBars.AddBarControl(Devart.Shell.CommandBarControlType.Command, "StartOutlining", "TextEditor", "SubEditOutliningMenu", 540, null);
		}
	}
	
	/// <summary>
	/// A mutable marker: its type, span and tooltip can change after construction, and changes or
	/// deletion are announced to subscribers through three events.
	/// </summary>
	internal class TextMarker : Devart.Shell.ITextMarker {
		
		/// <summary>
		/// Changes only through the MarkerType setter, which can refuse the change by throwing.
		/// </summary>
		private Devart.Shell.TextMarkerType markerType;
		
		/// <summary>
		/// Computed by GetKind in the constructor. The MarkerType setter never recomputes it, so
		/// Kind keeps reflecting the type given at construction.
		/// </summary>
		private Okgq kind;
		
		private Devart.Shell.TextSpan textSpan;
		
		private string toolTip;
		
		/// <summary>
		/// Handlers receive the marker and the span it held before the change; the new span is read
		/// from TextSpan.
		/// </summary>
		public event TextMarker.TextSpanChangedHandler ChangedTextSpan;
		
		public event System.EventHandler ChangedMarkerType;
		
		public event System.EventHandler TextMarkerDeleted;
		
		/// <summary>
		/// Construction raises no events. The kind is derived from the initial type here.
		/// </summary>
		public TextMarker(Devart.Shell.TextMarkerType textMarkerType, Devart.Shell.TextSpan textSpan) {
			markerType = textMarkerType;
			this.textSpan = textSpan;
			kind = GetKind(textMarkerType);
		}
		
		/// <summary>
		/// Recomputed from the current markerType on every read, so unlike Kind it follows later
		/// type changes.
		/// </summary>
		public int Priority {
			get {
				return KkZp.QkZk(markerType);
			}
		}
		
		public Devart.Shell.TextMarkerType MarkerType {
			get {
				return markerType;
			}
			set {
				// Assigning the same type returns at once, with no KkZp.pkZI check and no event.
				if (markerType != value) {
					// KkZp.pkZI receives this marker while markerType still holds the old type.
					if (KkZp.pkZI(this)) {
						markerType = value;
					} else {
						// On refusal the type stays unchanged. The throw also skips
						// OnChangedMarkerType, so no event fires.
						throw new System.InvalidOperationException("Cannot change this marker type.");
					}
					OnChangedMarkerType();
				}
			}
		}
		
		public Devart.Shell.TextSpan TextSpan {
			get {
				return textSpan;
			}
			set {
				// The old span is kept to pass to handlers. The event fires on every assignment,
				// even when the new span equals the old one.
				Devart.Shell.TextSpan result = textSpan;
				textSpan = value;
				OnChangedTextSpan(result);
			}
		}
		
		public string ToolTip {
			get {
				return toolTip;
			}
			// Setting the tooltip raises no event.
			set {
				toolTip = value;
			}
		}
		
		/// <summary>
		/// Only raises TextMarkerDeleted and leaves all fields untouched; removing the marker is up
		/// to whoever subscribes.
		/// </summary>
		public void Delete() {
			OnTextMarkerDeleted();
		}
		
		internal Okgq Kind {
			get {
				return kind;
			}
		}
		
		/// <summary>
		/// Examples: TaggedError maps to Okgq.Error and TaggedWarning maps to Okgq.CompilerError.
		/// The raw values 9, 10 and 11 also map to Error, and every other type maps to
		/// Okgq.Current.
		/// </summary>
		private Okgq GetKind(Devart.Shell.TextMarkerType textMarkerType) {
			switch (textMarkerType) {
				case Devart.Shell.TextMarkerType.TaggedWarning:
					return Okgq.CompilerError;
				case Devart.Shell.TextMarkerType.TaggedError:
				case (Devart.Shell.TextMarkerType)9:
				case (Devart.Shell.TextMarkerType)10:
				case (Devart.Shell.TextMarkerType)11:
					return Okgq.Error;
				default:
					return Okgq.Current;
			}
		}
		
		/// <summary>
		/// The null check keeps a marker with no subscribers from throwing NullReferenceException;
		/// the two raisers below follow the same pattern.
		/// </summary>
		private void OnChangedTextSpan(Devart.Shell.TextSpan oldTextSpan) {
			if (this.ChangedTextSpan != null) {
				this.ChangedTextSpan(this, oldTextSpan);
			}
		}
		
		private void OnTextMarkerDeleted() {
			if (this.TextMarkerDeleted != null) {
				this.TextMarkerDeleted(this, System.EventArgs.Empty);
			}
		}
		
		private void OnChangedMarkerType() {
			if (this.ChangedMarkerType != null) {
				this.ChangedMarkerType(this, System.EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Signature for ChangedTextSpan, which passes the sender as a TextMarker rather than as an
		/// object.
		/// </summary>
		public delegate void TextSpanChangedHandler(TextMarker textMarker, Devart.Shell.TextSpan oldTextSpan);
	}
}
