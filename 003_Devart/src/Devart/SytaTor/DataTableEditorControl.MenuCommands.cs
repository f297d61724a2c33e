/*
 * Builds the data editor's menus and binds their commands to this control's handlers, then maps
 * quick-filter command ids to comparison format strings. RegisterMenuCommands is static and works
 * only through ServiceManager. It lays out popups and buttons under one parent menu name, and each
 * submenu name is that parent name plus a suffix. RegisterHandlers attaches delegates on this
 * instance to plain command ids, so each id string must match the one used when the button was
 * added, character for character. Both methods test the same ServiceManager.Features flags, which
 * keeps buttons and their handlers appearing together. GetFilterFormat accepts exactly the six
 * comparison ids placed in the Quick Filter popup.
 */
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.Interfaces;
using System;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor
{
    public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
    {
        /// <summary>
        /// Lays out one complete menu tree under the parent named menuName, using only static
        /// services, so nothing here depends on a control instance. Popups are created with
        /// AddCommandBar and leaf buttons with AddBarControl. Every child names its parent by
        /// string, and each popup is created in this method before the buttons that name it as
        /// their parent. The same tree is built for any parent name, but context menus get extra
        /// items.
        /// </summary>
        private static void RegisterMenuCommands(string menuName)
        {
            ICommandBarService commandBars;
            bool isContextMenu;
            string setValueMenu, quickFilterMenu;
            string dataLayoutMenu;
            string sendToMenu;
            string generateScriptAsMenu;
            string copySpecialMenu;
            // The locals declared above are assigned here in one block, so every derived name is
            // ready before the first registration call.
            commandBars = ServiceManager.CommandBars;
            // isContextMenu is false only for the exact name "MenuData". For example, "MenuData"
            // gives false and "DataViewPopupMenu" gives true. Only when it is true are the
            // Generate Script As popup and its submenus, Paste, ShowDataViewer, Print and Options
            // added.
            isContextMenu = menuName != "MenuData";
            // Each submenu name is the parent name plus a fixed suffix, so two parents get
            // separate popups without name clashes. With menuName "MenuData", sendToMenu becomes
            // "MenuDataSendToMenu", which is the id RegisterHandlers gives a status delegate.
            setValueMenu = menuName + "SetValue";
            quickFilterMenu = menuName + "QuickFilter";
            dataLayoutMenu = menuName + "DataLayout";
            sendToMenu = menuName + "SendToMenu";
            generateScriptAsMenu = menuName + "GenerateScriptAs";
            copySpecialMenu = menuName + "CopySpecial";
            ICommandService commands = ServiceManager.Commands;
            // These commands take the prefixed popup names as their ids, and the popups created
            // below pass the same names as their command id, the argument after true. Send To
            // alone uses CommandBehaviour.DynamicText; the others use the default CommandBehaviour
            // value.
            commands.AddCommand(setValueMenu, "DataEditor", string.Empty, DataEditorSR.SetValueMenu, null, -1,
                default(CommandBehaviour));
            // The Generate Script As command is added whenever the feature is available, even for
            // "MenuData". Its popup, however, is created further down only when isContextMenu is
            // also true.
            if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAs"))
            {
                commands.AddCommand(generateScriptAsMenu, "DataEditor", string.Empty,
                    DbStringsRes.GenerateScriptAsCmdText, null, -1, default(CommandBehaviour));
            }

            commands.AddCommand(dataLayoutMenu, "DataEditor", string.Empty, DataEditorSR.DataLayoutMenu, null, -1,
                default(CommandBehaviour));
            commands.AddCommand(sendToMenu, "DataEditor", string.Empty, DbStringsRes.SendToCmdText, null, -1,
                CommandBehaviour.DynamicText);
            commands.AddCommand(copySpecialMenu, "DataEditor", string.Empty, DataEditorSR.CopySpecialCmdText, null, -1,
                default(CommandBehaviour));
            // Each popup call passes its type, name, caption, parent, a number, true, a command
            // id, the "DataEditor" group and an empty Guid. Set Value, Data Layout, Send To and
            // Copy Special use their own prefixed names as command ids.
            commandBars.AddCommandBar(CommandBarType.Popup, setValueMenu, DataEditorSR.SetValueMenu, menuName, 1010,
                true, setValueMenu, "DataEditor", default(Guid));
            // Unlike its siblings, the Quick Filter popup uses the fixed command id
            // "QuickFilterMenu" rather than quickFilterMenu. RegisterHandlers binds that one id to
            // OnHandlerGetStatus_AllowFilterBySelection for every parent menu.
            commandBars.AddCommandBar(CommandBarType.Popup, quickFilterMenu, DataEditorSR.QuickFilterMenu, menuName,
                2010, true, "QuickFilterMenu", "DataEditor", default(Guid));
            commandBars.AddCommandBar(CommandBarType.Popup, dataLayoutMenu, DataEditorSR.DataLayoutMenu, menuName,
                2090, true, dataLayoutMenu, "DataEditor", default(Guid));
            commandBars.AddCommandBar(CommandBarType.Popup, sendToMenu, DbStringsRes.SendToCmdText, menuName, 3070,
                true, sendToMenu, "DataEditor", default(Guid));
            // Copy Special gets 525, which falls between Copy With Header (523) and Paste (530).
            // If the bar orders items by this number, the popup lands after the copy buttons and
            // before the paste buttons.
            commandBars.AddCommandBar(CommandBarType.Popup, copySpecialMenu, DataEditorSR.CopySpecialCmdText,
                menuName, 525, true, copySpecialMenu, "DataEditor", default(Guid));
            // The non-short-circuit & evaluates both boolean operands, and the result equals that
            // of &&. The popup appears only when the feature is on and the parent is not
            // "MenuData", so the main data menu never shows it even though its command exists
            // there.
            if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAs") & isContextMenu)
            {
                commandBars.AddCommandBar(CommandBarType.Popup, generateScriptAsMenu,
                    DbStringsRes.GenerateScriptAsCmdText, menuName, 3064, true, menuName + "GenerateScriptAs",
                    "DataEditor", default(Guid));
            }

            // Buttons refer to commands by id and group. Copy, Paste, Print and Options use the
            // "Standard" group, so RegisterHandlers also registers their delegates under
            // "Standard"; registering them under "DataEditor" would not match these buttons.
            commandBars.AddBarControl(CommandBarControlType.Button, "RefreshData", "DataEditor", menuName, 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "Copy", "Standard", menuName, 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyWithHeader", "DataEditor", menuName, 523, null);
            // CopyColNames and CopyColNamesTypes sit directly inside Copy Special, while the four
            // format popups below nest one level deeper.
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyColNames", "DataEditor", copySpecialMenu, 20,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyColNamesTypes", "DataEditor",
                copySpecialMenu, 30, null);
            // Every export format repeats one shape: a popup named menuName plus a format suffix,
            // placed inside Copy Special, holding a file button at 1 and a clipboard button at 2.
            // Each popup's command id ("CopyCsv" here) is fixed rather than prefixed.
            // RegisterHandlers gives these ids OnHandlerGetStatus_OnCopyEnabled, and gives the
            // buttons lambdas that call ExportSelectedRows with the matching FileFormats value.
            string copyCsvMenu = menuName + "CopyCsv";
            commandBars.AddCommandBar(CommandBarType.Popup, copyCsvMenu, DataEditorSR.CopyCsvCmdText,
                copySpecialMenu, 110, true, "CopyCsv", "DataEditor", default(Guid));
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyCsvToFile", "DataEditor", copyCsvMenu, 1,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyCsvToClipboard", "DataEditor", copyCsvMenu,
                2, null);
            // The XML, HTML and JSON buttons have ids without the "To" that the CSV button ids
            // contain. They must stay exactly as written because RegisterHandlers binds these same
            // strings.
            string copyXmlMenu = menuName + "CopyXml";
            commandBars.AddCommandBar(CommandBarType.Popup, copyXmlMenu, DataEditorSR.CopyXmlCmdText,
                copySpecialMenu, 120, true, "CopyXml", "DataEditor", default(Guid));
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyXmlFile", "DataEditor", copyXmlMenu, 1, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyXmlClipboard", "DataEditor", copyXmlMenu, 2,
                null);
            string copyHtmlMenu = menuName + "CopyHtml";
            commandBars.AddCommandBar(CommandBarType.Popup, copyHtmlMenu, DataEditorSR.CopyHtmlCmdText,
                copySpecialMenu, 130, true, "CopyHtml", "DataEditor", default(Guid));
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyHtmlFile", "DataEditor", copyHtmlMenu, 1,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyHtmlClipboard", "DataEditor", copyHtmlMenu, 2,
                null);
            string copyJsonMenu = menuName + "CopyJson";
            commandBars.AddCommandBar(CommandBarType.Popup, copyJsonMenu, DataEditorSR.CopyJsonCmdText,
                copySpecialMenu, 140, true, "CopyJson", "DataEditor", default(Guid));
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyJsonFile", "DataEditor", copyJsonMenu, 1,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CopyJsonClipboard", "DataEditor", copyJsonMenu, 2,
                null);
            // Paste is offered only in context menus, while PasteAsNewRecords is added under every
            // parent.
            if (isContextMenu)
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "Paste", "Standard", menuName, 530, null);
            }

            commandBars.AddBarControl(CommandBarControlType.Button, "PasteAsNewRecords", "DataEditor", menuName, 540,
                null);
            // The four value setters attach to setValueMenu, not menuName, so they appear only
            // inside the Set Value popup, at 20 to 50.
            commandBars.AddBarControl(CommandBarControlType.Button, "SetToNull", "DataEditor", setValueMenu, 20, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "SetToEmptyString", "DataEditor", setValueMenu, 30,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "SetToNow", "DataEditor", setValueMenu, 40, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "SetToZero", "DataEditor", setValueMenu, 50, null);
            // The row editing buttons NewRow, EndEdit, CancelEdit and DeleteRow go straight under
            // the parent, in steps of 10 from 1030. The Set Value popup sits just before them at
            // 1010.
            commandBars.AddBarControl(CommandBarControlType.Button, "NewRow", "DataEditor", menuName, 1030, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "EndEdit", "DataEditor", menuName, 1040, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CancelEdit", "DataEditor", menuName, 1050, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "DeleteRow", "DataEditor", menuName, 1060, null);
            // The Quick Filter popup holds six comparison filters and FilterCondition. The six
            // comparison ids are exactly the keys GetFilterFormat accepts. FilterCondition is not
            // one of them, and RegisterHandlers gives it a separate execute delegate.
            commandBars.AddBarControl(CommandBarControlType.Button, "FilterEqual", "DataEditor", quickFilterMenu, 20,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "FilterNotEqual", "DataEditor", quickFilterMenu,
                30, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "FilterMore", "DataEditor", quickFilterMenu, 40,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "FilterMoreOrEqual", "DataEditor",
                quickFilterMenu, 50, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "FilterLess", "DataEditor", quickFilterMenu, 60,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "FilterLessOrEqual", "DataEditor",
                quickFilterMenu, 70, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "FilterCondition", "DataEditor", quickFilterMenu,
                80, null);
            // ClearSorting is added before VisibleColumns but gets a higher number (2040 against
            // 2030). If the bar sorts by number, VisibleColumns is shown first.
            commandBars.AddBarControl(CommandBarControlType.Button, "ClearSorting", "DataEditor", menuName, 2040, null);
            commandBars.AddBarControl(CommandBarControlType.Button, "VisibleColumns", "DataEditor", menuName, 2030,
                null);
            // Both view mode buttons attach to the Data Layout popup rather than the parent.
            commandBars.AddBarControl(CommandBarControlType.Button, "GridViewMode", "DataEditor", dataLayoutMenu, 10,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "CardViewMode", "DataEditor", dataLayoutMenu, 20,
                null);
            commandBars.AddBarControl(CommandBarControlType.Button, "AutoSearchMode", "DataEditor", menuName, 3010,
                null);
            // ShowDataViewer is added only to context menus.
            if (isContextMenu)
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "ShowDataViewer", "DataEditor", menuName, 3040,
                    null);
            }

            // RegisterHandlers tests the same "DataExport" flag before binding ExportData, so the
            // button and its delegates are present or absent together.
            if (ServiceManager.Features.IsAvailable("DataExport"))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "ExportData", "DataEditor", menuName, 3050,
                    null);
            }

            // This is the same condition that created the Generate Script As popup, so every
            // submenu added here has its parent. Insert, Where In, Where And/Or and Update are
            // always added under it, while Bulk Insert and Insert Tmp Table each need one more
            // feature. Every submenu holds a SQL document button at 1, a file button at 2 and a
            // clipboard button at 3.
            if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAs") & isContextMenu)
            {
                string generateAsInsertMenu = menuName + "GenerateAsInsert";
                commandBars.AddCommandBar(CommandBarType.Popup, generateAsInsertMenu,
                    DbStringsRes.GenerateScriptAsInsertCmdText, generateScriptAsMenu, 30, true, "GenerateAsInsert",
                    "DataEditor", default(Guid));
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsInsertToSqlDocument", "DataEditor",
                    generateAsInsertMenu, 1, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsInsertToFile", "DataEditor",
                    generateAsInsertMenu, 2, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsInsertToClipboard", "DataEditor",
                    generateAsInsertMenu, 3, null);
                // The Bulk Insert submenu sits at 40, between Insert (30) and Where In (60), and
                // is skipped entirely when its feature is off.
                if (ServiceManager.Features.IsAvailable("GenerateScriptAsBulkInsert"))
                {
                    string generateAsBulkInsertMenu = menuName + "GenerateAsBulkInsert";
                    commandBars.AddCommandBar(CommandBarType.Popup, generateAsBulkInsertMenu,
                        DbStringsRes.GenerateScriptAsBulkInsertCmdText, generateScriptAsMenu, 40, true,
                        "GenerateAsBulkInsert", "DataEditor", default(Guid));
                    commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsBulkInsertToSqlDocument",
                        "DataEditor", generateAsBulkInsertMenu, 1, null);
                    commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsBulkInsertToFile", "DataEditor",
                        generateAsBulkInsertMenu, 2, null);
                    // This clipboard id must match the id bound in RegisterHandlers character for
                    // character; changing one string without the other leaves the button with no
                    // execute delegate.
                    commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsBulkInsertToClibpard",
                        "DataEditor", generateAsBulkInsertMenu, 3, null);
                }

                // The Insert Tmp Table submenu is likewise optional and sits at 50.
                // RegisterHandlers checks the same flag before binding its buttons.
                if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAsInsertTmpTable"))
                {
                    string generateAsInsertTmpTableMenu = menuName + "GenerateAsInsertTmpTable";
                    commandBars.AddCommandBar(CommandBarType.Popup, generateAsInsertTmpTableMenu,
                        DbStringsRes.GenerateScriptAsInsertTmpTable, generateScriptAsMenu, 50, true,
                        "GenerateAsInsertTmpTable", "DataEditor", default(Guid));
                    commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsInsertTmpTableToSqlDocument",
                        "DataEditor", generateAsInsertTmpTableMenu, 1, null);
                    commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsInsertTmpTableToFile",
                        "DataEditor", generateAsInsertTmpTableMenu, 2, null);
                    // As with the Bulk Insert clipboard button, this id must equal the string
                    // RegisterHandlers binds.
                    commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsInsertTmpTableToClipbard",
                        "DataEditor", generateAsInsertTmpTableMenu, 3, null);
                }

                // Where In, Where And/Or and Update follow at 60, 70 and 80 with the same
                // three-button layout.
                string generateAsWhereInMenu = menuName + "GenerateAsWhereIn";
                commandBars.AddCommandBar(CommandBarType.Popup, generateAsWhereInMenu,
                    DbStringsRes.GenerateScriptAsWhereInCmdText, generateScriptAsMenu, 60, true, "GenerateAsWhereIn",
                    "DataEditor", default(Guid));
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsWhereInToSqlDocument", "DataEditor",
                    generateAsWhereInMenu, 1, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsWhereInToFile", "DataEditor",
                    generateAsWhereInMenu, 2, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsWhereInToClipboard", "DataEditor",
                    generateAsWhereInMenu, 3, null);
                string generateAsWhereAndOrMenu = menuName + "GenerateAsWhereAndOr";
                commandBars.AddCommandBar(CommandBarType.Popup, generateAsWhereAndOrMenu,
                    DbStringsRes.GenerateScriptAsWhereAndOrCmdText, generateScriptAsMenu, 70, true,
                    "GenerateAsWhereAndOr", "DataEditor", default(Guid));
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsWhereAndOrToSqlDocument",
                    "DataEditor", generateAsWhereAndOrMenu, 1, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsWhereAndOrToFile", "DataEditor",
                    generateAsWhereAndOrMenu, 2, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsWhereAndOrToClipboard",
                    "DataEditor", generateAsWhereAndOrMenu, 3, null);
                string generateAsUpdateMenu = menuName + "GenerateAsUpdate";
                commandBars.AddCommandBar(CommandBarType.Popup, generateAsUpdateMenu,
                    DbStringsRes.GenerateScriptAsUpdateCmdText, generateScriptAsMenu, 80, true, "GenerateAsUpdate",
                    "DataEditor", default(Guid));
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsUpdateToSqlDocument", "DataEditor",
                    generateAsUpdateMenu, 1, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsUpdateToFile", "DataEditor",
                    generateAsUpdateMenu, 2, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateAsUpdateToClipboard", "DataEditor",
                    generateAsUpdateMenu, 3, null);
            }

            // Each Send To entry depends on one feature flag: QueryBuilder, DataReport,
            // DataReportCharts or PivotGrid. RegisterHandlers binds their delegates under the same
            // flags.
            if (ServiceManager.Features.IsAvailable("QueryBuilder"))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "NewQuery", "DataEditor", sendToMenu, 10, null);
            }

            if (ServiceManager.Features.IsAvailable("DataReport"))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "NewReport", "DataEditor", sendToMenu, 20, null);
            }

            if (ServiceManager.Features.IsAvailable("DataReportCharts"))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "GenerateCharts", "DataEditor", sendToMenu, 30,
                    null);
            }

            if (ServiceManager.Features.IsAvailable("PivotGrid"))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "NewPivotGrid", "DataEditor", sendToMenu, 40,
                    null);
            }

            // Print and Options close the context menu at 4050 and 4060. Both use the "Standard"
            // group.
            if (isContextMenu)
            {
                commandBars.AddBarControl(CommandBarControlType.Button, "Print", "Standard", menuName, 4050, null);
                commandBars.AddBarControl(CommandBarControlType.Button, "Options", "Standard", menuName, 4060, null);
            }

        }

        /// <summary>
        /// Binds command ids in the "DataEditor" and "Standard" groups to delegates on this
        /// instance. Each call passes an action delegate and then a status delegate. The paging
        /// lambdas show the pattern: the first calls MoveNextPage and similar methods, and the
        /// second assigns c.Enabled. Either delegate can be null. Popup ids get only a status
        /// delegate, and the leaf export and script buttons get only an action delegate.
        /// </summary>
        private void RegisterHandlers()
        {
            this.RegisterCommandHandlers("SelectAll", "DataEditor", OnHandlerExecute_SelectAll, OnHandlerGetStatus_SelectAll);
            this.RegisterCommandHandlers("BestFit", "DataEditor", OnHandlerExecute_AutoColumnWidth, OnHandlerGetStatus_AutoColumnWidth);
            // The lambda ignores its command, status and parameter arguments and simply calls
            // ShowPrintPreview.
            this.RegisterCommandHandlers("Print", "Standard", (ICommand c, ref CommandStatus s, object p) => ShowPrintPreview(), OnHandlerGetStatus_OnPrintEnabled);
            this.RegisterCommandHandlers("AutoSearchMode", "DataEditor", OnHandlerExecute_OnAutoSearchModeChecked, OnHandlerGetStatus_OnAutoSearchModeEnabled);
            this.RegisterCommandHandlers("RefreshData", "DataEditor", OnHandlerExecute_OnStartRefreshData, OnHandlerGetStatus_OnStartRefreshDataEnabled);
            this.RegisterCommandHandlers("StopRefreshData", "DataEditor", OnHandlerExecute_OnStopRefreshData, OnHandlerGetStatus_OnStopRefreshDataEnabled);
            this.RegisterCommandHandlers("PaginalMode", "DataEditor", OnHandlerExecute_OnPagingModeChecked, OnHandlerGetStatus_OnPagingModeChecked);
            // Each paging status delegate sets c.Enabled from the matching CanMove check.
            // MoveFirstPage is the only move method given an argument, true.
            this.RegisterCommandHandlers("FirstPage", "DataEditor", (ICommand c, ref CommandStatus s, object p) => MoveFirstPage(true), (ICommand c, ref CommandStatus s, object p) => c.Enabled = CanMoveFirstPage());
            this.RegisterCommandHandlers("PrevPage", "DataEditor", (ICommand c, ref CommandStatus s, object p) => MovePreviousPage(), (ICommand c, ref CommandStatus s, object p) => c.Enabled = CanMovePreviousPage());
            this.RegisterCommandHandlers("NextPage", "DataEditor", (ICommand c, ref CommandStatus s, object p) => MoveNextPage(), (ICommand c, ref CommandStatus s, object p) => c.Enabled = CanMoveNextPage());
            this.RegisterCommandHandlers("LastPage", "DataEditor", (ICommand c, ref CommandStatus s, object p) => MoveLastPage(), (ICommand c, ref CommandStatus s, object p) => c.Enabled = CanMoveLastPage());
            // These ids match the two buttons placed in the Data Layout popup.
            this.RegisterCommandHandlers("GridViewMode", "DataEditor", OnHandlerExecute_OnTableViewChecked, OnHandlerGetStatus_OnTableViewChecked);
            this.RegisterCommandHandlers("CardViewMode", "DataEditor", OnHandlerExecute_OnCardViewModeChecked, OnHandlerGetStatus_OnCardViewModeChecked);
            // SelectRow and SelectColumn share the second handler OnHandlerGetStatus_OpenDetails but have separate first
            // handlers.
            this.RegisterCommandHandlers("SelectRow", "DataEditor", OnHandlerExecute_SelectRow, OnHandlerGetStatus_OpenDetails);
            this.RegisterCommandHandlers("SelectColumn", "DataEditor", (ICommand c, ref CommandStatus s, object p) => SelectFocusedColumnCells(), OnHandlerGetStatus_OpenDetails);
            if (ServiceManager.Features.IsAvailable("DataExport"))
            {
                // The same "DataExport" flag gates the ExportData button in RegisterMenuCommands.
                this.RegisterCommandHandlers("ExportData", "DataEditor", OnHandlerExecute_ExportData, OnHandlerGetStatus_OnExportDataEnabled);
            }

            // Handlers are bound whenever the feature is on, regardless of which parents received
            // the popup. Submenu ids get only a status delegate, and their buttons get only an
            // action delegate.
            if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAs"))
            {
                this.RegisterCommandHandlers("GenerateAsWhereIn", "DataEditor", null, OnHandlerGetStatus_GenerateAsInsertTmpTableButtons);
                this.RegisterCommandHandlers("GenerateAsWhereInToFile", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeWhereIn, null);
                this.RegisterCommandHandlers("GenerateAsWhereInToSqlDocument", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeQueryWhereIn, null);
                this.RegisterCommandHandlers("GenerateAsWhereInToClipboard", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeClipboardWhereIn, null);
                // WhereAndOr, InsertTmpTable, Insert, BulkInsert and Update submenus all share
                // OnHandlerGetStatus_GenerateAsUpdate, while WhereIn uses OnHandlerGetStatus_GenerateAsInsertTmpTableButtons.
                this.RegisterCommandHandlers("GenerateAsWhereAndOr", "DataEditor", null, OnHandlerGetStatus_GenerateAsUpdate);
                this.RegisterCommandHandlers("GenerateAsWhereAndOrToFile", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeWhereAndOr, null);
                this.RegisterCommandHandlers("GenerateAsWhereAndOrToSqlDocument", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeQueryWhereAndOr, null);
                this.RegisterCommandHandlers("GenerateAsWhereAndOrToClipboard", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeClipboardWhereAndOr, null);
                // This nested flag mirrors the one around the Insert Tmp Table submenu in
                // RegisterMenuCommands, so its buttons and handlers come and go together.
                if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAsInsertTmpTable"))
                {
                    this.RegisterCommandHandlers("GenerateAsInsertTmpTable", "DataEditor", null, OnHandlerGetStatus_GenerateAsUpdate);
                    this.RegisterCommandHandlers("GenerateAsInsertTmpTableToFile", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeInsertTmpTable, null);
                    this.RegisterCommandHandlers("GenerateAsInsertTmpTableToSqlDocument", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeQueryInsertTmpTable, null);
                    // This id is the same string as the button added to the Insert Tmp Table
                    // submenu.
                    this.RegisterCommandHandlers("GenerateAsInsertTmpTableToClipbard", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeClipboardInsertTmpTable, null);
                }

                this.RegisterCommandHandlers("GenerateAsInsert", "DataEditor", null, OnHandlerGetStatus_GenerateAsUpdate);
                this.RegisterCommandHandlers("GenerateAsInsertToFile", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeInsert, null);
                this.RegisterCommandHandlers("GenerateAsInsertToSqlDocument", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeQueryInsert, null);
                this.RegisterCommandHandlers("GenerateAsInsertToClipboard", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeClipboardInsert, null);
                // This nested flag mirrors the Bulk Insert check in RegisterMenuCommands.
                if (ServiceManager.Features.IsAvailable("GenerateScriptAsBulkInsert"))
                {
                    this.RegisterCommandHandlers("GenerateAsBulkInsert", "DataEditor", null, OnHandlerGetStatus_GenerateAsUpdate);
                    this.RegisterCommandHandlers("GenerateAsBulkInsertToFile", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeBulkInsert, null);
                    this.RegisterCommandHandlers("GenerateAsBulkInsertToSqlDocument", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeQueryBulkInsert, null);
                    // This id must match the Bulk Insert clipboard button string exactly.
                    this.RegisterCommandHandlers("GenerateAsBulkInsertToClibpard", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeClipboardBulkInsert, null);
                }

                this.RegisterCommandHandlers("GenerateAsUpdate", "DataEditor", null, OnHandlerGetStatus_GenerateAsUpdate);
                this.RegisterCommandHandlers("GenerateAsUpdateToFile", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeUpdate, null);
                this.RegisterCommandHandlers("GenerateAsUpdateToSqlDocument", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeQueryUpdate, null);
                this.RegisterCommandHandlers("GenerateAsUpdateToClipboard", "DataEditor", OnHandlerExecuteDataForm_GenerateSourceCodeClipboardUpdate, null);
            }

            // These two ids equal sendToMenu from RegisterMenuCommands when menuName is "MenuData"
            // or "DataViewPopupMenu". QueryPivotGridStatus therefore drives both Send To popups.
            if (ServiceManager.Features.IsAvailable("QueryBuilder") ||
                ServiceManager.Features.IsAvailable("DataReport") ||
                ServiceManager.Features.IsAvailable("PivotGrid"))
            {
                this.RegisterCommandHandlers("MenuDataSendToMenu", "DataEditor", null, QueryPivotGridStatus);
                this.RegisterCommandHandlers("DataViewPopupMenuSendToMenu", "DataEditor", null, QueryPivotGridStatus);
            }

            if (ServiceManager.Features.IsAvailable("DataReportCharts"))
            {
                // Charts, query, report and pivot commands each use the same single flag that adds
                // their Send To button.
                this.RegisterCommandHandlers("GenerateCharts", "DataEditor", ExecuteGenerateCharts, QueryGenerateChartsStatus);
            }

            if (ServiceManager.Features.IsAvailable("QueryBuilder"))
            {
                this.RegisterCommandHandlers("NewQuery", "DataEditor", ExecuteNewQueryBuilder, QueryNewQueryBuilderStatus);
            }

            if (ServiceManager.Features.IsAvailable("DataReport"))
            {
                this.RegisterCommandHandlers("NewReport", "DataEditor", ExecuteNewReport, QueryNewReportStatus);
            }

            if (ServiceManager.Features.IsAvailable("PivotGrid"))
            {
                this.RegisterCommandHandlers("NewPivotGrid", "DataEditor", ExecuteNewPivotGrid, QueryNewPivotGridStatus);
            }

            // The page size list and the row editing commands below are bound unconditionally,
            // with no feature check.
            this.RegisterCommandHandlers("PageLengthCombo", "DataEditor", OnHandlerExecuteDataForm_PageSizeList, OnHandlerGetStatus_PageSizeList);
            this.RegisterCommandHandlers("NewRow", "DataEditor", OnHandlerExecute_AddRow, OnHandlerGetStatus_AllowAddNewRow);
            this.RegisterCommandHandlers("DeleteRow", "DataEditor", OnHandlerExecute_DeleteRow, OnHandlerGetStatus_AllowDeleteRow);
            this.RegisterCommandHandlers("SetToNull", "DataEditor", OnHandlerExecute_SetNull, OnHandlerGetStatus_AllowSetNull);
            this.RegisterCommandHandlers("SetToEmptyString", "DataEditor", OnHandlerExecute_SetEmptyString, OnHandlerGetStatus_AllowSetEmptyStr);
            this.RegisterCommandHandlers("SetToNow", "DataEditor", OnHandlerExecute_SetDateTimeNow, OnHandlerGetStatus_AllowSetDateTimeNow);
            this.RegisterCommandHandlers("SetToZero", "DataEditor", OnHandlerExecute_SetZero, OnHandlerGetStatus_AllowSetZero);
            this.RegisterCommandHandlers("EndEdit", "DataEditor", OnHandlerExecute_EndEdit, OnHandlerGetStatus_AllowEndEdit);
            this.RegisterCommandHandlers("CancelEdit", "DataEditor", OnHandlerExecute_CancelEdit, OnHandlerGetStatus_AllowCancelEdit);
            this.RegisterCommandHandlers("ClearSorting", "DataEditor", ExecuteClearSorting, QueryCommandEnabledStatus);
            this.RegisterCommandHandlers("VisibleColumns", "DataEditor", ExecuteColumnsCustomization, QueryColumnsCustomizationStatus);
            this.RegisterCommandHandlers("QuickFilterMenu", "DataEditor", null, OnHandlerGetStatus_AllowFilterBySelection);
            // One action delegate and one status delegate serve all six comparison ids. These six
            // ids are exactly the cases GetFilterFormat handles.
            this.RegisterCommandHandlers("FilterEqual", "DataEditor", OnHandlerExecute_FilterBySelectedValue, OnHandlerGetStatus_FilterBySelectedValue);
            this.RegisterCommandHandlers("FilterNotEqual", "DataEditor", OnHandlerExecute_FilterBySelectedValue, OnHandlerGetStatus_FilterBySelectedValue);
            this.RegisterCommandHandlers("FilterMore", "DataEditor", OnHandlerExecute_FilterBySelectedValue, OnHandlerGetStatus_FilterBySelectedValue);
            this.RegisterCommandHandlers("FilterMoreOrEqual", "DataEditor", OnHandlerExecute_FilterBySelectedValue, OnHandlerGetStatus_FilterBySelectedValue);
            this.RegisterCommandHandlers("FilterLess", "DataEditor", OnHandlerExecute_FilterBySelectedValue, OnHandlerGetStatus_FilterBySelectedValue);
            this.RegisterCommandHandlers("FilterLessOrEqual", "DataEditor", OnHandlerExecute_FilterBySelectedValue, OnHandlerGetStatus_FilterBySelectedValue);
            // FilterCondition uses its own action delegate,
            // OnHandlerExecute_FilterEditorForCurrentColumn, and its own status delegate.
            // GetFilterFormat has no case for this id.
            this.RegisterCommandHandlers("FilterCondition", "DataEditor", OnHandlerExecute_FilterEditorForCurrentColumn, OnHandlerGetStatus_FilterSelectedSupported);
            // Copy is registered under "Standard", matching the group of the Copy button added in
            // RegisterMenuCommands.
            this.RegisterCommandHandlers("Copy", "Standard", OnHandlerExecute_Copy, OnHandlerGetStatus_OnExportToFileEnabled);
            this.RegisterCommandHandlers("CopySpecial", "DataEditor", null, OnHandlerGetStatus_OnCopyAsEnabled);
            // CopyWithHeader shares its second handler OnHandlerGetStatus_OnCopyAsEnabled with CopySpecial.
            this.RegisterCommandHandlers("CopyWithHeader", "DataEditor", OnHandlerExecute_OnCopyWithHeader, OnHandlerGetStatus_OnCopyAsEnabled);
            // The column-name copies and the four format popups share
            // OnHandlerGetStatus_OnCopyEnabled, so one condition governs most of the Copy Special
            // contents.
            this.RegisterCommandHandlers("CopyColNames", "DataEditor", OnHandlerExecute_OnCopyColNames, OnHandlerGetStatus_OnCopyEnabled);
            this.RegisterCommandHandlers("CopyColNamesTypes", "DataEditor", OnHandlerExecute_OnCopyColNamesTypes, OnHandlerGetStatus_OnCopyEnabled);
            this.RegisterCommandHandlers("CopyCsv", "DataEditor", null, OnHandlerGetStatus_OnCopyEnabled);
            this.RegisterCommandHandlers("CopyXml", "DataEditor", null, OnHandlerGetStatus_OnCopyEnabled);
            this.RegisterCommandHandlers("CopyHtml", "DataEditor", null, OnHandlerGetStatus_OnCopyEnabled);
            this.RegisterCommandHandlers("CopyJson", "DataEditor", null, OnHandlerGetStatus_OnCopyEnabled);
            // Each export lambda calls ExportSelectedRows with a FileFormats value. The file
            // variants pass true as a second argument and the clipboard variants leave it out.
            this.RegisterCommandHandlers("CopyCsvToClipboard", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Csv), null);
            this.RegisterCommandHandlers("CopyCsvToFile", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Csv, true), null);
            this.RegisterCommandHandlers("CopyXmlClipboard", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Xml), null);
            this.RegisterCommandHandlers("CopyXmlFile", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Xml, true), null);
            this.RegisterCommandHandlers("CopyHtmlClipboard", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Html), null);
            this.RegisterCommandHandlers("CopyHtmlFile", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Html, true), null);
            this.RegisterCommandHandlers("CopyJsonClipboard", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Json), null);
            this.RegisterCommandHandlers("CopyJsonFile", "DataEditor", (ICommand c, ref CommandStatus s, object p) => ExportSelectedRows(FileFormats.Json, true), null);
            // Paste is bound under "Standard", like its button, while PasteAsNewRecords uses
            // "DataEditor".
            this.RegisterCommandHandlers("Paste", "Standard", OnHandlerExecute_OnPasteFromClipboard, OnHandlerGetStatus_OnCopyToClipboardEnabled);
            this.RegisterCommandHandlers("PasteAsNewRecords", "DataEditor", OnHandlerExecute_PasteAsNew, OnHandlerGetStatus_OnPasteFromClipboardEnabled);
            // Options gets an action delegate only, with no status delegate.
            this.RegisterCommandHandlers("Options", "Standard", ExecuteEditOptions, null);
            // This id equals generateScriptAsMenu when menuName is "DataViewPopupMenu".
            this.RegisterCommandHandlers("DataViewPopupMenuGenerateScriptAs", "DataEditor", null, null);
        }

        /// <summary>
        /// Turns a quick-filter command id into a composite format string, with {0} as the left
        /// operand and {1} as the right. For example,
        /// string.Format(GetFilterFormat("FilterMoreOrEqual"), "[Price]", "10") yields "[Price]
        /// &gt;= 10". Any other id, including "FilterCondition" or null, falls to the default case
        /// and throws ArgumentException naming filterCommandName.
        /// </summary>
        private static string GetFilterFormat(string filterCommandName)
        {
            switch (filterCommandName)
            {
                case "FilterEqual":
                    return "{0} = {1}";
                case "FilterLess":
                    return "{0} < {1}";
                case "FilterLessOrEqual":
                    return "{0} <= {1}";
                case "FilterMore":
                    return "{0} > {1}";
                case "FilterMoreOrEqual":
                    return "{0} >= {1}";
                case "FilterNotEqual":
                    // Not-equal is written as "<>" rather than "!=".
                    return "{0} <> {1}";
                default: throw new ArgumentException("Invalid argument", "filterCommandName");
            }
        }
    }
}
