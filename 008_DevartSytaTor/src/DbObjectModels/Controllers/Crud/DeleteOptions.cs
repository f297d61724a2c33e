/*
 * Stores the delete statement's template options under a DeleteOptions subkey of the key it is
 * given.
 */
using Microsoft.Win32;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    public class DeleteOptions : TemplateOptions
    {
        public override void Load(RegistryKey key)
        {
            using (RegistryKey deleteKey = key.OpenSubKey("DeleteOptions"))
                base.Load(deleteKey);
        }

        public override void Save(RegistryKey key)
        {
            // The subkey is removed first, with no error if it is absent, so values left from an
            // earlier save are dropped.
            key.DeleteSubKey("DeleteOptions", false);

            using (RegistryKey deleteKey = key.CreateSubKey("DeleteOptions"))
                base.Save(deleteKey);
        }
    }
}
