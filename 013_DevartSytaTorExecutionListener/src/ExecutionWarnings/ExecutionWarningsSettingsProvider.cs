/*
 * Registers the execution warnings options page by attributes alone, under the Documents category
 * at order 80 with texts from ExecutionWarningsSR; the class body adds nothing.
 */
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	[UserSettingsProvider(Feature = "ExecutionListener")]
	[UserSettingsOption("ExecutionWarningsOptions",
		Category = "Documents",
		Name = "ExecutionWarningsOptionsBranch",
		Description = "ExecutionWarningsOptionsDescription",
		Resource = typeof(ExecutionWarningsSR),
		Order = 80)]
	[EnvironmentUserSettingsCategory]
	[OptionsUserSettingsCategory]
	[DocumentsUserSettingsCategory]
	internal class ExecutionWarningsSettingsProvider : UserSettingsProvider
	{
	}
}
