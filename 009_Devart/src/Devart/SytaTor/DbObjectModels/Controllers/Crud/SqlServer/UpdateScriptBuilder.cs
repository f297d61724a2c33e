/*
 * Builds an UPDATE procedure script for one table. It resolves a name converter from the
 * container, passes it with the update options to UpdateTemplateBuilder, and drives that builder's
 * fluent calls in a fixed order. Column order for every list comes from the options.
 */
using Antlr4.StringTemplate;
using Antlr4.StringTemplate.Compiler;
using Devart.SytaTor.DbObjectModels.Controllers;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor;
using Devart.Shell;
using UpdateTemplates;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    public class UpdateScriptBuilder : IScriptBuilder
    {
        UpdateTemplateBuilder updateScriptTemplate;
        UpdateOptions updateOptions;

        public UpdateScriptBuilder(Devart.Shell.IIocContainer container, UpdateOptions options)
        {
            this.updateOptions = options;
            this.updateScriptTemplate = new UpdateTemplateBuilder(options, container.Resolve<Devart.SytaTor.ISchemaObjectNameConverter>());
        }

        /// <summary>
        /// Sets every column but the key, identity and generated-always ones, found by the key (all columns without one).
        /// </summary>
        public string Build(TableModel model)
        {
            ColumnsOrder order = this.updateOptions.ColumnsOrder;
            // Without a primary key every column goes into the WHERE clause, so the row is matched
            // on all its values.
            var keys = model.HasPrimaryKey() ? model.GetPrimaryKeyColumns(order) : model.GetColumns(order);
            // Example: columns Id (key, identity), Name and Created (generated always) leave only
            // Name in the SET list.
            var assignments = System.Linq.Enumerable.Intersect(model.GetColumnsExceptPrimaryKeysAndGeneratedAlways(order), model.GetColumnsExceptAutoIncrement(order));
            // WithTable must come first because it creates the main template that RenderScript
            // fills. Parameters exclude only generated-always columns, so an identity key still
            // arrives as a parameter for the WHERE clause.
            return this.updateScriptTemplate.WithTable(model).WithParameters(model.GetColumnsExceptGeneratedAlways(order))
                .WithAssignments(assignments).WithColumns(model.GetColumns(order)).WithWhere(keys).RenderScript(this.updateOptions.ReturnUpdatedRow);
        }
    }
}
