/*
 * Editor model for the "restore" command, built like the execute model but formatting its text
 * with a SchemaImportCommandLineGenerator resolved from the container and reporting "SchemaImport"
 * as its generator type.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.UI;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
    public class SchemaImportCmdEditorModel : ExecuteCmdEditorModel
    {
        #region Private fields

        private readonly ExecuteCommandLineGenerator generator;

        #endregion

        #region Ctors

        public SchemaImportCmdEditorModel(IIocContainer container, ExecuteCommandLineParameters parameters) : base(container, parameters)
        {
            generator = container.Resolve<SchemaImportCommandLineGenerator>(container, parameters);
        }

        #endregion

        #region Override methods

        public override string GetGeneratorType()
        {
            return "SchemaImport";
        }

        public override string GetCmdText()
        {
            // The command line starts with "restore" and continues with the keys of enabled
            // attributes, in AttributesToEnabledStatus order, before the generator formats it.
            List<string> currentArgs = new List<string>();
            currentArgs.Add("restore");
            currentArgs.AddRange(AttributesToEnabledStatus.Where(el => el.Value).Select(el => el.Key));
            return generator.GetCommandLineText(currentArgs);
        }

        #endregion
    }
}
