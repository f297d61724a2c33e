/*
 * Static captions for the data editor's option pages, its table editor control, the data viewer
 * and the error view. Each property is a getter that returns the same English literal on every
 * call. No resource lookup happens, so the text does not change with culture.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Captions of the data editor's option pages and views (missing resource data: plain text per key, with the placeholders its callers format).
  /// </summary>
  public static class DataEditorRes
  {
    /// <summary>
    /// Format options page: labels for the data type, edit format, predefined formats, test input
    /// and warning areas.
    /// </summary>
    public static string DataEditorFormatOptions_lbDataType_Text { get { return "Data type"; } }
    public static string DataEditorFormatOptions_lbEditFormat_Text { get { return "Edit format"; } }
    public static string DataEditorFormatOptions_lbPredefinedFormats_Text { get { return "Predefined formats"; } }
    public static string DataEditorFormatOptions_lbTestInput_Text { get { return "Test input"; } }
    public static string DataEditorFormatOptions_lbWarning_Text { get { return "Warning"; } }
    /// <summary>
    /// General options page: check box captions for auto search, best fit columns, numbers in the
    /// indicator and paginal mode.
    /// </summary>
    public static string DataEditorGeneralOptions_chkAutoSearchMode_Properties_Caption { get { return "Auto search mode"; } }
    public static string DataEditorGeneralOptions_chkBestFitColumns_Properties_Caption { get { return "Best fit columns"; } }
    public static string DataEditorGeneralOptions_chkShowNumbersInIndicator_Properties_Caption { get { return "Show numbers in indicator"; } }
    public static string DataEditorGeneralOptions_chkUsePaginalMode_Properties_Caption { get { return "Use paginal mode"; } }
    /// <summary>
    /// General options page: labels for the data editing choice, the page size and the settings
    /// group.
    /// </summary>
    public static string DataEditorGeneralOptions_lbAllowDataEditing_Text { get { return "Allow data editing"; } }
    public static string DataEditorGeneralOptions_lbPageSize_Text { get { return "Page size"; } }
    public static string DataEditorGeneralOptions_lbSettings_Text { get { return "Settings"; } }
    /// <summary>
    /// Radio button captions for the three editing choices: Ask, Editable and Read only.
    /// </summary>
    public static string DataEditorGeneralOptions_rbAsk_Properties_Caption { get { return "Ask"; } }
    public static string DataEditorGeneralOptions_rbEditable_Properties_Caption { get { return "Editable"; } }
    public static string DataEditorGeneralOptions_rbReadOnly_Properties_Caption { get { return "Read only"; } }
    /// <summary>
    /// Print options page: check box captions for auto width, captions, empty-field, footer,
    /// header, line and selected-card printing.
    /// </summary>
    public static string DataEditorPrintOptions_chkAutoWidth_Properties_Caption { get { return "Auto width"; } }
    public static string DataEditorPrintOptions_chkPrintCaptions_Properties_Caption { get { return "Print captions"; } }
    public static string DataEditorPrintOptions_chkPrintEmptyFileds_Properties_Caption { get { return "Print empty fileds"; } }
    public static string DataEditorPrintOptions_chkPrintFooter_Properties_Caption { get { return "Print footer"; } }
    public static string DataEditorPrintOptions_chkPrintHeader_Properties_Caption { get { return "Print header"; } }
    public static string DataEditorPrintOptions_chkPrintHorLines_Properties_Caption { get { return "Print hor lines"; } }
    public static string DataEditorPrintOptions_chkPrintSelectedCards_Properties_Caption { get { return "Print selected cards"; } }
    public static string DataEditorPrintOptions_chkPrintVertLines_Properties_Caption { get { return "Print vert lines"; } }
    /// <summary>
    /// Print options page: group labels for card, general and grid, and labels for orientation and
    /// paper size.
    /// </summary>
    public static string DataEditorPrintOptions_lbCard_Text { get { return "Card"; } }
    public static string DataEditorPrintOptions_lbGeneral_Text { get { return "General"; } }
    public static string DataEditorPrintOptions_lbGrid_Text { get { return "Grid"; } }
    public static string DataEditorPrintOptions_lbOrientation_Text { get { return "Orientation"; } }
    public static string DataEditorPrintOptions_lbPaperSize_Text { get { return "Paper size"; } }
    /// <summary>
    /// Captions of the two orientation radio buttons.
    /// </summary>
    public static string DataEditorPrintOptions_rbLandscape_Properties_Caption { get { return "Landscape"; } }
    public static string DataEditorPrintOptions_rbPortrait_Properties_Caption { get { return "Portrait"; } }
    /// <summary>
    /// Captions of the table editor control's empty page label, tool bar and wait control.
    /// </summary>
    public static string DataTableEditorControl_emptyPageLabel_Text { get { return "Empty page label"; } }
    public static string DataTableEditorControl_toolBar_Text { get { return "Tool bar"; } }
    public static string DataTableEditorControl_waitControl_Text { get { return "Wait control"; } }
    /// <summary>
    /// Captions of the data viewer's left and right save buttons.
    /// </summary>
    public static string DataViewerControl_btSaveLeft_Caption { get { return "Save left"; } }
    public static string DataViewerControl_btSaveRight_Caption { get { return "Save right"; } }
    /// <summary>
    /// Label text of the error view that is shown for a value that cannot be displayed.
    /// </summary>
    public static string ErrorLobView_lbError_Text { get { return "Error"; } }
  }
}
