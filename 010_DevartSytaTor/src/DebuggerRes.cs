/*
 * Supplies the fixed English captions, hints and menu texts of the debugger's breakpoints, call
 * stack, watches, code changes and general options controls. Each property returns a constant
 * literal, so a read needs no resource lookup and never fails.
 */
namespace Devart.SytaTor
{
	/// <summary>
	/// Captions of the debugger's windows and forms (missing resource data, written as plain English text).
	/// </summary>
	public static class DebuggerRes
	{
		/// <summary>
		/// Unlike the CRUD option pages' captions, none of these texts carries an ampersand, so
		/// their controls get no access key from the text.
		/// </summary>
		public static string BreakpointsControl_colCharacter_Caption { get { return "Character"; } }
		public static string BreakpointsControl_colLine_Caption { get { return "Line"; } }
		public static string BreakpointsControl_colName_Caption { get { return "Name"; } }
		public static string BreakpointsControl_miDeleteAllBreakpoints_Hint { get { return "Delete all breakpoints"; } }
		public static string BreakpointsControl_miDeleteBreakpoint_Caption { get { return "Delete"; } }
		public static string BreakpointsControl_miDeleteBreakpoint_Hint { get { return "Delete the breakpoint"; } }
		public static string BreakpointsControl_miEnableAllBreakpoints_Hint { get { return "Enable or disable all breakpoints"; } }
		public static string BreakpointsControl_miGotoSource_Caption { get { return "Go To Source Code"; } }
		public static string BreakpointsControl_miGotoSource_Hint { get { return "Go to the source code"; } }
		/// <summary>
		/// These Copy and Go To Source Code texts repeat those of the breakpoints and watches
		/// controls as separate properties, so each control's text can change alone.
		/// </summary>
		public static string CallStackControlBase_miCopy_Caption { get { return "Copy"; } }
		public static string CallStackControlBase_miGotoSource_Caption { get { return "Go To Source Code"; } }
		public static string CodeChangesForm_btCancel_Text { get { return "Cancel"; } }
		public static string CodeChangesForm_btContinue_Text { get { return "Continue"; } }
		public static string CodeChangesForm_btRestart_Text { get { return "Restart"; } }
		public static string CodeChangesForm_cbAlwaysContinue_Properties_Caption { get { return "Always continue"; } }
		public static string CodeChangesForm_cbAlwaysRestart_Properties_Caption { get { return "Always restart"; } }
		/// <summary>
		/// This question is answered with the Restart and Continue buttons and the two Always check
		/// boxes below it; its wording must stay in step with their captions.
		/// </summary>
		public static string CodeChangesForm_lbInfo_Text { get { return "The code has changed during debugging. Restart debugging or continue with the old code?"; } }
		public static string CodeChangesForm_this_Text { get { return "Code Changes"; } }
		/// <summary>
		/// The three captions below, Always continue, Always restart and Ask, are the general
		/// options' choices for the same event the Code Changes form asks about.
		/// </summary>
		public static string DebuggingGeneralOptions_lbEditAndContinue_Text { get { return "When the code changes during debugging:"; } }
		public static string DebuggingGeneralOptions_lbSec_Text { get { return "sec"; } }
		public static string DebuggingGeneralOptions_lbSettingsPan_Text { get { return "General"; } }
		public static string DebuggingGeneralOptions_lbTimeout_Text { get { return "Timeout:"; } }
		public static string DebuggingGeneralOptions_rbAlwaysContinue_Properties_Caption { get { return "Always continue"; } }
		public static string DebuggingGeneralOptions_rbAlwaysRestart_Properties_Caption { get { return "Always restart"; } }
		public static string DebuggingGeneralOptions_rbWarnChanges_Properties_Caption { get { return "Ask"; } }
		public static string WatchesControl_miAdd_Caption { get { return "Add Watch"; } }
		public static string WatchesControl_miClear_Caption { get { return "Clear All"; } }
		public static string WatchesControl_miCopy_Caption { get { return "Copy"; } }
		public static string WatchesControl_miDelete_Caption { get { return "Delete Watch"; } }
		public static string WatchesControl_miEdit_Caption { get { return "Edit Watch"; } }
		public static string WatchesControl_miPaste_Caption { get { return "Paste"; } }
		public static string WatchesControl_miSelectAll_Caption { get { return "Select All"; } }
	}
}
