/*
 * Registers an empty settings provider through its attributes alone: it belongs to the DataWindow
 * feature and adds a DataEditor options category, ordered 50, whose caption and description come
 * from DataEditorSR resources.
 */
using Devart.SytaTor.Data;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataEditor
{
    [UserSettingsProvider(Feature = "DataWindow")]
    [UserSettingsOption("DataEditor", Resource = typeof(DataEditorSR), Category = "Options",
        Name = "UserSettings_DataEditorCaption",
        Description = "UserSettings_DataEditorDescription", Order = 50)]
    [OptionsUserSettingsCategory]
    internal class DataEditorSettingsProvider : UserSettingsProvider
    {
    }
}
