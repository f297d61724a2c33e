using Antlr4.StringTemplate;
using Antlr4.StringTemplate.Compiler;
using Devart.SytaTor.DbObjectModels.Controllers;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor.DbObjectModels.Tools;
using Devart.SytaTor;
using UpdateTemplates;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    public class UpdateScriptBuilder : IScriptBuilder
    {
        UpdateTemplateBuilder updateScriptTemplate;
        UpdateOptions updateOptions;

        /// <summary>
        /// Keeps the options and builds the template set once per builder; template errors here
        /// surface as TemplateException since no error provider is passed.
        /// </summary>
        public UpdateScriptBuilder(Devart.Shell.IIocContainer container, UpdateOptions options)
        {
            this.updateOptions = options;
            this.updateScriptTemplate = new UpdateTemplateBuilder(options, container.Resolve<Devart.SytaTor.ISchemaObjectNameConverter>());
        }
    }
}
