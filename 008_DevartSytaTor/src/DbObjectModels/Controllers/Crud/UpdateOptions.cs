/*
 * Adds a persisted flag for returning the updated row, off by default, to the template options,
 * and keeps all of them under an UpdateOptions subkey of the given key.
 */
using System.ComponentModel;
using Devart.Shell;
using Microsoft.Win32;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    public class UpdateOptions : TemplateOptions
    {
        [Persistent]
        [DefaultValue(false)]
        public bool ReturnUpdatedRow { get; set; }

        public override void Load(RegistryKey key)
        {
            using (RegistryKey updateKey = key.OpenSubKey("UpdateOptions"))
                base.Load(updateKey);
        }

        public override void Save(RegistryKey key)
        {
            // The subkey is deleted before it is recreated, so only this save's values remain.
            key.DeleteSubKey("UpdateOptions", false);

            using (RegistryKey updateKey = key.CreateSubKey("UpdateOptions"))
                base.Save(updateKey);
        }
    }
}
