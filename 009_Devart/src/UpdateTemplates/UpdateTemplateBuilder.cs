/*
 * Renders an SQL Server UPDATE procedure script from the user's name and body templates with
 * StringTemplate. The constructor defines six templates in one $-delimited group: the user's
 * script and procedure name, plus fixed templates for the parameter list, SET assignments, column
 * list and WHERE clause. It also registers a RawSql renderer and adaptors for tables and columns.
 * The With methods each create a fresh instance of one template. RenderScript then nests those
 * instances into the script, so WithTable must run before it because main is created there.
 */
using System;
using System.Collections.Generic;
using Antlr4.StringTemplate;
using Antlr4.StringTemplate.Misc;
using Antlr4.StringTemplate.Compiler;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor;
using ColumnModelAdapters;
using Renderers;
using ScriptText;

namespace UpdateTemplates
{
    class UpdateTemplateBuilder
    {
        private TemplateGroup templateGroup;

        private Template main;
        private Template procedure;
        private Template parameters;
        private Template assignments;
        private Template columns;
        private Template where;
        private ISchemaObjectNameConverter schemaObjectNameConverter;

        /// <summary>
        /// Each column renders as its parameter form followed by its type, items separated by a
        /// comma and a line break.
        /// </summary>
        static readonly string parameterTemplate = @"$columns:{col|$col.AsParameter$ $col.Type$}; anchor, separator="",
""$";
        /// <summary>
        /// wrap lets a long list break once the line width passed to Render in RenderScript, 100,
        /// is reached; anchor aligns the wrapped lines under the first item.
        /// </summary>
        static readonly string assignmentTemplate = "$columns:{col|$col.Name$ = $col.AsParameter$}; wrap, anchor, separator=\", \"$";
        static readonly string columnTemplate = "$columns:{col|$col.Name$}; wrap, anchor, separator=\", \"$";
        static readonly string whereTemplate = @"$columns: { col | $col.WhereName$ = $col.WhereAsParameter$}; wrap, anchor, separator="" AND ""$";


        public UpdateTemplateBuilder(UpdateOptions options, ISchemaObjectNameConverter nameConverter, ITemplateErrorProvider errorProvider = null)
        {
            // Blank templates throw a bare TemplateException before anything is defined;
            // TemplateValidator relies on this to flag them.
            if ((string.IsNullOrWhiteSpace(options.ProcedureNameTemplate)) ||
                (string.IsNullOrWhiteSpace(options.ProcedureTemplate)))
            {
                throw new TemplateException();
            }
            this.schemaObjectNameConverter = nameConverter;
            templateGroup = new TemplateGroup('$', '$');
            // RawSql values are rendered by SqlTextRenderer, which uses the same name converter as
            // the adaptors.
            this.templateGroup.RegisterRenderer(typeof(RawSql), new SqlTextRenderer(schemaObjectNameConverter));
            templateGroup.RegisterModelAdaptor(typeof(TableModel), new TableModelAdapters.TableModelAdapter());
            templateGroup.RegisterModelAdaptor(typeof(IColumnModel), new ColumnModelAdapter(schemaObjectNameConverter));

            // With no provider, the group keeps its default listener.
            if (errorProvider != null)
                templateGroup.Listener = errorProvider;

            // The script receives eight attributes, while the procedure name template sees only
            // table, so a name template can use $table$ and nothing else.
            templateGroup.DefineTemplate("script", options.ProcedureTemplate, new[] { "schema", "procedure", "parameters", "assignments", "table", "columns", "where", "select" });
            templateGroup.DefineTemplate("procedure", options.ProcedureNameTemplate, new[] { "table" });
            templateGroup.DefineTemplate("parameters", parameterTemplate, new[] { "columns" });
            templateGroup.DefineTemplate("assignments", assignmentTemplate, new[] { "columns" });
            templateGroup.DefineTemplate("columns", columnTemplate, new[] { "columns" });
            templateGroup.DefineTemplate("where", whereTemplate, new[] { "columns" });
        }

        public UpdateTemplateBuilder WithTable(ITableModel table)
        {
            // Each call creates a new instance from the compiled template, so calling WithTable
            // again replaces earlier values instead of adding to them.
            this.procedure = templateGroup.CreateStringTemplate(templateGroup.RawGetTemplate("/procedure"));
            // The name template gets the plain table name, while the script gets the owner and
            // valid name from the converter wrapped as RawSql.
            this.procedure.Add("table", table.Name);
            this.main = templateGroup.CreateStringTemplate(templateGroup.RawGetTemplate("/script"));
            this.main.Add("schema", new RawSql(table.Owner(schemaObjectNameConverter)));
            this.main.Add("table", new RawSql(table.ValidName(schemaObjectNameConverter)));
            return this;
        }

        public UpdateTemplateBuilder WithParameters(IEnumerable<IColumnModel> parameters)
        {
            this.parameters = templateGroup.CreateStringTemplate(templateGroup.RawGetTemplate("/parameters"));
            this.parameters.Add("columns", parameters);
            return this;
        }

        public UpdateTemplateBuilder WithAssignments(IEnumerable<IColumnModel> assignments)
        {
            this.assignments = templateGroup.CreateStringTemplate(templateGroup.RawGetTemplate("/assignments"));
            this.assignments.Add("columns", assignments);
            return this;
        }

        public UpdateTemplateBuilder WithColumns(IEnumerable<IColumnModel> columns)
        {
            this.columns = templateGroup.CreateStringTemplate(templateGroup.RawGetTemplate("/columns"));
            this.columns.Add("columns", columns);
            return this;
        }

        public UpdateTemplateBuilder WithWhere(IEnumerable<IColumnModel> where)
        {
            this.where = templateGroup.CreateStringTemplate(templateGroup.RawGetTemplate("/where"));
            this.where.Add("columns", where);
            return this;
        }

        public string RenderScript(bool select)
        {
            // main must already exist from WithTable; select, procedure and the nested templates
            // are added only here.
            this.main.Add("select", select);
            // The name is rendered first, passed through Validate with quoting and
            // invalid-character removal, then wrapped in RawSql. For example, usp_$table$_Update
            // with table Orders gives usp_Orders_Update, quoted only if the converter decides it
            // needs quoting.
            this.main.Add("procedure", new RawSql(schemaObjectNameConverter.Validate(this.procedure.Render(), ValidateOptions.QuoteIfNeeded | ValidateOptions.RemoveInvalidChars)));
            // Nested templates are added as Template instances, so they render inside the script
            // with the same group's renderers and adaptors.
            this.main.Add("parameters", this.parameters);
            this.main.Add("assignments", this.assignments);
            this.main.Add("columns", this.columns);
            this.main.Add("where", this.where);
            // 100 is the line width at which the wrap option in the fixed list templates breaks
            // lines.
            return this.main.Render(100);
        }
    }
}
