/*
 * Supplies the fixed English texts of the shell's forms and controls as static read-only
 * properties, each returning a constant literal, so a caller gets a text by plain property access
 * with no resource lookup and no culture choice. Most names join a form or control, one of its
 * child controls and the property the text fills, such as a button's Text or a button's ToolTip.
 * Entries named with "this" hold the caption of the form itself.
 */
namespace Devart.Shell.Controls
{
  /// <summary>
  /// Texts of the shell controls and dialogs; AboutFormTrialDays and EvaluationLink are also looked up by name (missing resource data, written as plain English text).
  /// </summary>
  public static class ControlsRes
  {
    /// <summary>
    /// A composite format string: the caller fills {0} with the days left, so 12 gives "Trial
    /// version: 12 days left". Calling string.Format on it with no argument throws FormatException.
    /// </summary>
    public static string AboutFormTrialDays { get { return "Trial version: {0} days left"; } }
    /// <summary>
    /// Buttons carry no trailing colon, while the labels here end with one. Keep that pattern when
    /// adding entries.
    /// </summary>
    public static string AboutForm_btOk_Text { get { return "OK"; } }
    public static string AboutForm_btViewSysInfo_Text { get { return "System Info..."; } }
    public static string AboutForm_lbEdition_Text { get { return "Edition:"; } }
    public static string AboutForm_lbForumAddress_Text { get { return "Forum address:"; } }
    public static string AboutForm_lbName_Text { get { return "Name:"; } }
    public static string AboutForm_lbSupport_Text { get { return "Support:"; } }
    public static string AboutForm_lbVersion_Text { get { return "Version:"; } }
    public static string AboutForm_lbVisualStudioGalleryLink_Text { get { return "Visual Studio Marketplace"; } }
    /// <summary>
    /// A single long sentence that the label shows as it stands; any wrapping is left to the label.
    /// </summary>
    public static string AboutForm_lbWarning_Text { get { return "Warning: this computer program is protected by copyright law and international treaties."; } }
    public static string AboutForm_lbWeb_Text { get { return "Web:"; } }
    public static string AboutForm_this_Text { get { return "About"; } }
    /// <summary>
    /// Tooltip texts for the two buttons that switch the category list between small and large
    /// icons.
    /// </summary>
    public static string CategoryListView_btLargeIcons_ToolTip { get { return "Large icons"; } }
    public static string CategoryListView_btSmallIcons_ToolTip { get { return "Small icons"; } }
    public static string CategoryListView_lbCategories_Text { get { return "Categories:"; } }
    /// <summary>
    /// Each dialog has its own OK and Cancel entries although their texts match, so changing one
    /// dialog's button leaves every other dialog as it is.
    /// </summary>
    public static string CustomLookUpEditor_btCancel_Text { get { return "Cancel"; } }
    public static string CustomLookUpEditor_btOk_Text { get { return "OK"; } }
    public static string CustomLookUpEditor_this_Text { get { return "Select Value"; } }
    public static string CustomValueEditor_btCancel_Text { get { return "Cancel"; } }
    public static string CustomValueEditor_btOk_Text { get { return "OK"; } }
    public static string CustomValueEditor_this_Text { get { return "Edit Value"; } }
    /// <summary>
    /// The three Default entries are button captions. The matching Back color, Fore color and Font
    /// entries below are their labels.
    /// </summary>
    public static string EditorStylesOptionsControl_btDefaultBackColor_Text { get { return "Default back color"; } }
    public static string EditorStylesOptionsControl_btDefaultFont_Text { get { return "Default font"; } }
    public static string EditorStylesOptionsControl_btDefaultForeColor_Text { get { return "Default fore color"; } }
    public static string EditorStylesOptionsControl_lbBackColor_Text { get { return "Back color:"; } }
    public static string EditorStylesOptionsControl_lbDisplayItems_Text { get { return "Display items:"; } }
    public static string EditorStylesOptionsControl_lbFontName_Text { get { return "Font name:"; } }
    public static string EditorStylesOptionsControl_lbFontSampleSignature_Text { get { return "Font sample signature:"; } }
    public static string EditorStylesOptionsControl_lbFontSample_Text { get { return "Font sample:"; } }
    public static string EditorStylesOptionsControl_lbFontSize_Text { get { return "Font size:"; } }
    public static string EditorStylesOptionsControl_lbForeColor_Text { get { return "Fore color:"; } }
    /// <summary>
    /// Breaks the form-control-property naming pattern, so renaming it also changes the name that
    /// the by-name lookup must match.
    /// </summary>
    public static string EvaluationLink { get { return "Buy now"; } }
    public static string FilterControl_edFilter_ToolTip { get { return "Filter"; } }
    public static string FilterImageListBox_btClearFilter_ToolTip { get { return "Clear filter"; } }
    /// <summary>
    /// The two FolderBrowser groups are separate forms, so neither group's texts affect the other.
    /// </summary>
    public static string FolderBrowserDialogExtended_btnSelected_Text { get { return "Selected"; } }
    public static string FolderBrowserDialogExtended_lbFolder_Text { get { return "Folder:"; } }
    public static string FolderBrowserForm_btnCancel_Text { get { return "Cancel"; } }
    public static string FolderBrowserForm_btnOk_Text { get { return "OK"; } }
    public static string FolderBrowserForm_lbFilesType_Text { get { return "Files type:"; } }
    public static string FolderBrowserForm_lbLoading_Text { get { return "Loading..."; } }
    public static string FolderBrowserForm_lbSelectFolder_Text { get { return "Select folder:"; } }
    public static string FolderBrowserForm_lbSelectedFile_Text { get { return "Selected file:"; } }
    public static string FolderBrowserForm_lbSelectedPath_Text { get { return "Selected path:"; } }
    public static string FolderBrowserForm_this_Text { get { return "Browse for Folder"; } }
    public static string FormCustomizeColumns_btCancel_Text { get { return "Cancel"; } }
    public static string FormCustomizeColumns_btOk_Text { get { return "OK"; } }
    /// <summary>
    /// These name a check box's Properties.Caption rather than its Text, which shows where the
    /// editor places its caption.
    /// </summary>
    public static string FormCustomizeColumns_chkAll_Properties_Caption { get { return "All"; } }
    public static string FormCustomizeColumns_chkSort_Properties_Caption { get { return "Sort"; } }
    public static string FormCustomizeColumns_this_Text { get { return "Customize Columns"; } }
    /// <summary>
    /// Three captions for the buttons that restore factory settings, restore the user's saved
    /// settings and save the current ones as the user's.
    /// </summary>
    public static string OptionsEditControl_btFactoryDefaults_Text { get { return "Factory defaults"; } }
    public static string OptionsEditControl_btMyDefaults_Text { get { return "My defaults"; } }
    public static string OptionsEditControl_btSaveMyDefaults_Text { get { return "Save my defaults"; } }
    public static string SavePromptForm_btCancel_Text { get { return "Cancel"; } }
    public static string SavePromptForm_btNo_Text { get { return "No"; } }
    public static string SavePromptForm_btYes_Text { get { return "Yes"; } }
    /// <summary>
    /// The question ends the prompt, and the items it asks about are shown apart from this text.
    /// </summary>
    public static string SavePromptForm_lbPrompt_Text { get { return "Save changes to the following items?"; } }
    public static string WaitControl_lbWait_Text { get { return "Please wait..."; } }
  }
}
