/*
 * Declares, only through attributes, a CRUD options entry for the CRUD add-in feature in the
 * Options category at order 120, with its name and description taken from a resource class.
 */
using Devart.Shell;
using resources = Devart.SytaTor.SqlCompleteSR;

namespace CrudSettings
{
    [UserSettingsProvider(Feature = "CRUDSqlCompleteAddin")]
    [OptionsUserSettingsCategory]
    [UserSettingsOption("CRUD", Order = 120, Category = "Options", Name = "CrudOptionsPage", Description = "CrudOptionsPage_Description", Resource = typeof(resources))]
    class CrudUserSettingsProvider : Devart.Shell.Common.UserSettingsProvider
    {
    }

}
