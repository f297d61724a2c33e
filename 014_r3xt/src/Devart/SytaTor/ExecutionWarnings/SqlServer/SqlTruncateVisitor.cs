/*
 * Rule that blocks execution of a TRUNCATE TABLE statement when the rule is enabled for the
 * database of the truncated table. Each intercepted visitor call first goes through the base
 * handler, and only Visit(SqlStatement) calls are examined further. The table name is rebuilt from
 * identifier and dot tokens. The database comes from a three-part name or, otherwise, from the
 * parsing context, and is normalised before the rule lookup. When the rule applies, an
 * ExecutionWarningException carrying the message, rule name, rule id and provider propagates out
 * of the visit.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Castle.DynamicProxy;
    using Devart.SytaTor;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Microsoft.SqlServer.Management.SqlParser.Parser;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

    /// <summary>
    /// A rule that warns about destructive TRUNCATE operations.
    /// </summary>
    [Rule("AA8AFE9C-7D62-4564-B477-C12E62E0F440", "SqlTruncate",
        DisplayNameProperty = nameof(ExecutionWarningsSR.TruncateRuleDisplayName),
        DisplayNameResource = typeof(ExecutionWarningsSR),
        DescriptionProperty = nameof(ExecutionWarningsSR.TruncateRuleDescription),
        DescriptionResource = typeof(ExecutionWarningsSR))]
    internal class SqlTruncateVisitor : BaseRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlTruncateVisitor"/> class.
        /// </summary>
        /// <param name="context">Parsing context.</param>
        public SqlTruncateVisitor(IParsingContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Performs operation interception.
        /// </summary>
        /// <param name="invocation">Operation invocation.</param>
        public override void Intercept(IInvocation invocation)
        {
            base.Intercept(invocation);

            // Matching on both the method name and its exact single parameter type lets Visit
            // overloads for other node types pass through untouched.
            if (invocation.Method.Name == "Visit")
            {
                var parameters = invocation.Method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType == typeof(SqlStatement))
                {
                    var truncateStatement = (SqlStatement)invocation.Arguments[0];
                    if (!truncateStatement.IsTruncateTableStatement())
                        return;

                    // The dots are kept, so "TRUNCATE TABLE db.dbo.t" gives [db, ., dbo, ., t].
                    var tableNameTokens = truncateStatement.Tokens
                        .Where((Token token) => token.IsIdentifierPart())
                        .Select((Token token) => token.Text).ToList();

                    // Exactly five parts means a three-part name, whose first token is the
                    // database. Names like "t" (1 token) or "dbo.t" (3 tokens) fall back to the
                    // context database.
                    var databaseName = tableNameTokens.Count == 5
                        ? tableNameTokens.First()
                        : this.Context.Database;

                    databaseName = this.SchemaObjectNameConverter.NormalizeObjectName(databaseName);

                    Guid ruleId;
                    // The enabled check is made per database name and also supplies the rule id
                    // used in the exception.
                    if (ExceptionNotificationExtensions.IsEnabledRule(this.Context, databaseName, "SqlTruncate", out ruleId))
                    {
                        // The message gets the joined name, for example "db.dbo.t", together with
                        // the statement's starting line.
                        throw new ExecutionWarningException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                ExecutionWarningsSR.Truncate,
                                string.Concat(tableNameTokens),
                                truncateStatement.StartLocation.LineNumber),
                            "SqlTruncate",
                            ruleId,
                            this.Context.ProviderId);
                    }
                }
            }
        }
    }
}
