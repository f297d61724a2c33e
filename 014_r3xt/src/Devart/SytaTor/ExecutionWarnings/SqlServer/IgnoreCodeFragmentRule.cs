/*
 * Lets comments in the SQL text switch warnings off and on. When the script is visited, it records
 * the start location of every comment containing nowarn or endnowarn. When a statement is visited
 * later, it applies the markers that lie before that statement to Context.IgnoreWarnings. While
 * that flag is true, IsEnabledRule returns false for every rule.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Castle.DynamicProxy;
    using Devart.SytaTor;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Microsoft.SqlServer.Management.SqlParser.Parser;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

    internal class IgnoreCodeFragmentRule : BaseRule
    {
        /// <summary>
        /// Pairs a comment's start location with whether it turns ignoring on (true) or off
        /// (false).
        /// </summary>
        internal class IgnoreLocation
        {
            private readonly Location location;
            private readonly bool ignoreWarnings;

            public IgnoreLocation(Location location, bool ignoreWarnings)
            {
                this.location = location;
                this.ignoreWarnings = ignoreWarnings;
            }

            public Location Location => location;

            public bool IgnoreWarnings => ignoreWarnings;
        }

        /// <summary>
        /// Pending markers; each one is removed once applied, so it changes the context only once.
        /// </summary>
        private List<IgnoreLocation> ignoreLocations = new List<IgnoreLocation>();

        public IgnoreCodeFragmentRule(IParsingContext context)
            : base(context)
        {
        }

        public override void Intercept(IInvocation invocation)
        {
            base.Intercept(invocation);

            if (invocation.Method.Name == "Visit")
            {
                ParameterInfo[] parametersInfo = invocation.Method.GetParameters();
                if (parametersInfo.Length == 1)
                {
                    // Only these four exact parameter types trigger marker application; a Visit
                    // typed with any other statement class does not.
                    if (parametersInfo[0].ParameterType == typeof(SqlStatement)
                        || parametersInfo[0].ParameterType == typeof(SqlUpdateStatement)
                        || parametersInfo[0].ParameterType == typeof(SqlDeleteStatement)
                        || parametersInfo[0].ParameterType == typeof(SqlDropTableStatement))
                    {
                        VisitSqlCodeObject((SqlCodeObject)invocation.Arguments[0]);
                    }
                    else if (parametersInfo[0].ParameterType == typeof(SqlScript))
                    {
                        foreach (Token comment in ((SqlScript)invocation.Arguments[0]).Tokens.Where(
                            token => SqlCodeDomExtensions.IsComment(token))
                        )
                        {
                            // endnowarn is tested first because it contains nowarn; tested the
                            // other way round, an end marker would turn ignoring on. Matching is a
                            // case-insensitive substring, so a comment reading NOWARN please also
                            // counts.
                            if (comment.Text.IndexOf("endnowarn", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                ignoreLocations.Add(new IgnoreLocation(comment.StartLocation, false));
                            }
                            else if (comment.Text.IndexOf("nowarn", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                ignoreLocations.Add(new IgnoreLocation(comment.StartLocation, true));
                            }
                        }
                    }
                }
            }
        }

        private void VisitSqlCodeObject(SqlCodeObject sqlCodeObject)
        {
            foreach (IgnoreLocation ignoreLocation in ignoreLocations.Where(
                practice => practice.Location.CompareTo(sqlCodeObject.StartLocation) < 0).ToArray())
            {
                Context.IgnoreWarnings = ignoreLocation.IgnoreWarnings;
                // ToArray above snapshots the matches, so removing items inside this loop does not
                // disturb the enumeration.
                ignoreLocations.Remove(ignoreLocation);
            }
        }
    }
}
