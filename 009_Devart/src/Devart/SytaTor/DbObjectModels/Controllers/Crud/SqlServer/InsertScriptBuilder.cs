namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    using InsertTemplates;
    using System.Runtime.CompilerServices;
    using Shell;

    /// <summary>
    /// Builds the insert-script template set at construction, so a blank procedure or name template
    /// fails here.
    /// </summary>
    public class InsertScriptBuilder : IScriptBuilder
    {
        private InsertOptions options;
        private InsertTemplateSet templates;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertScriptBuilder(IIocContainer container, InsertOptions options)
        {
            this.options = options;
            this.templates = new InsertTemplateSet(options, container.Resolve<ISchemaObjectNameConverter>(), null);
        }
    }
}
