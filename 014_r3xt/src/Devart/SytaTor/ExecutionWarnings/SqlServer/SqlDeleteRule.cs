/*
 * Warns before a DELETE runs against a named permanent table that has neither a WHERE clause nor
 * an inner join. Each intercepted Visit of a delete specification goes through a chain of checks
 * and stops at the first one that rules the warning out. It then asks whether the SqlDelete rule
 * is enabled for the target's database. If it is, it throws ExecutionWarningException carrying the
 * message, rule name, category and provider.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using Castle.DynamicProxy;
    using Devart.SytaTor;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.SytaTor.ExecutionWarnings;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

    [Rule(
        "AA8AFE9C-7D62-4564-B477-C12E62E0F440",
        "SqlDelete",
        DisplayNameProperty = "DeleteRuleDisplayName",
        DisplayNameResource = typeof(ExecutionWarningsSR),
        DescriptionProperty = "DeleteWithoutWhereOrJoinRuleDescription",
        DescriptionResource = typeof(ExecutionWarningsSR))]
    internal class SqlDeleteRule : BaseRule
    {
        public SqlDeleteRule(IParsingContext context)
            : base(context)
        {
        }

        public override void Intercept(IInvocation invocation)
        {
            base.Intercept(invocation);

            // Only single-parameter Visit calls taking SqlDeleteSpecification matter; every other
            // intercepted call passes through untouched.
            if (invocation.Method.Name == "Visit")
            {
                ParameterInfo[] parametersInfo = invocation.Method.GetParameters();
                if (parametersInfo.Length == 1 && parametersInfo[0].ParameterType == typeof(SqlDeleteSpecification))
                {
                    SqlDeleteSpecification sqlDeleteSpecification = (SqlDeleteSpecification)invocation.Arguments[0];

                    // Each early return below means no warning; both target checks come before the
                    // cast to SqlTableRefExpression further down.
                    if (!SqlCodeDomExtensions.IsPermanentTableReference(sqlDeleteSpecification.Target))
                    {
                        return;
                    }

                    if (!SqlCodeDomExtensions.IsNamedTableReference(sqlDeleteSpecification.Target))
                    {
                        return;
                    }

                    if (SqlCodeDomExtensions.HasWhereClause(sqlDeleteSpecification))
                    {
                        return;
                    }

                    if (SqlCodeDomExtensions.HasInnerJoin(sqlDeleteSpecification))
                    {
                        return;
                    }

                    SqlTableRefExpression target = (SqlTableRefExpression)sqlDeleteSpecification.Target;
                    // When the name's database part has a null Value, the context's current
                    // database is used, so the category is looked up for the database the
                    // statement targets.
                    string database = target.ObjectIdentifier.DatabaseName.Value ?? Context.Database;
                    Guid categoryId;

                    // The categoryId this call outputs is the one carried by the exception.
                    if (Context.IsEnabledRule(database, "SqlDelete", out categoryId))
                    {
                        // The message is formatted with the target's SQL text and the statement's
                        // starting line number. Neither parser's Parse catches this exception,
                        // since each catches only SqlParserInternalParserError, so it reaches the
                        // caller of Parse.
                        throw new ExecutionWarningException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                ExecutionWarningsSR.DeleteWithoutWhere,
                                target.Sql, sqlDeleteSpecification.StartLocation.LineNumber),
                            "SqlDelete",
                            categoryId,
                            Context.ProviderId);
                    }
                }
            }
        }
    }
}
