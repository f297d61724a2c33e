/*
 * Assembles a delete stored-procedure script from user-supplied StringTemplate text using '$'
 * delimiters. The constructor defines four templates in one group and registers the RawSql
 * renderer and the table and column adaptors. ForTable, WithParameters and WithWhere create fresh
 * template instances and fill them. ToString then renders and validates the procedure name and
 * plugs it, with the parameter and where sub-templates, into the script instance. The fluent calls
 * must come before ToString, which reads the instances they created.
 */
namespace DeleteTemplates
{
    using System.Runtime.CompilerServices;
    using Antlr4.StringTemplate;
    using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels.Controllers.Crud;
    using ScriptText;

    internal class DeleteTemplateSet
    {
        private TemplateGroup group;
        private Template procedureTemplate;
        private Template parametersTemplate;
        private Template whereTemplate;
        private Template scriptTemplate;
        private ISchemaObjectNameConverter nameConverter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeleteTemplateSet(DeleteOptions options, ISchemaObjectNameConverter nameConverter, ITemplateErrorProvider errorProvider = null)
        {
            // Both the procedure template and the name template are required; if either is blank,
            // a TemplateException is thrown before the group exists.
            if (System.String.IsNullOrWhiteSpace(options.ProcedureNameTemplate) || System.String.IsNullOrWhiteSpace(options.ProcedureTemplate))
            {
                throw new Antlr4.StringTemplate.Compiler.TemplateException();
            }

            this.nameConverter = nameConverter;
            // With '$' as the start and stop delimiter, the user templates reference attributes as
            // $table$, $where$ and so on.
            this.group = new TemplateGroup('$', '$');
            // RawSql values go through SqlTextRenderer, so a template can write $table;
            // format="id"$ to get the converter's quoted form.
            this.group.RegisterRenderer(typeof(RawSql), new Renderers.SqlTextRenderer(this.nameConverter));
            this.group.RegisterModelAdaptor(typeof(Devart.SytaTor.DbObjectModels.TableModel), new TableModelAdapters.TableModelAdapter());
            this.group.RegisterModelAdaptor(typeof(Devart.SytaTor.IColumnModel), new ColumnModelAdapters.ColumnModelAdapter(this.nameConverter));

            if (errorProvider != null)
            {
                this.group.Listener = errorProvider;
            }

            this.group.DefineTemplate("script", options.ProcedureTemplate, new[] { "schema", "procedure", "parameters", "table", "where" });
            this.group.DefineTemplate("procedure", options.ProcedureNameTemplate, new[] { "table" });
            // Each key column becomes "@Name Type" on its own line, comma-separated, with anchor
            // aligning the lines to where the list starts.
            this.group.DefineTemplate("parameters", "$columns:{col|$col.AsParameter$ $col.Type$}; anchor, separator=\",\n\"$", new[] { "columns" });
            // For key columns Id and Code this renders "<Id> = @Id AND <Code> = @Code", using
            // validated names; spatial columns use the STEquals form instead.
            this.group.DefineTemplate("where", "$columns: { col | $col.WhereName$ = $col.WhereAsParameter$}; separator=\" AND \"$", new[] { "columns" });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeleteTemplateSet ForTable(Devart.SytaTor.ITableModel table)
        {
            // Each call creates new procedure and script instances, so a reused set starts clean
            // for another table; the table name given here is validated only after rendering, in
            // ToString.
            this.procedureTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/procedure"));
            this.procedureTemplate.Add("table", table.Name);
            this.scriptTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/script"));
            this.scriptTemplate.Add("schema", new RawSql(table.Owner(this.nameConverter)));
            this.scriptTemplate.Add("table", new RawSql(table.ValidName(this.nameConverter)));

            return this;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DeleteTemplateSet WithParameters(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns)
        {
            this.parametersTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/parameters"));
            this.parametersTemplate.Add("columns", columns);

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeleteTemplateSet WithWhere(System.Collections.Generic.IEnumerable<Devart.SytaTor.IColumnModel> columns)
        {
            this.whereTemplate = this.group.CreateStringTemplate(this.group.RawGetTemplate("/where"));
            this.whereTemplate.Add("columns", columns);

            return this;
        }

        public override string ToString()
        {
            // Attributes are added to the current script instance here, so a second ToString
            // without a new ForTable would add them to the same instance again.
            this.scriptTemplate.Add("procedure", new RawSql(this.nameConverter.Validate(this.procedureTemplate.Render(), ValidateOptions.AllowDuplicates | ValidateOptions.EmptyForDefaultSchemeDbo | ValidateOptions.SchemaQualified)));
            this.scriptTemplate.Add("parameters", this.parametersTemplate);
            this.scriptTemplate.Add("where", this.whereTemplate);

            // Renders with a line width of 100, which governs how anchored lists are laid out.
            return this.scriptTemplate.Render(100);
        }
    }
}
