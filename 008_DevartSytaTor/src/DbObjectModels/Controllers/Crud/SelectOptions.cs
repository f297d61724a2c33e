/*
 * Adds a persisted flag for returning all data, off by default, to the template options, and keeps
 * all of them under a SelectOptions subkey of the given key.
 */
using System.ComponentModel;
using Devart.Shell;
using Microsoft.Win32;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    public class SelectOptions : TemplateOptions
    {
        [Persistent]
        [DefaultValue(false)]
        public bool ReturnAllData { get; set; }

        public override void Load(RegistryKey key)
        {
            using (RegistryKey selectKey = key.OpenSubKey("SelectOptions"))
                base.Load(selectKey);
        }

        public override void Save(RegistryKey key)
        {
            // The subkey is deleted before it is recreated, so only this save's values remain.
            key.DeleteSubKey("SelectOptions", false);

            using (RegistryKey selectKey = key.CreateSubKey("SelectOptions"))
                base.Save(selectKey);
        }
    }
}
