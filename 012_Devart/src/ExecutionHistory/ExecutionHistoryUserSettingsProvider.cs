/*
 * Registers a user settings provider for the "ExecutionHistoryOptions" group. The attributes place
 * it under the options, documents and environment categories with a localized description; the
 * class adds no members of its own.
 */
using Devart.Shell;
using Devart.Shell.Common;

namespace ExecutionHistory
{
    /// <summary>
    /// Order 2 sets its position within the "Documents" category; Description names a resource key
    /// in ExecutionHistorySR.
    /// </summary>
    [UserSettingsOptionAttribute(
        "ExecutionHistoryOptions",
        Category = "Documents",
        Name = "ExecutionHistoryOptionsBranch",
        Order = 2,
        Description = nameof(Devart.SytaTor.ExecutionHistorySR.ExecutionHistoryOptionsDescription),
        Resource = typeof(Devart.SytaTor.ExecutionHistorySR))]
    [Devart.Shell.OptionsUserSettingsCategory]
    [Devart.Shell.DocumentsUserSettingsCategory]
    [Devart.Shell.EnvironmentUserSettingsCategory]
    [UserSettingsProvider(Feature = "ExecutionHistory")]
    internal class ExecutionHistoryUserSettingsProvider : UserSettingsProvider
    {
    }
}
