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

        /// <summary>
        /// The parameters and inserted columns leave out identity and generated-always columns; the returned row is
        /// found by SCOPE_IDENTITY() when the table has an identity, else by its key (or all columns without one).
        /// </summary>
        public string Build(TableModel model)
        {
            ColumnsOrder order = this.options.ColumnsOrder;
            var columns = model.GetColumnsExceptAutoIncrementAndGeneratedAlways(order);
            bool identity = model.HasAutoIncrementColumns();
            var where = identity ? model.GetAutoIncrementColumns(order) : model.HasPrimaryKey() ? model.GetPrimaryKeyColumns(order) : columns;
            return this.templates.ForTable(model).WithParameters(columns).WithColumns(columns).WithValues(columns)
                .WithWhere(where, identity).Build(this.options.ReturnInsertedRow);
        }
    }
}
