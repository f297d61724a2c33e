/*
 * Holds the debugger's command texts and tooltips, window captions, output lines, compile results
 * and prompts as fixed English literals. Texts with {0}, {1} or {2} are format strings that a
 * caller fills with string.Format. That call throws FormatException when it gets fewer arguments
 * than the highest index plus one, and it writes numbers and dates in the current culture. Any
 * literal brace added to such a text must be doubled, as {{ or }}.
 */
namespace Devart.SytaTor
{
	/// <summary>
	/// The debugger's texts (missing resource data, written as plain English text with the placeholders its callers format).
	/// </summary>
	public static class DebuggerSR
	{
		/// <summary>
		/// Commands come in pairs: a Text for the command's caption and a ToolTip for its hover
		/// hint, the two names sharing a stem.
		/// </summary>
		public static string AddWatchCmdText { get { return "Add Watch"; } }
		public static string AddWatchCmdToolTip { get { return "Add a watch"; } }
		public static string BreakpointsCaption { get { return "Breakpoints"; } }
		public static string CallStackCaption { get { return "Call Stack"; } }
		public static string CallStackControlLineColumn { get { return "Line"; } }
		public static string CantStartDebug { get { return "Debugging cannot be started."; } }
		public static string CodeDebuggerCmdText { get { return "Debug"; } }
		public static string CodeDebuggerCmdToolTip { get { return "Debug the code"; } }
		public static string CompilationDone { get { return "Compilation done"; } }
		public static string CompilationFailed { get { return "Compilation failed"; } }
		public static string CompilationFinished { get { return "Compilation finished"; } }
		/// <summary>
		/// Takes two arguments: string.Format with "procedure" and "P1" gives Compiling procedure
		/// 'P1'..., where the quotes and the three dots are literal text.
		/// </summary>
		public static string CompilationStarted { get { return "Compiling {0} '{1}'..."; } }
		public static string CompileBeforeDebugSuggestion { get { return "{0} is not compiled for debugging. Compile it with debug information?"; } }
		/// <summary>
		/// Returns the same text as CompilationFailed; the two are separate properties, so editing
		/// one leaves the other as it is.
		/// </summary>
		public static string Compile_Failed { get { return "Compilation failed"; } }
		/// <summary>
		/// DbObject_CompileSuccessful, _CompileDebugSuccessful, _CompileWarnings and _CompileErrors
		/// carry the suffixes of the four CompilerMessageType members. Each takes two arguments
		/// inside literal quotes, so A and B give 'A B' compiled with errors.
		/// </summary>
		public static string DbObject_CompileDebugSuccessful { get { return "'{0} {1}' has been compiled in Debug mode successfully"; } }
		/// <summary>
		/// The dependants and references texts for a single object take the same two arguments as
		/// CompilationStarted. The DbObjects_ forms below take none and speak of all the selected
		/// objects.
		/// </summary>
		public static string DbObject_CompileDependentsFinished { get { return "Compilation of dependants of {0} '{1}' has finished"; } }
		public static string DbObject_CompileErrors { get { return "'{0} {1}' compiled with errors"; } }
		public static string DbObject_CompileReferencesFinished { get { return "Compilation of references of {0} '{1}' has finished"; } }
		public static string DbObject_CompileSuccessful { get { return "'{0} {1}' has been compiled without errors and warnings"; } }
		public static string DbObject_CompileWarnings { get { return "'{0} {1}' compiled with warnings"; } }
		public static string DbObjects_CompileDependentsFinished { get { return "Compilation of dependants for the selected database objects has finished"; } }
		public static string DbObjects_CompileReferencesFinished { get { return "Compilation of references for the selected database objects has finished"; } }
		public static string DebugBreakCmdText { get { return "Break All"; } }
		public static string DebugBreakCmdToolTip { get { return "Break"; } }
		public static string DebugBreakpointsCmdText { get { return "Breakpoints"; } }
		public static string DebugBreakpointsCmdToolTip { get { return "Show the breakpoints window"; } }
		public static string DebugCallStackCmdText { get { return "Call Stack"; } }
		public static string DebugCallStackCmdToolTip { get { return "Show the call stack window"; } }
		public static string DebugContinueCmdText { get { return "Continue"; } }
		public static string DebugContinueCmdToolTip { get { return "Continue debugging"; } }
		public static string DebugDeleteBreakpointsCmdText { get { return "Delete All Breakpoints"; } }
		public static string DebugDeleteBreakpointsCmdTooltip { get { return "Delete all breakpoints"; } }
		/// <summary>
		/// Of the three engine texts only the newer-engine one has placeholders: {0} and {1} take
		/// the two answers the user presses to replace or to keep the installed engine.
		/// </summary>
		public static string DebugEngineNotFound { get { return "The debug engine is not installed on the server."; } }
		/// <summary>
		/// DebugStartedOutput and DebugFinishedOutput take one argument; a DateTime passed to
		/// string.Format is written in the current culture's general format.
		/// </summary>
		public static string DebugFinishedOutput { get { return "Debugging finished at {0}."; } }
		public static string DebugObjectPage_Caption { get { return "Object"; } }
		public static string DebugObjectPage_Description { get { return "Select the object to debug"; } }
		public static string DebugRestartCmdText { get { return "Restart"; } }
		public static string DebugRestartCmdToolTip { get { return "Restart debugging"; } }
		public static string DebugRestartingMessage { get { return "Restarting debugging..."; } }
		public static string DebugRunCmdText { get { return "Start Debugging"; } }
		public static string DebugRunCmdToolTip { get { return "Start debugging"; } }
		public static string DebugStartedOutput { get { return "Debugging started at {0}."; } }
		public static string DebugStepIntoCmdText { get { return "Step Into"; } }
		public static string DebugStepIntoCmdToolTip { get { return "Step into"; } }
		public static string DebugStepOutCmdText { get { return "Step Out"; } }
		public static string DebugStepOutCmdToolTip { get { return "Step out"; } }
		public static string DebugStepOverCmdText { get { return "Step Over"; } }
		public static string DebugStepOverCmdToolTip { get { return "Step over"; } }
		public static string DebugStopCmdText { get { return "Stop Debugging"; } }
		public static string DebugStopCmdToolTip { get { return "Stop debugging"; } }
		public static string DebugToggleBreakpointCmdText { get { return "Toggle Breakpoint"; } }
		public static string DebugToggleBreakpointCmdToolTip { get { return "Toggle a breakpoint"; } }
		public static string DebugWatchesCmdText { get { return "Watches"; } }
		public static string DebugWatchesCmdToolTip { get { return "Show the watches window"; } }
		public static string DebugWizardProgress_Status { get { return "Compiling..."; } }
		public static string DebugWizard_Caption { get { return "Debug"; } }
		public static string DebugWizard_ProgressPageCaption { get { return "Compiling"; } }
		public static string DebugWizard_ProgressPageDescription { get { return "Preparing the objects for debugging"; } }
		public static string DebugWizard_StartText { get { return "Start debugging"; } }
		/// <summary>
		/// DebuggerError_WrongObject, NotEvaluated and the Modify and Save texts below each take
		/// one argument, placed at {0}: the object, document or expression the text names.
		/// </summary>
		public static string DebuggerError_WrongObject { get { return "The object {0} cannot be debugged."; } }
		public static string ErrorNoProcedureSelected { get { return "No procedure is selected."; } }
		/// <summary>
		/// Needs three arguments: {0} the line, and {1} and {2} what to press to go on or to stop.
		/// Passing only a line number makes string.Format throw FormatException.
		/// </summary>
		public static string ExceptionOccurred { get { return "An error occurred at line {0}. Press {1} to continue or {2} to stop debugging."; } }
		public static string InsertBreakpointCmdText { get { return "Insert Breakpoint"; } }
		public static string InsertBreakpointCmdToolTip { get { return "Insert a breakpoint"; } }
		public static string ModifyDocumentDuringDebug { get { return "The document {0} was changed during debugging."; } }
		public static string ModifyObjectDuringDebug { get { return "The object {0} was changed during debugging."; } }
		public static string NewerDebugEngineFound { get { return "A newer version of the debug engine is installed on the server. Press {0} to replace it, or {1} to keep it."; } }
		/// <summary>
		/// The NoObject texts speak of one object and the plain No texts of several; neither kind
		/// takes arguments.
		/// </summary>
		public static string NoDependantsToCompile { get { return "There are no dependants to compile."; } }
		public static string NoObjectDependantsToCompile { get { return "The object has no dependants to compile."; } }
		public static string NoObjectReferencesToCompile { get { return "The object has no references to compile."; } }
		public static string NoReferencesToCompile { get { return "There are no references to compile."; } }
		public static string NoSourceCode { get { return "There is no source code for the breakpoint."; } }
		public static string NotEvaluated { get { return "The expression '{0}' cannot be evaluated."; } }
		/// <summary>
		/// DebuggerOptionPageCategoryAttribute stores this property's name as its Name, with
		/// Resource set to DebuggerSR, so renaming the property means changing that string too.
		/// </summary>
		public static string OptionsForm_Debugger { get { return "Debugger"; } }
		public static string OlderDebugEngineFound { get { return "An older version of the debug engine is installed on the server. Deploy the new version?"; } }
		public static string OutputControlPaneDebug { get { return "Debug"; } }
		public static string QuestionToAbortCompilationWizard { get { return "Abort the compilation?"; } }
		/// <summary>
		/// Takes one argument: string.Format with 3 gives (3 row(s) affected), where the
		/// parentheses are literal text, not format syntax.
		/// </summary>
		public static string RecordsAffected { get { return "({0} row(s) affected)"; } }
		/// <summary>
		/// The only two-argument text among the change notices: {0} takes the object's old name and
		/// {1} its new one.
		/// </summary>
		public static string RenameObjectDuringDebug { get { return "The object {0} was renamed to {1} during debugging; debugging stops."; } }
		public static string RunToCursorCmdText { get { return "Run To Cursor"; } }
		public static string RunToCursorCmdToolTip { get { return "Run to cursor"; } }
		public static string SaveDocumentBeforeDebugging { get { return "The document has changed. Save it before debugging?"; } }
		public static string SaveSchemaObjectBeforeDebugging { get { return "The database object {0} has changed. Save it before debugging?"; } }
		public static string SaveSchemaObjectsBeforeDebugging { get { return "The database objects have changed. Save them before debugging?"; } }
		/// <summary>
		/// The SelectedObjects_ texts take no arguments, unlike their DbObject_ counterparts above.
		/// </summary>
		public static string SelectedObjects_CompileDebugSuccessful { get { return "Selected database objects have been compiled in Debug mode successfully"; } }
		public static string SelectedObjects_CompileSuccessful { get { return "Selected database objects have been compiled successfully"; } }
		public static string TerminateDebug { get { return "Do you want to stop debugging?"; } }
		public static string TerminateDebugForSave { get { return "The document cannot be saved while it is being debugged. Stop debugging?"; } }
		public static string UserSettings_DebuggerCaption { get { return "Debugger"; } }
		public static string UserSettings_DebuggerDescription { get { return "Debugger settings"; } }
		public static string WatchesCaption { get { return "Watches"; } }
		/// <summary>
		/// WithErrors is a lowercase fragment without a full stop, unlike the sentences above it.
		/// </summary>
		public static string WithErrors { get { return "with errors"; } }
	}
}
