namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    using DeleteTemplates;
    using System.Runtime.CompilerServices;
    using Shell;

    /// <summary>
    /// Builds the delete-script template set at construction, so a blank procedure or name template
    /// fails here.
    /// </summary>
    public class DeleteScriptBuilder : IScriptBuilder
    {
        private DeleteTemplateSet templates;
        private DeleteOptions options;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeleteScriptBuilder(IIocContainer container, DeleteOptions options)
        {
            this.options = options;
            this.templates = new DeleteTemplateSet(this.options, container.Resolve<ISchemaObjectNameConverter>(), null);
        }
    }
}
