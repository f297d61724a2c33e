/*
 * Warns before a DROP TABLE removes a permanent table. Intercepted Visit calls for a
 * SqlDropTableStatement walk its object identifiers and resolve each one's database. For each,
 * IsEnabledRule is asked whether SqlDrop is active for that database's category. The first hit
 * throws ExecutionWarningException, which ends the visit and carries the message, rule name,
 * category and provider.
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

    /// <summary>
    /// The rule name "SqlDrop" is repeated in the IsEnabledRule call and in the exception;
    /// IsEnabledRule matches active definitions by this exact string.
    /// </summary>
    [Rule(
        "AA8AFE9C-7D62-4564-B477-C12E62E0F440",
        "SqlDrop",
        DisplayNameProperty = "DropRuleDisplayName",
        DisplayNameResource = typeof(ExecutionWarningsSR),
        DescriptionProperty = "DropRuleDescription",
        DescriptionResource = typeof(ExecutionWarningsSR))]
    internal class SqlDropRule : BaseRule
    {
        public SqlDropRule(IParsingContext context)
            : base(context)
        {
        }

        public override void Intercept(IInvocation invocation)
        {
            base.Intercept(invocation);

            if (invocation.Method.Name == "Visit")
            {
                ParameterInfo[] parametersInfo = invocation.Method.GetParameters();
                // Only the DROP TABLE overload is matched.
                if (parametersInfo.Length == 1 && parametersInfo[0].ParameterType == typeof(SqlDropTableStatement))
                {
                    SqlDropTableStatement sqlDropTableStatement = (SqlDropTableStatement)invocation.Arguments[0];

                    // Each dropped object is checked, and the first enabled non-temp table throws.
                    foreach (SqlObjectIdentifier objectIdentifier in sqlDropTableStatement.Objects)
                    {
                        // An empty object name ends the whole check, and objects after it are not
                        // examined.
                        if (string.IsNullOrEmpty(objectIdentifier.Sql))
                        {
                            return;
                        }

                        // Temp tables are skipped, but later objects in the same DROP are still
                        // checked.
                        if (SqlCodeDomExtensions.IsTemporaryTableName(objectIdentifier.Sql))
                        {
                            continue;
                        }

                        // A database named in the identifier overrides the current one from the
                        // last USE.
                        string database = objectIdentifier.DatabaseName.Value ?? Context.Database;
                        Guid categoryId;

                        // categoryId is the context category when there is no category service.
                        // Otherwise it is the category found for the server and database, or
                        // Guid.Empty when none is found.
                        if (Context.IsEnabledRule(database, "SqlDrop", out categoryId))
                        {
                            throw new ExecutionWarningException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    ExecutionWarningsSR.Drop,
                                    objectIdentifier.Sql, sqlDropTableStatement.StartLocation.LineNumber),
                                "SqlDrop",
                                categoryId,
                                Context.ProviderId);
                        }
                    }
                }
            }
        }
    }
}
