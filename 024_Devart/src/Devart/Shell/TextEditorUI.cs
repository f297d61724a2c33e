/*
 * Registers the text editor's commands with the shell command service, then builds the bars that
 * show them: a "Text" toolbar, a "PopupTextEditor" context menu, three submenus under
 * "CREditMenu", and context menus for the code and syntax editors. Bars and controls refer to
 * commands only by a name plus category string. Each AddBarControl name must therefore match
 * either a command added in the first block under "TextEditor", or a "Standard" command such as
 * Cut, Copy, Paste or IncSearch, which this method uses but does not add. All commands are
 * registered first, and each bar is created before any control is placed on it.
 */
using System;
using Devart.Shell.Core;
using Devart.Shell;

namespace Devart.Shell {
	internal static class TextEditorUI {
		/// <summary>
		/// Reads the command, command-bar and UI-context services from ServiceManager once and uses
		/// them for every call below; none of them is checked for null.
		/// </summary>
		internal static void SetupUI() {
			ICommandService cs = ServiceManager.Commands;
			ICommandBarService cbs = ServiceManager.CommandBars;
            IUIContextsService uis = ServiceManager.UIContexts;

			// Each AddCommand passes a name, the category "TextEditor", the string "Edit", display
			// text and tooltip from TextEditorSR, a number and a behaviour; most commands start as
			// CommandBehaviour.Grayed, and FormatDocument alone is GrayedCheckable.
			cs.AddCommand("GotoLine", "TextEditor", "Edit", TextEditorSR.EditGotoCmdText, 
				TextEditorSR.EditGotoCmdTooltip, -1, CommandBehaviour.Grayed);
			cs.AddCommand("DecreaseIndent", "TextEditor", "Edit", TextEditorSR.EditDecreaseIndentCmdText,
				TextEditorSR.EditDecreaseIndentCmdToolTip, 208, CommandBehaviour.Grayed);
			cs.AddCommand("IncreaseIndent", "TextEditor", "Edit", TextEditorSR.EditIncreaseIndentCmdText, 
				TextEditorSR.EditIncreaseIndentCmdToolTip, 209, CommandBehaviour.Grayed);
			cs.AddCommand("ToggleBookmark", "TextEditor", "Edit", TextEditorSR.EditToggleBookmarkCmdText, 
				TextEditorSR.EditToggleBookmarkCmdToolTip, 200, CommandBehaviour.Grayed);
			cs.AddCommand("PrevBookmark", "TextEditor", "Edit", TextEditorSR.EditPrevBookmarkCmdText, 
				TextEditorSR.EditPrevBookmarkCmdToolTip, 201, CommandBehaviour.Grayed);
			cs.AddCommand("NextBookmark", "TextEditor", "Edit", TextEditorSR.EditNextBookmarkCmdText, 
				TextEditorSR.EditNextBookmarkCmdToolTip, 202, CommandBehaviour.Grayed);
			cs.AddCommand("ClearBookmarks", "TextEditor", "Edit", TextEditorSR.EditClearBookmarksCmdText,
				TextEditorSR.EditClearBookmarksCmdToolTip, 203, CommandBehaviour.Grayed);
			cs.AddCommand("MakeUpper", "TextEditor", "Edit", TextEditorSR.EditMakeUpperCmdText,
				TextEditorSR.EditMakeUpperCmdTooltip, -1, CommandBehaviour.Grayed);
			cs.AddCommand("MakeLower", "TextEditor", "Edit", TextEditorSR.EditMakeLowerCmdText,
				TextEditorSR.EditMakeLowerCmdTooltip, -1, CommandBehaviour.Grayed);
			cs.AddCommand("ViewSpaces", "TextEditor", "Edit", TextEditorSR.EditViewSpacesCmdText,
				TextEditorSR.EditViewSpacesCmdTooltip, 213, CommandBehaviour.Grayed);
			cs.AddCommand("WordWrap", "TextEditor", "Edit", TextEditorSR.EditWordWrapCmdText,
				TextEditorSR.EditWordWrapCmdTooltip, 212, CommandBehaviour.Grayed);
			cs.AddCommand("ShowLineNumbers", "TextEditor", "Edit", TextEditorSR.ShowLineNumbersCmdText,
				TextEditorSR.ShowLineNumbersCmdTooltip, 218, CommandBehaviour.Grayed);
			cs.AddCommand("FormatDocument", "TextEditor", "Edit", TextEditorSR.FormatDocumentCmdText,
				TextEditorSR.FormatDocumentCmdToolTip, 214, CommandBehaviour.GrayedCheckable);
			// MenuEditOutlining and MenuEditBookmarks use the submenu display names as both text
			// and tooltip and have CommandBehaviour.None; the SubEditOutliningMenu and
			// SubEditBookmarksMenu bars further down name them as their command.
			cs.AddCommand("MenuEditOutlining", "TextEditor", "Edit", TextEditorSR.EditOutliningBar_DisplayName, 
				TextEditorSR.EditOutliningBar_DisplayName, -1, CommandBehaviour.None);
			cs.AddCommand("MenuEditBookmarks", "TextEditor", "Edit", TextEditorSR.EditBookmarksBar_DisplayName,
				TextEditorSR.EditBookmarksBar_DisplayName, -1, CommandBehaviour.None);
			cs.AddCommand("ToggleExpansion", "TextEditor", "Edit", TextEditorSR.EditToggleExpansionCmdText,
				TextEditorSR.EditToggleExpansionCmdTooltip, -1, CommandBehaviour.Grayed);
			cs.AddCommand("ToggleAllOutlining", "TextEditor", "Edit", TextEditorSR.EditToggleAllOutliningCmdText,
				TextEditorSR.EditToggleAllOutliningCmdTooltip, -1, CommandBehaviour.Grayed);
			cs.AddCommand("StopOutlining", "TextEditor", "Edit", TextEditorSR.EditStopOutliningCmdText,
				TextEditorSR.EditStopOutliningCmdTooltip, -1, CommandBehaviour.Grayed);
			cs.AddCommand("StartOutlining", "TextEditor", "Edit", TextEditorSR.EditStartOutliningCmdText,
				TextEditorSR.EditStartOutliningCmdTooltip, -1, CommandBehaviour.Grayed);
			// MoveToNavigationBar and LineCut get no text or tooltip and are never placed on a bar
			// in this method, so no visible entry for them is created here.
			cs.AddCommand("MoveToNavigationBar", "TextEditor", "Edit", null,
				null, -1, CommandBehaviour.None);
			cs.AddCommand("LineCut", "TextEditor", "Edit", null,
				null, -1, CommandBehaviour.None);
            // The three font-size commands use CommandBehaviour.None rather than Grayed, and none
            // of them is placed on a bar here.
            cs.AddCommand("IncrementFontSize", "TextEditor", "Edit", TextEditorSR.EditIncrementFontSizeCmdText,
                TextEditorSR.EditIncrementFontSizeCmdTooltip, -1, CommandBehaviour.None);
			cs.AddCommand("DecrementFontSize", "TextEditor", "Edit", TextEditorSR.EditDecrementFontSizeCmdText,
				TextEditorSR.EditDecrementFontSizeCmdTooltip, -1, CommandBehaviour.None);
			cs.AddCommand("SetDefaultFontSize", "TextEditor", "Edit", TextEditorSR.EditSetDefaultFontSizeCmdText,
                TextEditorSR.EditSetDefaulFontSizeCmdTooltip, -1, CommandBehaviour.None);

            // Auto-visibility for "Text" is set before the "Text" toolbar itself is added on the
            // next line.
            uis.SetCommandBarAutoVisibility("Text", "Text");
			// The toolbar and context bars pass no parent and false, while the three Edit submenus
			// name "CREditMenu" as parent and pass true; all of these use Guid.Empty, unlike the
			// code and syntax editor popups below.
			cbs.AddCommandBar(CommandBarType.Toolbar, "Text", GlossaryRes.Text, null, 30, false, null, null, Guid.Empty);
			cbs.AddCommandBar(CommandBarType.Context, "PopupTextEditor", null, null, -1, false, null, null, Guid.Empty);
			cbs.AddCommandBar(CommandBarType.MenuSubmenu, "EditAdvancedMenu", TextEditorSR.EditAdvancedBar_DisplayName, "CREditMenu", 3010, true, null, null, Guid.Empty);
			cbs.AddCommandBar(CommandBarType.MenuSubmenu, "EditBookmarksMenu", TextEditorSR.EditBookmarksBar_DisplayName, "CREditMenu", 3020, true, null, null, Guid.Empty);
			cbs.AddCommandBar(CommandBarType.MenuSubmenu, "EditOutliningMenu", TextEditorSR.EditOutliningBar_DisplayName, "CREditMenu", 3030, true, null, null, Guid.Empty);
			
			// One command can sit on several bars: ToggleBookmark, for example, goes on the "Text"
			// toolbar, "PopupTextEditor", "EditBookmarksMenu" and "SubEditBookmarksMenu", while
			// Cut, Copy and Paste are taken from the "Standard" category.
			cbs.AddBarControl(CommandBarControlType.Item, "DecreaseIndent", "TextEditor", "Text", 1010, null);
			cbs.AddBarControl(CommandBarControlType.Item, "IncreaseIndent", "TextEditor", "Text", 1020, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleBookmark", "TextEditor", "Text", 2010, null);
			cbs.AddBarControl(CommandBarControlType.Item, "PrevBookmark", "TextEditor", "Text", 2020, null);
			cbs.AddBarControl(CommandBarControlType.Item, "NextBookmark", "TextEditor", "Text", 2030, null);			
			cbs.AddBarControl(CommandBarControlType.Item, "ClearBookmarks", "TextEditor", "Text", 2040, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleBookmark", "TextEditor", "PopupTextEditor", 510, null);
			cbs.AddBarControl(CommandBarControlType.Item, "Cut", "Standard", "PopupTextEditor", 1010, null);
			cbs.AddBarControl(CommandBarControlType.Item, "Copy", "Standard", "PopupTextEditor", 1020, null);
			cbs.AddBarControl(CommandBarControlType.Item, "Paste", "Standard", "PopupTextEditor", 1030, null);
			cbs.AddBarControl(CommandBarControlType.Item, "GotoLine", "TextEditor", "CREditMenu", 2020, null);
			cbs.AddBarControl(CommandBarControlType.Item, "MakeUpper", "TextEditor", "EditAdvancedMenu", 510, null);
			cbs.AddBarControl(CommandBarControlType.Item, "MakeLower", "TextEditor", "EditAdvancedMenu", 520, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ViewSpaces", "TextEditor", "EditAdvancedMenu", 530, null);
			cbs.AddBarControl(CommandBarControlType.Item, "WordWrap", "TextEditor", "EditAdvancedMenu", 540, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ShowLineNumbers", "TextEditor", "EditAdvancedMenu", 550, null);
			cbs.AddBarControl(CommandBarControlType.Item, "IncSearch", "Standard", "EditAdvancedMenu", 560, null);
			cbs.AddBarControl(CommandBarControlType.Item, "IncreaseIndent", "TextEditor", "EditAdvancedMenu", 570, null);
			cbs.AddBarControl(CommandBarControlType.Item, "DecreaseIndent", "TextEditor", "EditAdvancedMenu", 580, null);
			// FormatDocument is added last to EditAdvancedMenu but gets 501, the smallest number
			// in that bar, below MakeUpper's 510.
			cbs.AddBarControl(CommandBarControlType.Item, "FormatDocument", "TextEditor", "EditAdvancedMenu", 501, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleBookmark", "TextEditor", "EditBookmarksMenu", 510, null);
			cbs.AddBarControl(CommandBarControlType.Item, "PrevBookmark", "TextEditor", "EditBookmarksMenu", 520, null);
			cbs.AddBarControl(CommandBarControlType.Item, "NextBookmark", "TextEditor", "EditBookmarksMenu", 530, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ClearBookmarks", "TextEditor", "EditBookmarksMenu", 540, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleExpansion", "TextEditor", "EditOutliningMenu", 510, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleAllOutlining", "TextEditor", "EditOutliningMenu", 520, null);
			cbs.AddBarControl(CommandBarControlType.Item, "StopOutlining", "TextEditor", "EditOutliningMenu", 530, null);
			cbs.AddBarControl(CommandBarControlType.Item, "StartOutlining", "TextEditor", "EditOutliningMenu", 540, null);

			// The code editor and syntax editor popups are the only bars here created with a
			// non-empty Guid, taken from ShellConstants.
			cbs.AddCommandBar(CommandBarType.Context, "PopupCodeEditor", null, null, -1, false, null, null, ShellConstants.CodeEditorMenuId);
			cbs.AddBarControl(CommandBarControlType.Item, "Cut", "Standard", "PopupCodeEditor", 110, null);
			cbs.AddBarControl(CommandBarControlType.Item, "Copy", "Standard", "PopupCodeEditor", 120, null);
			cbs.AddBarControl(CommandBarControlType.Item, "Paste", "Standard", "PopupCodeEditor", 130, null);

			cbs.AddCommandBar(CommandBarType.Context, "PopupSyntaxEditor", null, null, -1, false, null, null, ShellConstants.SyntaxEditorMenuId);
			cbs.AddBarControl(CommandBarControlType.Item, "Cut", "Standard", "PopupSyntaxEditor", 1010, null);
			cbs.AddBarControl(CommandBarControlType.Item, "Copy", "Standard", "PopupSyntaxEditor", 1020, null);
			cbs.AddBarControl(CommandBarControlType.Item, "Paste", "Standard", "PopupSyntaxEditor", 1030, null);
			cbs.AddBarControl(CommandBarControlType.Item, "WordWrap", "TextEditor", "PopupSyntaxEditor", 1110, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ShowLineNumbers", "TextEditor", "PopupSyntaxEditor", 1110, null);
			// Unlike the Edit submenus, these two hang off PopupSyntaxEditor and pass a command
			// name and category ("MenuEditOutlining" or "MenuEditBookmarks", "TextEditor"),
			// linking each to a command from the first block; both are created before the controls
			// placed on them below.
			cbs.AddCommandBar(CommandBarType.MenuSubmenu, "SubEditOutliningMenu", TextEditorSR.EditOutliningBar_DisplayName, "PopupSyntaxEditor",
				2010, true, "MenuEditOutlining", "TextEditor", Guid.Empty);
			cbs.AddCommandBar(CommandBarType.MenuSubmenu, "SubEditBookmarksMenu", TextEditorSR.EditBookmarksBar_DisplayName, "PopupSyntaxEditor",
				2110, true, "MenuEditBookmarks", "TextEditor", Guid.Empty);
			// The syntax-editor bookmark and outlining submenus repeat the same four items, with
			// the same 510 to 540 numbers, as EditBookmarksMenu and EditOutliningMenu.
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleBookmark", "TextEditor", "SubEditBookmarksMenu", 510, null);
			cbs.AddBarControl(CommandBarControlType.Item, "PrevBookmark", "TextEditor", "SubEditBookmarksMenu", 520, null);
			cbs.AddBarControl(CommandBarControlType.Item, "NextBookmark", "TextEditor", "SubEditBookmarksMenu", 530, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ClearBookmarks", "TextEditor", "SubEditBookmarksMenu", 540, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleExpansion", "TextEditor", "SubEditOutliningMenu", 510, null);
			cbs.AddBarControl(CommandBarControlType.Item, "ToggleAllOutlining", "TextEditor", "SubEditOutliningMenu", 520, null);
			cbs.AddBarControl(CommandBarControlType.Item, "StopOutlining", "TextEditor", "SubEditOutliningMenu", 530, null);
			cbs.AddBarControl(CommandBarControlType.Item, "StartOutlining", "TextEditor", "SubEditOutliningMenu", 540, null);
		}
	}
}
