/*
 * Builds the command-line settings editor for the "restore" command. It reuses the execute editor
 * but uses a SchemaImportCmdEditorModel resolved from the container. InitializeModel casts the
 * parameters to ExecuteCommandLineParameters.
 */
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.UI;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
    public class SchemaImportCmdEditorBuilder : ExecuteCmdEditorBuilder
    {
        #region Override members

        public override string MainAttributeName => "restore";

        public SchemaImportCmdEditorBuilder(IIocContainer container, ExecuteCommandLineParameters parameters) : base(container, parameters)
        {
        }

        protected override void InitializeModel(BaseCommandLineParameters parameters)
        {
            Model = Container.Resolve<SchemaImportCmdEditorModel>(Container, (ExecuteCommandLineParameters)parameters);
        }

        #endregion
    }
}
