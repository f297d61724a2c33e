/*
 * Tracks the database that a script switches to. As a Castle interceptor on the visitor, it reacts
 * only to Visit calls for a USE statement and writes that statement's database name into the
 * shared parsing context. ExecutionWarningsParser inserts it ahead of the rules built from
 * definitions, so their checks read the updated value.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System.Reflection;
    using Castle.DynamicProxy;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

    internal class SetDatabaseRule : BaseRule
    {
        public SetDatabaseRule(IParsingContext context)
            : base(context)
        {
        }

        public override void Intercept(IInvocation invocation)
        {
            base.Intercept(invocation);

            if (invocation.Method.Name == "Visit")
            {
                ParameterInfo[] parametersInfo = invocation.Method.GetParameters();
                // Both the single parameter and its exact type are checked, so other Visit
                // overloads pass through unchanged.
                if (parametersInfo.Length == 1 && parametersInfo[0].ParameterType == typeof(SqlUseStatement))
                {
                    SqlUseStatement sqlUseStatement = (SqlUseStatement)invocation.Arguments[0];
                    // Later rules resolve unqualified table names against this database.
                    Context.Database = sqlUseStatement.DatabaseName.Value;
                }
            }
        }
    }
}
