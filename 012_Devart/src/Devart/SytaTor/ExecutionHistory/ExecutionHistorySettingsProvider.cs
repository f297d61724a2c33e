/*
 * Declares, through attributes only, the user settings provider for the ExecutionHistory feature,
 * placing the ExecutionHistoryOptions group under Documents at order 2 with names and descriptions
 * from ExecutionHistorySR.
 */
using System.Runtime.CompilerServices;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.ExecutionHistory
{
  [UserSettingsProvider(Feature = "ExecutionHistory")]
  [EnvironmentUserSettingsCategory]
  [DocumentsUserSettingsCategory]
  [OptionsUserSettingsCategory]
  [UserSettingsOption("ExecutionHistoryOptions", Category = "Documents", Description = "ExecutionHistoryOptionsDescription", Name = "ExecutionHistoryOptionsBranch", Resource = typeof(ExecutionHistorySR), Order = 2)]
  internal class ExecutionHistorySettingsProvider : UserSettingsProvider
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExecutionHistorySettingsProvider() { }
  }
}
