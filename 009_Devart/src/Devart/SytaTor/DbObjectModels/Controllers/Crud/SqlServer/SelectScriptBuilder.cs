/*
 * Produces the select script for a table with one reused SelectTemplateSet: every column is
 * selected, filtered by the primary key, or by all columns when the table has no key.
 */
namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    using SelectTemplates;
    using System.Runtime.CompilerServices;
    using Shell;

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

        /// <summary>Selects every column by the key's parameters (all columns' without a key).</summary>
        public string Build(TableModel model)
        {
            ColumnsOrder order = this.options.ColumnsOrder;
            var keys = model.HasPrimaryKey() ? model.GetPrimaryKeyColumns(order) : model.GetColumns(order);
            // Only the key columns become parameters; ReturnAllData switches the WHERE clause to
            // the form in which a NULL parameter matches any value.
            return this.templates.ForTable(model).WithParameters(keys).WithColumns(model.GetColumns(order))
                .WithWhere(keys, this.options.ReturnAllData).ToString();
        }
    }
}
