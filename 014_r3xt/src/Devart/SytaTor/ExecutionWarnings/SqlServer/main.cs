/*
 * Inspects T-SQL parsed by the Microsoft SqlParser code DOM and raises warnings for risky
 * statements: TRUNCATE, and UPDATE of a persistent table with neither a WHERE nor an inner join.
 * SqlMsParser walks the tree depth-first and hands each node to each SqlRule visitor. A rule that
 * finds a match asks ExecutionWarningsUtils.CanRaiseWarning and, if allowed, throws
 * ExecutionWarningException carrying a formatted message, the rule name and the returned rule id.
 * A separate service reads @@trancount on a SQL Server connection, and TokenType holds the token
 * type strings that the helpers compare against.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Microsoft.SqlServer.Management.SqlParser.Parser;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;

    internal static class MsSqlParserUtils
    {
        /// <summary>
        /// True only for a SqlTableRefExpression whose object name is non-empty, so table variables
        /// and other table sources give false.
        /// </summary>
        public static bool IsValidTableReference(this SqlTableExpression expression)
        {
            var reference = expression as SqlTableRefExpression;
            if (reference == null)
            {
                return false;
            }
            return !string.IsNullOrEmpty(reference.ObjectIdentifier.ObjectName.Value);
        }

        public static bool IsTemporaryTableReference(this SqlTableRefExpression expression)
        {
            Guard.ArgumentNotNull(expression, "expression");
            // Both #name and ##name count as temporary, since only the leading character is
            // tested.
            return IsTemporaryTableName(expression.ObjectIdentifier.ObjectName.Value);
        }

        public static bool IsPersistentTableReference(this SqlTableExpression expression)
        {
            var reference = expression as SqlTableRefExpression;
            // Any expression that is not a SqlTableRefExpression gives false, so "not temporary"
            // alone does not make a source persistent.
            return reference != null && !IsTemporaryTableReference(reference);
        }

        public static bool IsTemporaryTableName(string name)
        {
            Guard.ArgumentNotNullOrEmpty(name, "name");
            return name.StartsWith("#", StringComparison.Ordinal);
        }

        public static bool IsValidTruncateStatement(this SqlStatement codeObject)
        {
            // A TRUNCATE is recognised as a SqlNullStatement that contains a truncate token. Any
            // variable token anywhere in the statement excludes it.
            return codeObject is SqlNullStatement
                && Contains(codeObject.Tokens, TokenType.Truncate)
                && !Contains(codeObject.Tokens, TokenType.Variable);
        }

        public static bool HasWhere(this SqlUpdateSpecification updateSpecification)
        {
            Guard.ArgumentNotNull(updateSpecification, "updateSpecification");
            // Either the parsed WhereClause or a WHERE token anywhere in the specification's token
            // list counts as having a WHERE.
            return updateSpecification.WhereClause != null || Contains(updateSpecification.Tokens, TokenType.Where);
        }

        public static bool HasWhere(this SqlDeleteSpecification deleteSpecification)
        {
            Guard.ArgumentNotNull(deleteSpecification, "deleteSpecification");
            return deleteSpecification.WhereClause != null || Contains(deleteSpecification.Tokens, TokenType.Where);
        }

        public static bool HasInnerJoin(this SqlFromClause fromClause)
        {
            Guard.ArgumentNotNull(fromClause, "fromClause");
            // Only direct children of the FROM clause are examined, and the first one whose
            // operator is InnerJoin gives true.
            return fromClause.Children
                .OfType<SqlQualifiedJoinTableExpression>()
                .Any(joinExpression => joinExpression.JoinOperator == SqlJoinOperatorType.InnerJoin);
        }

        public static bool HasInnerJoin(this SqlUpdateSpecification updateSpecification)
        {
            Guard.ArgumentNotNull(updateSpecification, "updateSpecification");
            SqlFromClause fromClause = updateSpecification.FromClause;
            // An UPDATE without a FROM clause cannot carry a join, so it gives false.
            if (fromClause == null)
            {
                return false;
            }
            return HasInnerJoin(fromClause);
        }

        public static bool HasInnerJoin(this SqlDeleteSpecification deleteSpecification)
        {
            Guard.ArgumentNotNull(deleteSpecification, "deleteSpecification");
            SqlFromClause fromClause = deleteSpecification.FromClause;
            // A DELETE without a FROM clause gives false, as for UPDATE.
            if (fromClause == null)
            {
                return false;
            }
            return HasInnerJoin(fromClause);
        }

        public static void Accept(this SqlCodeObject codeObject, IEnumerable<ISqlCodeObjectVisitor> visitors)
        {
            Guard.ArgumentNotNull(codeObject, "codeObject");
            Guard.ArgumentNotNull(visitors, "visitors");
            // Visitors run in enumeration order, and each finishes with this node before the next
            // one starts.
            foreach (ISqlCodeObjectVisitor visitor in visitors)
            {
                codeObject.Accept(visitor);
            }
        }

        public static SqlTableRefExpression FindTableReferenceByAlias(this IEnumerable<SqlCodeObject> children, string alias)
        {
            Guard.ArgumentNotNull(children, "children");
            Guard.ArgumentNotNullOrEmpty(alias, "alias");
            // Aliases are compared with case-sensitive string equality, and references without an
            // alias yield null, which never equals the non-empty alias. No match returns null, and
            // more than one match makes SingleOrDefault throw InvalidOperationException.
            return children
                .OfType<SqlTableRefExpression>()
                .Where(reference => (reference.Alias == null ? null : reference.Alias.Sql) == alias)
                .SingleOrDefault();
        }

        public static SqlTableVariableRefExpression FindTableVariableByAlias(this IEnumerable<SqlCodeObject> children, string alias)
        {
            Guard.ArgumentNotNull(children, "children");
            Guard.ArgumentNotNullOrEmpty(alias, "alias");
            return children
                .OfType<SqlTableVariableRefExpression>()
                .Where(reference => (reference.Alias == null ? null : reference.Alias.Sql) == alias)
                .SingleOrDefault();
        }

        public static bool Contains(this IEnumerable<Token> tokens, string tokenType)
        {
            Guard.ArgumentNotNull(tokens, "tokens");
            // Token types are compared as exact strings against the TokenType constants.
            return tokens.Any(t => t.Type == tokenType);
        }

        public static bool IsIdentifier(this Token token)
        {
            Guard.ArgumentNotNull(token, "token");
            // Id and Dot tokens together make up a dotted object name, which TruncateRule
            // reassembles in order.
            return token.Type == TokenType.Id || token.Type == TokenType.Dot;
        }

        public static bool IsComment(this Token token)
        {
            Guard.ArgumentNotNull(token, "token");
            // Matches both end-of-line and multi-line comment tokens.
            return token.Type == TokenType.EndOfLineComment || token.Type == TokenType.MultiLineComment;
        }
    }

    internal abstract class SqlMsParser : IExecutionWarningsParser
    {
        public abstract void Parse(IParsingContext context);

        /// <summary>
        /// Pre-order walk: all rules visit a node before any of its children, with recursion as
        /// deep as the tree. There is no catch, so an exception thrown by a rule ends the walk at
        /// that node and propagates to the caller.
        /// </summary>
        protected void ProcessCodeObject(SqlCodeObject codeObject, IEnumerable<SqlRule> rules)
        {
            MsSqlParserUtils.Accept(codeObject, rules);
            foreach (SqlCodeObject child in codeObject.Children)
            {
                ProcessCodeObject(child, rules);
            }
        }
    }

    [Rule("AA8AFE9C-7D62-4564-B477-C12E62E0F440", "SqlTruncate",
        DisplayNameProperty = "TruncateRuleDisplayName", DisplayNameResource = typeof(ExecutionWarningsSR),
        DescriptionProperty = "TruncateRuleDescription", DescriptionResource = typeof(ExecutionWarningsSR))]
    internal class TruncateRule : SqlRule
    {
        public const string Name = "SqlTruncate";

        public TruncateRule(IParsingContext context)
            : base(context)
        {
        }

        public override void Visit(SqlStatement codeObject)
        {
            // The base visit runs first, before this rule decides whether to warn.
            base.Visit(codeObject);
            if (!MsSqlParserUtils.IsValidTruncateStatement(codeObject))
            {
                return;
            }

            // For "TRUNCATE TABLE db.dbo.t" the parts are [db, ., dbo, ., t]. That makes five
            // parts, so the first is taken as the database. "dbo.t" gives three parts, and the
            // context database is used instead.
            List<string> identifierParts = codeObject.Tokens
                .Where(token => MsSqlParserUtils.IsIdentifier(token))
                .Select(token => token.Text)
                .ToList();
            string database = identifierParts.Count == 5 ? identifierParts.First() : Context.Database;
            database = NameConverter.NormalizeObjectName(database);

            Guid ruleId;
            // The check depends on the context, the database and the rule name, and supplies the
            // rule id that the exception carries.
            if (ExecutionWarningsUtils.CanRaiseWarning(Context, database, Name, out ruleId))
            {
                throw new ExecutionWarningException(
                    string.Format(CultureInfo.CurrentCulture, ExecutionWarningsSR.Truncate,
                        string.Concat(identifierParts), codeObject.StartLocation.LineNumber),
                    Name, ruleId);
            }
        }
    }

    [Rule("AA8AFE9C-7D62-4564-B477-C12E62E0F440", "SqlUpdate",
        DisplayNameProperty = "UpdateRuleDisplayName", DisplayNameResource = typeof(ExecutionWarningsSR),
        DescriptionProperty = "UpdateWithoutWhereOrJoinRuleDescription", DescriptionResource = typeof(ExecutionWarningsSR))]
    internal class UpdateRule : SqlRule
    {
        public const string Name = "SqlUpdate";

        public UpdateRule(IParsingContext context)
            : base(context)
        {
        }

        public override void Visit(SqlUpdateSpecification codeObject)
        {
            base.Visit(codeObject);
            // This check comes first so that IsPersistentTableReference only sees a table
            // reference with a non-empty name, which the name guard in IsTemporaryTableName
            // requires.
            if (!MsSqlParserUtils.IsValidTableReference(codeObject.Target))
            {
                return;
            }
            if (!MsSqlParserUtils.IsPersistentTableReference(codeObject.Target))
            {
                return;
            }
            if (MsSqlParserUtils.HasWhere(codeObject))
            {
                return;
            }
            // Each of these checks returns early, so the warning is only considered for an
            // unfiltered UPDATE of a named, non-# table.
            if (MsSqlParserUtils.HasInnerJoin(codeObject))
            {
                return;
            }

            // In "UPDATE o SET x = 1 FROM dbo.Orders o", Target.Sql is the alias "o". The FROM
            // clause is searched for the source that alias names.
            SqlCodeObject fromClause = codeObject.FromClause;
            SqlTableVariableRefExpression tableVariable = fromClause == null
                ? null
                : MsSqlParserUtils.FindTableVariableByAlias(fromClause.Children, codeObject.Target.Sql);
            // An alias that names a table variable in the FROM clause means no persistent table is
            // updated, so no warning is raised.
            if (tableVariable != null)
            {
                return;
            }

            SqlTableRefExpression tableReference = fromClause == null
                ? null
                : MsSqlParserUtils.FindTableReferenceByAlias(fromClause.Children, codeObject.Target.Sql);
            if (tableReference == null)
            {
                // If no aliased table is found, the target itself is used. The cast holds because
                // IsValidTableReference already confirmed it is a SqlTableRefExpression.
                tableReference = (SqlTableRefExpression)codeObject.Target;
            }

            // With no database part in the name, the connection's context database is used.
            string database = tableReference.ObjectIdentifier.DatabaseName.Value ?? Context.Database;
            Guid ruleId;
            if (ExecutionWarningsUtils.CanRaiseWarning(Context, database, Name, out ruleId))
            {
                throw new ExecutionWarningException(
                    string.Format(CultureInfo.CurrentCulture, ExecutionWarningsSR.UpdateWithoutWhere,
                        tableReference.Sql, codeObject.StartLocation.LineNumber),
                    Name, ruleId);
            }
        }
    }
}

namespace Devart.SytaTor.ExecutionWarnings.SqlServer.Notifications
{
    using System.Data;
    using System.Data.SqlClient;
    using Devart.SytaTor.ExecutionListener.Interfaces;

    internal class ExecutionTransactionService : IExecutionTransactionService
    {
        /// <summary>
        /// Only SqlConnection is queried, and any other connection type reports 0.
        /// </summary>
        public int GetOpenTransactionCount(IDbConnection connection, string moniker, string documentQuery)
        {
            const string query = "SELECT @@trancount";
            var sqlConnection = connection as SqlConnection;
            if (sqlConnection == null)
            {
                return 0;
            }
            try
            {
                // @@trancount returns an int, hence the direct cast.
                return (int)new SqlCommand(query, sqlConnection).ExecuteScalar();
            }
            catch
            {
                // Any exception, including one from a closed connection, yields 0, the same as
                // having no open transaction.
                return 0;
            }
        }
    }
}

namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    /// <summary>
    /// The values are the parser's token type strings. Dot's type is the literal ".", not a TOKEN_
    /// name.
    /// </summary>
    internal static class TokenType
    {
        public const string Id = "TOKEN_ID";
        public const string Dot = ".";
        public const string Truncate = "TOKEN_TRUNCATE";
        public const string Where = "TOKEN_WHERE";
        public const string Variable = "TOKEN_VARIABLE";
        public const string EndOfLineComment = "LEX_END_OF_LINE_COMMENT";
        public const string MultiLineComment = "LEX_MULTILINE_COMMENT";
    }
}
