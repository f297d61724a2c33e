namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;
    using System.Collections.Generic;

    /// <summary>
    /// Base class for SQL statement parsers.
    /// </summary>
    internal abstract class ExecutionWarningsParserBase : IExecutionWarningsParser
    {
        /// <summary>
        /// Parses T-SQL statement for suspicious fragments.
        /// </summary>
        /// <param name="context">Parsing context.</param>
        public abstract void Parse(IParsingContext context);

        /// <summary>
        /// Recursively accepts visitors.
        /// </summary>
        /// <param name="sqlCodeObject">SQL code object to check suspicious fragments in.</param>
        /// <param name="visitors">Set of visitors to accept.</param>
        protected void AcceptVisitorsRecursively(SqlCodeObject sqlCodeObject, IEnumerable<BaseRule> visitors)
        {
            // The node is visited before its children, giving a depth-first, pre-order walk. A
            // visitor that throws stops the rest of the walk.
            sqlCodeObject.AcceptVisitors(visitors);

            foreach (var child in sqlCodeObject.Children)
            {
                this.AcceptVisitorsRecursively(child, visitors);
            }
        }
    }
}
