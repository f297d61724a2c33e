namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the data editor (missing resource data: plain text per key, with the placeholders its callers format).
  /// </summary>
  public static class DataEditorSR
  {
    public static string ApplyChangesCmdText { get { return "Apply changes cmd text"; } }
    public static string ApplyChangesCmdToolTip { get { return "Apply changes cmd tool tip"; } }
    public static string AskRowsDelete { get { return "Ask rows delete"; } }
    public static string AutoSearchModeCmdText { get { return "Auto search mode cmd text"; } }
    public static string AutoSearchModeCmdToolTip { get { return "Auto search mode cmd tool tip"; } }
    public static string BaloonEditableText { get { return "Baloon editable text"; } }
    public static string BaloonEditableTitle { get { return "Baloon editable title"; } }
    public static string BaloonReadOnlyText { get { return "Baloon read only text"; } }
    public static string BaloonReadOnlyTitle { get { return "Baloon read only title"; } }
    public static string BaloonTableInJoinText { get { return "Baloon table in join text"; } }
    public static string BaloonTurnOffBaloons { get { return "Baloon turn off baloons"; } }
    public static string CancelChangesCmdText { get { return "Cancel changes cmd text"; } }
    public static string CancelChangesCmdToolTip { get { return "Cancel changes cmd tool tip"; } }
    public static string CancelEditCmdText { get { return "Cancel edit cmd text"; } }
    public static string CancelEditCmdToolTip { get { return "Cancel edit cmd tool tip"; } }
    public static string CannotChangeConnectionWhileOperation { get { return "Cannot change connection while operation"; } }
    public static string CannotDeleteConnection { get { return "Cannot delete connection"; } }
    public static string CannotPaste { get { return "Cannot paste"; } }
    public static string CardButtonToolTip { get { return "Card button tool tip"; } }
    public static string ChooseEditTableCmdText { get { return "Choose edit table cmd text"; } }
    public static string ChooseEditTableCmdTooltip { get { return "Choose edit table cmd tooltip"; } }
    public static string ClearSortingCmdText { get { return "Clear sorting cmd text"; } }
    public static string ClearSortingCmdToolTip { get { return "Clear sorting cmd tool tip"; } }
    public static string ContextDataEditor { get { return "Context data editor"; } }
    public static string ContextLobEditor { get { return "Context lob editor"; } }
    public static string CopyColNamesCmdText { get { return "Copy col names cmd text"; } }
    public static string CopyColNamesCmdToolTip { get { return "Copy col names cmd tool tip"; } }
    public static string CopyColNamesTypesCmdText { get { return "Copy col names types cmd text"; } }
    public static string CopyColNamesTypesCmdToolTip { get { return "Copy col names types cmd tool tip"; } }
    public static string CopyCsvCmdText { get { return "Copy csv cmd text"; } }
    public static string CopyCsvCmdToolTip { get { return "Copy csv cmd tool tip"; } }
    public static string CopyHtmlCmdText { get { return "Copy html cmd text"; } }
    public static string CopyHtmlCmdToolTip { get { return "Copy html cmd tool tip"; } }
    public static string CopyJsonCmdText { get { return "Copy json cmd text"; } }
    public static string CopyJsonCmdToolTip { get { return "Copy json cmd tool tip"; } }
    public static string CopySpecialCmdText { get { return "Copy special cmd text"; } }
    public static string CopyToClipboardText { get { return "Copy to clipboard text"; } }
    public static string CopyToClipboardToolTip { get { return "Copy to clipboard tool tip"; } }
    public static string CopyToNewFileText { get { return "Copy to new file text"; } }
    public static string CopyToNewFileToolTip { get { return "Copy to new file tool tip"; } }
    public static string CopyToSqlDocumentText { get { return "Copy to sql document text"; } }
    public static string CopyWithHeaderCmdText { get { return "Copy with header cmd text"; } }
    public static string CopyWithHeaderCmdToolTip { get { return "Copy with header cmd tool tip"; } }
    public static string CopyXmlCmdText { get { return "Copy xml cmd text"; } }
    public static string CopyXmlCmdToolTip { get { return "Copy xml cmd tool tip"; } }
    public static string Data { get { return "Data"; } }
    public static string DataEditor { get { return "Data editor"; } }
    public static string DataEditorColorsOptions_EnableStyleEven { get { return "Enable style even"; } }
    public static string DataEditorColorsOptions_EnableStyleOdd { get { return "Enable style odd"; } }
    public static string DataEditorColorsOptions_EvenRows { get { return "Even rows"; } }
    public static string DataEditorColorsOptions_FocusedRow { get { return "Focused row"; } }
    public static string DataEditorColorsOptions_InactiveSelectedCell { get { return "Inactive selected cell"; } }
    public static string DataEditorColorsOptions_OddRows { get { return "Odd rows"; } }
    public static string DataEditorColorsOptions_SelectedCell { get { return "Selected cell"; } }
    public static string DataLayoutMenu { get { return "Data layout menu"; } }
    public static string DataMenu { get { return "Data menu"; } }
    public static string DataViewCaption { get { return "Data view caption"; } }
    public static string DataViewControl_CannotNavigate { get { return "Cannot navigate"; } }
    public static string DataViewControl_CannotNavigateExplanation { get { return "Cannot navigate explanation"; } }
    public static string DataViewControl_InvalidPageLength { get { return "Invalid page length"; } }
    public static string DataViewControl_PaginalModeOffMessage { get { return "Paginal mode off message"; } }
    public static string DataViewControl_PaginalModeOffTitle { get { return "Paginal mode off title"; } }
    public static string DataViewControl_PaginalModeOnMessage { get { return "Paginal mode on message"; } }
    public static string DataViewControl_PaginalModeOnTitle { get { return "Paginal mode on title"; } }
    public static string DataViewControl_SaveCachedChanges { get { return "Save cached changes"; } }
    public static string DataViewerCaption { get { return "Data viewer caption"; } }
    public static string DataWindow { get { return "Data window"; } }
    public static string DelRowCmdText { get { return "Del row cmd text"; } }
    public static string DelRowCmdToolTip { get { return "Del row cmd tool tip"; } }
    public static string EndEditCmdText { get { return "End edit cmd text"; } }
    public static string EndEditCmdToolTip { get { return "End edit cmd tool tip"; } }
    public static string ErrorInvalidData { get { return "Error invalid data"; } }
    public static string ErrorLobWasRecreated { get { return "Error lob was recreated"; } }
    public static string ErrorSchemaChanged { get { return "Error schema changed {0} {1}"; } }
    public static string ExportDataCmdText { get { return "Export data cmd text"; } }
    public static string ExportDataCmdToolTip { get { return "Export data cmd tool tip"; } }
    public static string FetchingData { get { return "Fetching data"; } }
    public static string FilterConditionCmdText { get { return "Filter condition cmd text"; } }
    public static string FilterConditionCmdToolTip { get { return "Filter condition cmd tool tip"; } }
    public static string FirstPageCmdText { get { return "First page cmd text"; } }
    public static string FirstPageCmdToolTip { get { return "First page cmd tool tip"; } }
    public static string FloatFormat { get { return "Float format"; } }
    public static string FloatFormatGeneral { get { return "Float format general"; } }
    public static string FloatFormatMaximal { get { return "Float format maximal"; } }
    public static string FullDateTimeLongTime { get { return "Full date time long time"; } }
    public static string FullDatetimeShortTime { get { return "Full datetime short time"; } }
    public static string General { get { return "General"; } }
    public static string GeneralDateTimeLongTime { get { return "General date time long time"; } }
    public static string GeneralDateTimeShortTime { get { return "General date time short time"; } }
    public static string IncompatibleDataTypes { get { return "Incompatible data types"; } }
    public static string InitialReadOnlyStateMessage { get { return "Initial read only state message"; } }
    public static string InvalidPageSize { get { return "Invalid page size"; } }
    public static string KeepReadOnly { get { return "Keep read only"; } }
    public static string LastPageCmdText { get { return "Last page cmd text"; } }
    public static string LastPageCmdToolTip { get { return "Last page cmd tool tip"; } }
    public static string LobEditorClearCmdText { get { return "Lob editor clear cmd text"; } }
    public static string LobEditorClearCmdToolTip { get { return "Lob editor clear cmd tool tip"; } }
    public static string LobEditorCopyCmdText { get { return "Lob editor copy cmd text"; } }
    public static string LobEditorCopyCmdToolTip { get { return "Lob editor copy cmd tool tip"; } }
    public static string LobEditorCutCmdText { get { return "Lob editor cut cmd text"; } }
    public static string LobEditorCutCmdToolTip { get { return "Lob editor cut cmd tool tip"; } }
    public static string LobEditorHexViewCmdText { get { return "Lob editor hex view cmd text"; } }
    public static string LobEditorHexViewCmdToolTip { get { return "Lob editor hex view cmd tool tip"; } }
    public static string LobEditorHtmlViewCmdText { get { return "Lob editor html view cmd text"; } }
    public static string LobEditorHtmlViewCmdToolTip { get { return "Lob editor html view cmd tool tip"; } }
    public static string LobEditorImageViewCmdText { get { return "Lob editor image view cmd text"; } }
    public static string LobEditorImageViewCmdToolTip { get { return "Lob editor image view cmd tool tip"; } }
    public static string LobEditorJsonViewCmdText { get { return "Lob editor json view cmd text"; } }
    public static string LobEditorJsonViewCmdToolTip { get { return "Lob editor json view cmd tool tip"; } }
    public static string LobEditorLoadCmdText { get { return "Lob editor load cmd text"; } }
    public static string LobEditorLoadCmdToolTip { get { return "Lob editor load cmd tool tip"; } }
    public static string LobEditorPasteCmdText { get { return "Lob editor paste cmd text"; } }
    public static string LobEditorPasteCmdToolTip { get { return "Lob editor paste cmd tool tip"; } }
    public static string LobEditorPdfViewCmdText { get { return "Lob editor pdf view cmd text"; } }
    public static string LobEditorPdfViewCmdToolTip { get { return "Lob editor pdf view cmd tool tip"; } }
    public static string LobEditorRichTextViewCmdText { get { return "Lob editor rich text view cmd text"; } }
    public static string LobEditorRichTextViewCmdToolTip { get { return "Lob editor rich text view cmd tool tip"; } }
    public static string LobEditorSaveCmdText { get { return "Lob editor save cmd text"; } }
    public static string LobEditorSaveCmdToolTip { get { return "Lob editor save cmd tool tip"; } }
    public static string LobEditorScaleCmdText { get { return "Lob editor scale cmd text"; } }
    public static string LobEditorScaleCmdToolTip { get { return "Lob editor scale cmd tool tip"; } }
    public static string LobEditorShowWhiteSpacesCmdText { get { return "Lob editor show white spaces cmd text"; } }
    public static string LobEditorShowWhiteSpacesCmdToolTip { get { return "Lob editor show white spaces cmd tool tip"; } }
    public static string LobEditorSpatialViewCmdText { get { return "Lob editor spatial view cmd text"; } }
    public static string LobEditorSpatialViewCmdToolTip { get { return "Lob editor spatial view cmd tool tip"; } }
    public static string LobEditorTextViewCmdText { get { return "Lob editor text view cmd text"; } }
    public static string LobEditorTextViewCmdToolTip { get { return "Lob editor text view cmd tool tip"; } }
    public static string LobEditorWordWrapCmdText { get { return "Lob editor word wrap cmd text"; } }
    public static string LobEditorWordWrapCmdTooltip { get { return "Lob editor word wrap cmd tooltip"; } }
    public static string LobEditorXmlViewCmdText { get { return "Lob editor xml view cmd text"; } }
    public static string LobEditorXmlViewCmdToolTip { get { return "Lob editor xml view cmd tool tip"; } }
    public static string LobSizeDisplayed { get { return "Lob size displayed {0} {1}"; } }
    public static string LongDate { get { return "Long date"; } }
    public static string LongTime { get { return "Long time"; } }
    public static string MakeEditable { get { return "Make editable"; } }
    public static string MounthDay { get { return "Mounth day"; } }
    public static string NavigatorTextFormat { get { return "Navigator text format"; } }
    public static string NavigatorTextFormatPlus { get { return "Navigator text format plus"; } }
    public static string NewRowCmdText { get { return "New row cmd text"; } }
    public static string NewRowCmdToolTip { get { return "New row cmd tool tip"; } }
    public static string NextPageCmdText { get { return "Next page cmd text"; } }
    public static string NextPageCmdToolTip { get { return "Next page cmd tool tip"; } }
    public static string NoColumnName { get { return "No column name"; } }
    public static string OptionsForm_Colors { get { return "Colors"; } }
    public static string OptionsForm_DataEditor { get { return "Data editor"; } }
    public static string OptionsForm_Formatting { get { return "Formatting"; } }
    public static string OptionsForm_Print { get { return "Print"; } }
    public static string PageLength { get { return "Page length"; } }
    public static string PageLengthCmdToolTip { get { return "Page length cmd tool tip"; } }
    public static string PaginalModeCmdText { get { return "Paginal mode cmd text"; } }
    public static string PaginalModeCmdToolTip { get { return "Paginal mode cmd tool tip"; } }
    public static string PasteAsNewRecordsCmdText { get { return "Paste as new records cmd text"; } }
    public static string PasteAsNewRecordsCmdToolTip { get { return "Paste as new records cmd tool tip"; } }
    public static string PasteNRows { get { return "Paste n rows {0}"; } }
    public static string PrevPageCmdText { get { return "Prev page cmd text"; } }
    public static string PrevPageCmdToolTip { get { return "Prev page cmd tool tip"; } }
    public static string QueryRecordCountFail { get { return "Query record count fail"; } }
    public static string QuickFilterMenu { get { return "Quick filter menu"; } }
    public static string ReadOnly { get { return "Read only"; } }
    public static string RefreshDataCmdText { get { return "Refresh data cmd text"; } }
    public static string RefreshDataCmdToolTip { get { return "Refresh data cmd tool tip"; } }
    public static string RowNumberColumnCaption { get { return "Row number column caption"; } }
    public static string RowNumberColumnTooltip { get { return "Row number column tooltip"; } }
    public static string RowNumberHeader { get { return "Row number header"; } }
    public static string SaveLeftDataDilaogTitle { get { return "Save left data dilaog title"; } }
    public static string SaveRightDataDilaogTitle { get { return "Save right data dilaog title"; } }
    public static string ServerSideFailed { get { return "Server side failed"; } }
    public static string SetToEmptyStringCmdText { get { return "Set to empty string cmd text"; } }
    public static string SetToEmptyStringCmdToolTip { get { return "Set to empty string cmd tool tip"; } }
    public static string SetToNowCmdText { get { return "Set to now cmd text"; } }
    public static string SetToNowCmdToolTip { get { return "Set to now cmd tool tip"; } }
    public static string SetToNullCmdText { get { return "Set to null cmd text"; } }
    public static string SetToNullCmdToolTip { get { return "Set to null cmd tool tip"; } }
    public static string SetToZeroCmdText { get { return "Set to zero cmd text"; } }
    public static string SetToZeroCmdToolTip { get { return "Set to zero cmd tool tip"; } }
    public static string SetValueMenu { get { return "Set value menu"; } }
    public static string ShortDate { get { return "Short date"; } }
    public static string ShortTime { get { return "Short time"; } }
    public static string ShowGroupPanelCmdText { get { return "Show group panel cmd text"; } }
    public static string ShowGroupPanelCmdTooltip { get { return "Show group panel cmd tooltip"; } }
    public static string SortableDateTime { get { return "Sortable date time"; } }
    public static string StopRefreshDataCmdText { get { return "Stop refresh data cmd text"; } }
    public static string StopRefreshDataCmdToolTip { get { return "Stop refresh data cmd tool tip"; } }
    public static string SwitchToCardViewCmdText { get { return "Switch to card view cmd text"; } }
    public static string SwitchToCardViewCmdToolTip { get { return "Switch to card view cmd tool tip"; } }
    public static string SwitchToGridViewCmdText { get { return "Switch to grid view cmd text"; } }
    public static string SwitchToGridViewCmdToolTip { get { return "Switch to grid view cmd tool tip"; } }
    public static string TooManyRows { get { return "Too many rows"; } }
    public static string UniversalSortableDateTime { get { return "Universal sortable date time"; } }
    public static string UserSettings_DataEditorCaption { get { return "Data editor caption"; } }
    public static string ViewDataViewerAddInCmdText { get { return "View data viewer add in cmd text"; } }
    public static string ViewDataViewerAddInCmdToolTip { get { return "View data viewer add in cmd tool tip"; } }
    public static string ViewDataViewerCmdText { get { return "View data viewer cmd text"; } }
    public static string ViewDataViewerCmdToolTip { get { return "View data viewer cmd tool tip"; } }
    public static string ViewDataWindowCmdText { get { return "View data window cmd text"; } }
    public static string ViewDataWindowCmdToolTip { get { return "View data window cmd tool tip"; } }
    public static string VisibleColumnsCmdText { get { return "Visible columns cmd text"; } }
    public static string VisibleColumnsCmdToolTip { get { return "Visible columns cmd tool tip"; } }
    public static string WarningNoColumnNames { get { return "Warning no column names"; } }
    public static string YearMounth { get { return "Year mounth"; } }
  }
}
