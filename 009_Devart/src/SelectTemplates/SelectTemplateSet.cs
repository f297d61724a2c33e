/*
 * Assembles a select stored-procedure script from user-supplied StringTemplate text. The
 * constructor defines five templates in one '$'-delimited group, registering the RawSql renderer
 * and the table and column adaptors. ForTable, WithParameters, WithColumns and WithWhere each
 * create and fill a fresh instance. ToString then validates the rendered procedure name and passes
 * it, together with the three sub-templates, into the script, which it renders. Those fluent calls
 * must come before ToString on each chain.
 */
namespace SelectTemplates
{
    using System.Runtime.CompilerServices;
    using Antlr4.StringTemplate;
    using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels.Controllers.Crud;
    using ScriptText;

    internal class SelectTemplateSet
    {
        private TemplateGroup group;
        private Template procedureTemplate;
        private Template parametersTemplate;
        private Template columnsTemplate;
        private Template whereTemplate;
        private Template scriptTemplate;
        private ISchemaObjectNameConverter nameConverter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectTemplateSet(SelectOptions options, ISchemaObjectNameConverter nameConverter, ITemplateErrorProvider errorProvider = null)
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

            this.group.DefineTemplate("script", options.ProcedureTemplate, new[] { "schema", "procedure", "parameters", "table", "columns", "where" });
            this.group.DefineTemplate("procedure", options.ProcedureNameTemplate, new[] { "table" });
            // Each key parameter is "@Name Type" on its own line, comma-separated and aligned by
            // anchor.
            this.group.DefineTemplate("parameters", "$columns:{col|$col.AsParameter$ $col.Type$}; anchor, separator=\",\n\"$", new[] { "columns" });
            // The selected column list is joined with ", " and has no wrap option, so it renders
            // on one line regardless of length.
            this.group.DefineTemplate("columns", "$columns:{col|$col.Name$}; separator=\", \"$", new[] { "columns" });
            // With alldata true, each term is parenthesized so a NULL parameter matches any value,
            // e.g. "(<Id> = @Id OR @Id IS NULL)", or for a spatial column
            // "(<Shape>.STEquals(@Shape) = 1 OR @Shape IS NULL)"; both branches end with a
            // trailing space after the list.
            this.group.DefineTemplate("where", "$if(alldata)$$columns: { col | ($col.WhereName$ = $col.WhereAsParameter$ OR $col.AsParameter$ IS NULL)}; separator =\" AND \"$ $else$$columns: { col | $col.WhereName$ = $col.WhereAsParameter$}; separator=\" AND \"$ $endif$", new[] { "alldata", "columns" });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectTemplateSet ForTable(Devart.SytaTor.ITableModel table)
        {
            // New procedure and script instances are made per table; the raw table name is
            // validated only after the procedure name is rendered in ToString.
            this.procedureTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/procedure"));
            this.procedureTemplate.Add("table", table.Name);
            this.scriptTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/script"));
            this.scriptTemplate.Add("schema", new RawSql(table.Owner(this.nameConverter)));
            this.scriptTemplate.Add("table", new RawSql(table.ValidName(this.nameConverter)));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectTemplateSet WithParameters(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns)
        {
            this.parametersTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/parameters"));
            this.parametersTemplate.Add("columns", columns);
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectTemplateSet WithColumns(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns)
        {
            this.columnsTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/columns"));
            this.columnsTemplate.Add("columns", columns);
            
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectTemplateSet WithWhere(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns, bool allData)
        {
            this.whereTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/where"));
            // The alldata attribute selects the where branch; false gives plain equality terms
            // joined by AND.
            this.whereTemplate.Add("columns", columns);
            this.whereTemplate.Add("alldata", allData);
            
            return this;
        }

        public override string ToString()
        {
            // Attributes are added to the current script instance here, so calling ToString twice
            // without a new ForTable would add them again.
            this.scriptTemplate.Add("procedure", new RawSql(this.nameConverter.Validate(this.procedureTemplate.Render(), ValidateOptions.AllowDuplicates | ValidateOptions.EmptyForDefaultSchemeDbo | ValidateOptions.SchemaQualified)));
            this.scriptTemplate.Add("parameters", this.parametersTemplate);
            this.scriptTemplate.Add("columns", this.columnsTemplate);
            this.scriptTemplate.Add("where", this.whereTemplate);
            
            // Renders the assembled script with a line width of 100.
            return this.scriptTemplate.Render(100);
        }
    }
}
