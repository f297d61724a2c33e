/*
 * Produces the delete script for a table by picking its key columns and passing them to a single
 * DeleteTemplateSet, which is built once with the container's name converter and reused by every
 * Build.
 */
namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    using DeleteTemplates;
    using System.Runtime.CompilerServices;
    using Shell;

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

        /// <summary>Deletes the row by the key's parameters (all columns' without a key).</summary>
        public string Build(TableModel model)
        {
            ColumnsOrder order = this.options.ColumnsOrder;
            // The same columns serve as parameters and WHERE terms in the configured order; a
            // table without a primary key is matched on every column.
            var keys = model.HasPrimaryKey() ? model.GetPrimaryKeyColumns(order) : model.GetColumns(order);
            return this.templates.ForTable(model).WithParameters(keys).WithWhere(keys).ToString();
        }
    }
}
