/*
 * Adds a persisted flag for returning the inserted row, off by default, to the template options,
 * and keeps all of them under an InsertOptions subkey of the given key.
 */
using System.ComponentModel;
using Devart.Shell;
using Microsoft.Win32;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    public class InsertOptions : TemplateOptions
    {
        [Persistent]
        [DefaultValue(false)]
        public bool ReturnInsertedRow { get; set; }

        public override void Load(RegistryKey key)
        {
            using (RegistryKey insertKey = key.OpenSubKey("InsertOptions"))
                base.Load(insertKey);
        }

        public override void Save(RegistryKey key)
        {
            // The subkey is deleted before it is recreated, so only this save's values remain.
            key.DeleteSubKey("InsertOptions", false);

            using (RegistryKey insertKey = key.CreateSubKey("InsertOptions"))
                base.Save(insertKey);
        }
    }
}
