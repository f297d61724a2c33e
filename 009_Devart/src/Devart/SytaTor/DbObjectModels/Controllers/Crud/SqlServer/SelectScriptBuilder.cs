namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    using SelectTemplates;
    using System.Runtime.CompilerServices;
    using Shell;

    /// <summary>
    /// Builds the select-script template set at construction, so a blank procedure or name template
    /// fails here.
    /// </summary>
    public class SelectScriptBuilder : IScriptBuilder
    {
        private SelectTemplateSet templates;
        private SelectOptions options;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectScriptBuilder(IIocContainer container, SelectOptions options)
        {
            this.options = options;
            this.templates = new SelectTemplateSet(options, container.Resolve<ISchemaObjectNameConverter>(), null);
        }
    }
}
