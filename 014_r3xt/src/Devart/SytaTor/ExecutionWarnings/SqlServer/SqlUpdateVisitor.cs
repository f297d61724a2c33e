/*
 * Rule that blocks an UPDATE of a permanent named table when the statement has neither a WHERE
 * clause nor an INNER JOIN. Only Visit(SqlUpdateSpecification) calls are examined, through a chain
 * of early returns that each exclude a safe case. The target text is then resolved as a possible
 * alias through the FROM clause, so an alias pointing to a table variable is skipped and an alias
 * of a real table yields that table's reference. When the rule is enabled for the resolved
 * database, an ExecutionWarningException propagates out of the visit.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Globalization;
    using Castle.DynamicProxy;
    using Devart.SytaTor;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

    /// <summary>
    /// A rule that warns about destructive UPDATE operations.
    /// </summary>
    [Rule("AA8AFE9C-7D62-4564-B477-C12E62E0F440", "SqlUpdate",
        DisplayNameProperty = nameof(ExecutionWarningsSR.UpdateRuleDisplayName),
        DisplayNameResource = typeof(ExecutionWarningsSR),
        DescriptionProperty = nameof(ExecutionWarningsSR.UpdateWithoutWhereOrJoinRuleDescription),
        DescriptionResource = typeof(ExecutionWarningsSR))]
    internal class SqlUpdateVisitor : BaseRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlUpdateVisitor"/> class.
        /// </summary>
        /// <param name="context">Parsing context.</param>
        public SqlUpdateVisitor(IParsingContext context)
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

            if (invocation.Method.Name == "Visit")
            {
                var parameters = invocation.Method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType == typeof(SqlUpdateSpecification))
                {
                    var update = (SqlUpdateSpecification)invocation.Arguments[0];
                    // This check also ensures the target is a SqlTableRefExpression, which the
                    // cast further down relies on.
                    if (!update.Target.IsNamedTableReference())
                        return;

                    // Updates of temporary tables are never reported.
                    if (!update.Target.IsPermanentTableReference())
                        return;

                    if (update.HasWhereClause())
                        return;

                    if (update.HasInnerJoin())
                        return;

                    // In "UPDATE t SET ... FROM @rows t", the target "t" is the alias of a table
                    // variable, so no permanent table is changed.
                    var variableReference = update.FromClause?.Children.FindTableVariableReference(update.Target.Sql);

                    if (variableReference != null)
                        return;

                    // In "UPDATE o SET ... FROM dbo.Orders o", the alias "o" resolves to the
                    // dbo.Orders reference. Without a matching FROM entry, the target itself is
                    // used.
                    var reference = update.FromClause?.Children.FindTableReference(update.Target.Sql)
                        ?? (SqlTableRefExpression)update.Target;

                    var target = reference;
                    // The database part of the name is used as given, and a missing part falls
                    // back to the context database.
                    var databaseName = target.ObjectIdentifier.DatabaseName.Value ?? this.Context.Database;

                    Guid ruleId;
                    if (ExceptionNotificationExtensions.IsEnabledRule(this.Context, databaseName, "SqlUpdate", out ruleId))
                    {
                        // The message names the resolved reference's SQL text and the line where
                        // the UPDATE starts.
                        throw new ExecutionWarningException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                ExecutionWarningsSR.UpdateWithoutWhere,
                                target.Sql,
                                update.StartLocation.LineNumber),
                            "SqlUpdate",
                            ruleId,
                            this.Context.ProviderId);
                    }
                }
            }
        }
    }
}
