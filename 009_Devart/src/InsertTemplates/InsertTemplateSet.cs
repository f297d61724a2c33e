/*
 * Assembles an insert stored-procedure script from user-supplied StringTemplate text. The
 * constructor defines six templates in one '$'-delimited group, registering the RawSql renderer
 * and the table and column adaptors. ForTable, WithParameters, WithColumns, WithValues and
 * WithWhere each create and fill a fresh instance. Build then passes the select flag, the
 * validated procedure name and the four sub-templates to the script instance and renders it. Build
 * depends on every one of those calls having run on the current chain, because it reads the
 * instances they stored.
 */
namespace InsertTemplates
{
    using System.Runtime.CompilerServices;
    using Antlr4.StringTemplate;
    using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels.Controllers.Crud;
    using ScriptText;

    internal class InsertTemplateSet
    {
        private TemplateGroup group;
        private Template procedureTemplate;
        private Template parametersTemplate;
        private Template columnsTemplate;
        private Template valuesTemplate;
        private Template whereTemplate;
        private Template scriptTemplate;
        private ISchemaObjectNameConverter nameConverter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertTemplateSet(InsertOptions options, ISchemaObjectNameConverter nameConverter, ITemplateErrorProvider errorProvider = null)
        {
            // A blank procedure template or name template throws TemplateException before any
            // template is defined.
            if (System.String.IsNullOrWhiteSpace(options.ProcedureNameTemplate) || System.String.IsNullOrWhiteSpace(options.ProcedureTemplate))
            {
                throw new Antlr4.StringTemplate.Compiler.TemplateException();
            }

            this.nameConverter = nameConverter;
            this.group = new TemplateGroup('$', '$');
            this.group.RegisterRenderer(typeof(RawSql), new Renderers.SqlTextRenderer(this.nameConverter));
            this.group.RegisterModelAdaptor(typeof(Devart.SytaTor.DbObjectModels.TableModel), new TableModelAdapters.TableModelAdapter());
            this.group.RegisterModelAdaptor(typeof(Devart.SytaTor.IColumnModel), new ColumnModelAdapters.ColumnModelAdapter(this.nameConverter));

            if (errorProvider != null)
            {
                this.group.Listener = errorProvider;
            }

            // The script receives "select" as a boolean, so the user template can test
            // $if(select)$ to decide whether to return the inserted row.
            this.group.DefineTemplate("script", options.ProcedureTemplate, new[] { "schema", "procedure", "parameters", "table", "columns", "values", "where", "select" });
            this.group.DefineTemplate("procedure", options.ProcedureNameTemplate, new[] { "table" });
            // Each parameter is "@Name Type" on its own line, comma-separated, aligned by anchor.
            this.group.DefineTemplate("parameters", "$columns:{col|$col.AsParameter$ $col.Type$}; anchor, separator=\",\n\"$", new[] { "columns" });
            // The column list wraps at the render width of 100 and continues under the position
            // where the list began.
            this.group.DefineTemplate("columns", "$columns:{col|$col.Name$}; wrap, anchor, separator=\", \"$", new[] { "columns" });
            // Values use the same sequence as the column list, so the nth parameter lines up with
            // the nth column only when callers pass identical columns to WithColumns and
            // WithValues.
            this.group.DefineTemplate("values", "$columns:{col|$col.AsParameter$}; wrap, anchor, separator=\", \"$", new[] { "columns" });
            // With identity true, each column is compared to SCOPE_IDENTITY(), e.g. "<Id> =
            // SCOPE_IDENTITY()"; otherwise the same WhereName/WhereAsParameter pairs as the delete
            // script are joined with AND.
            this.group.DefineTemplate("where", "$if(identity)$$columns: { col | $col.Name$ = SCOPE_IDENTITY()}; wrap, anchor, separator=\" AND \"$$else$$columns: { col | $col.WhereName$ = $col.WhereAsParameter$}; wrap, anchor, separator=\" AND \"$$endif$", new[] { "columns", "identity" });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertTemplateSet ForTable(Devart.SytaTor.ITableModel table)
        {
            // New procedure and script instances are made per table; the raw table name is
            // validated only after the procedure name renders in Build.
            this.procedureTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/procedure"));
            this.procedureTemplate.Add("table", table.Name);
            this.scriptTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/script"));
            this.scriptTemplate.Add("schema", new RawSql(table.Owner(this.nameConverter)));
            this.scriptTemplate.Add("table", new RawSql(table.ValidName(this.nameConverter)));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertTemplateSet WithParameters(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns)
        {
            this.parametersTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/parameters"));
            this.parametersTemplate.Add("columns", columns);
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertTemplateSet WithColumns(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns)
        {
            this.columnsTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/columns"));
            this.columnsTemplate.Add("columns", columns);
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertTemplateSet WithValues(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns)
        {
            this.valuesTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/values"));
            this.valuesTemplate.Add("columns", columns);
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InsertTemplateSet WithWhere(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns, bool identity)
        {
            this.whereTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/where"));
            // The identity flag picks the branch of the where template, so it must match the kind
            // of columns passed with it.
            this.whereTemplate.Add("identity", identity);
            this.whereTemplate.Add("columns", columns);
            
            return this;
        }

        /// <summary>
        /// Adds the remaining script attributes to the current instance, so a second Build without
        /// a new ForTable would add them again.
        /// </summary>
        public string Build(bool select)
        {
            this.scriptTemplate.Add("select", select);
            this.scriptTemplate.Add("procedure", new RawSql(this.nameConverter.Validate(this.procedureTemplate.Render(), ValidateOptions.AllowDuplicates | ValidateOptions.EmptyForDefaultSchemeDbo | ValidateOptions.SchemaQualified)));
            this.scriptTemplate.Add("parameters", this.parametersTemplate);
            this.scriptTemplate.Add("columns", this.columnsTemplate);
            this.scriptTemplate.Add("values", this.valuesTemplate);
            this.scriptTemplate.Add("where", this.whereTemplate);
            
            // The width of 100 is what the wrap options in the columns, values and where templates
            // break against.
            return this.scriptTemplate.Render(100);
        }
    }
}
