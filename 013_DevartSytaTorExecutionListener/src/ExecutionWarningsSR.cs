/*
 * Holds the fixed English texts of the execution-warnings feature as static properties that return
 * string literals, so they carry no state and need no call order. ExecutionWarningsSR holds
 * warning, rule, column and notification texts, and several of them contain composite-format
 * placeholders that callers fill with string.Format. ExecutionWarningsRes holds the labels of the
 * warnings' option page.
 */
namespace Devart.SytaTor
{
	/// <summary>
	/// Texts of the execution warnings and notifications (missing resource class: plain text, with the
	/// placeholders its callers format).
	/// </summary>
	public static class ExecutionWarningsSR
	{
		public static string ExecutionWarningsMessageBoxCaption => "Execution Warning";
		public static string ExecuteAnyway => "Execute Anyway";
		public static string DontExecute => "Don't Execute";
		public static string DontShowWarning => "Don't show this warning again";
		public static string DeleteWithoutWhere => "The DELETE statement on {0} at line {1} has no WHERE clause: all rows of the table will be deleted.";
		public static string UpdateWithoutWhere => "The UPDATE statement on {0} at line {1} has no WHERE clause: all rows of the table will be changed.";
		/// <summary>
		/// The line placeholder {1} comes before the table placeholder {0}, so the same (table,
		/// line) argument order used for DELETE and UPDATE still fills it correctly.
		/// </summary>
		public static string Drop => "The DROP TABLE statement at line {1} drops the table {0}.";
		public static string Truncate => "The TRUNCATE TABLE statement at line {1} deletes all rows of {0}.";
		public static string DeleteRuleDisplayName => "DELETE";
		public static string DeleteWithoutWhereOrJoinRuleDescription => "Warn on DELETE without WHERE or JOIN";
		public static string UpdateRuleDisplayName => "UPDATE";
		public static string UpdateWithoutWhereOrJoinRuleDescription => "Warn on UPDATE without WHERE or JOIN";
		public static string DropRuleDisplayName => "DROP TABLE";
		public static string DropRuleDescription => "Warn on DROP TABLE";
		public static string TruncateRuleDisplayName => "TRUNCATE";
		public static string TruncateRuleDescription => "Warn on TRUNCATE TABLE";
		public static string CategoryColumnDisplayName => "Category";
		/// <summary>
		/// Needs one format argument; if the text is shown unformatted, the literal "{0}" appears
		/// in it.
		/// </summary>
		public static string CategoryColumnDescription => "The connection category, as set in {0}";
		public static string EnvironmentColumnDisplayName => "Environment";
		public static string EnvironmentColumnDescription => "The environment of the connection, as set in {0}";
		/// <summary>
		/// {0} and {1} take the opening and closing tag words; the option-page note below spells
		/// them as nowarn and endnowarn.
		/// </summary>
		public static string IgnoreCodeFragmentsDescription => "Code between --{0} and --{1} comments is not checked";
		public static string ExecutionWarningsOptionsBranch => "Execution Warnings";
		public static string ExecutionWarningsOptionsDescription => "Warnings shown before risky statements run";
		public static string UserSettings_NotificationsCaption => "Notifications";
		public static string UserSettings_NotificationsDescription => "Notifications of long runs and open transactions";
		/// <summary>
		/// Each notification line takes one argument and is formatted on its own.
		/// </summary>
		public static string ExecutionNotificationsTextDocument => "Document: {0}";
		public static string ExecutionNotificationsTextDuration => "Duration: {0}";
		public static string ExecutionNotificationsTextTransaction => "Open transactions: {0}";
		public static string ExecutionTransactionCaption => "Transaction is still open";
	}

	public static class ExecutionWarningsRes
	{
		/// <summary>
		/// The ampersand makes M the Windows Forms access key of the label and is not displayed.
		/// </summary>
		public static string ExecutionWarningsOptionView_lbMaxScriptSize_Text => "&Max script size to analyze:";
		public static string ExecutionWarningsOptionView_lbSizeUnit_Text => "KB";
		/// <summary>
		/// Holds CRLF line breaks and &lt;b&gt; tags, so it reads correctly only in a label that
		/// interprets this markup.
		/// </summary>
		public static string ExecutionWarningsOptionView_lbIgnoreCodeFragments_Text => "Note: To disable Execution Warnings for a specific part of the code, use the following tags:\r\n<b>-- nowarn</b>\r\n...\r\n<b>-- endnowarn</b>";
	}
}
