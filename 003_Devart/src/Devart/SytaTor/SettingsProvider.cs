/*
 * Empty provider whose attributes register the "DataEditor" user settings page under the Options
 * category at order 50, tied to the DataWindow feature.
 */
using Devart.SytaTor.DataEditor;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor
{
	[UserSettingsProvider(Feature = "DataWindow")]
	[OptionsUserSettingsCategory]
	[UserSettingsOption("DataEditor", Category = "Options", Name = "UserSettings_DataEditorCaption", Description = "UserSettings_DataEditorDescription", Order = 50, Resource = typeof(DataEditorSR))]
	class SettingsProvider : UserSettingsProvider
	{
	}
}
