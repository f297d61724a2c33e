/*
 * Predicates and lookups over the SQL Server parser's code object tree that the warning rules use
 * to decide whether a statement is destructive. Table checks sort a table expression into named,
 * temporary (name starting with "#") or permanent references. Clause checks find WHERE and INNER
 * JOIN either in the parsed clause objects or in the raw token stream. AcceptVisitors wraps each
 * rule in a dynamic ISqlCodeObjectVisitor proxy, so calls the node makes on that proxy reach the
 * rule's interception logic.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Devart;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.Shell.Core.DynamicProxy;
    using Microsoft.SqlServer.Management.SqlParser.Parser;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

    internal static class SqlCodeDomExtensions
    {
        public static bool IsNamedTableReference(this SqlTableExpression expression)
        {
            var tableReference = expression as SqlTableRefExpression;
            // The cast gives null for other table expression kinds, such as joins or derived
            // tables, which count as unnamed.
            if (tableReference == null)
                return false;

            // A reference with a null or empty object name is not treated as named; callers rely
            // on this before passing the name on to IsTemporaryTableName.
            return !string.IsNullOrEmpty(tableReference.ObjectIdentifier.ObjectName.Value);
        }

        public static bool IsTemporaryTable(this SqlTableRefExpression expression)
        {
            Guard.ArgumentNotNull(expression, nameof(expression));

            // IsTemporaryTableName's guard rejects a null or empty name, so this should only be
            // called on a reference that already passed IsNamedTableReference.
            return IsTemporaryTableName(expression.ObjectIdentifier.ObjectName.Value);
        }

        public static bool IsPermanentTableReference(this SqlTableExpression expression)
        {
            var tableReference = expression as SqlTableRefExpression;
            // Anything that is not a plain table reference is never reported as permanent.
            return tableReference != null && !tableReference.IsTemporaryTable();
        }

        public static bool IsTemporaryTableName(string name)
        {
            Guard.ArgumentNotNullOrEmpty(name, nameof(name));

            // The single "#" prefix matches both local ("#t") and global ("##t") temporary tables,
            // using an ordinal comparison.
            return name.StartsWith("#", StringComparison.Ordinal);
        }

        public static bool IsTruncateTableStatement(this SqlStatement statement)
        {
            // A TRUNCATE is expected to arrive as a SqlNullStatement and is recognised by its
            // TOKEN_TRUNCATE token; any statement that also contains a TOKEN_VARIABLE token is
            // excluded.
            return statement is SqlNullStatement && statement.Tokens.ContainsToken("TOKEN_TRUNCATE") && !statement.Tokens.ContainsToken("TOKEN_VARIABLE");
        }

        public static bool HasWhereClause(this SqlUpdateSpecification updateSpecification)
        {
            Guard.ArgumentNotNull(updateSpecification, nameof(updateSpecification));

            // The token fallback treats the clause as present whenever a WHERE token appears, even
            // if WhereClause is null.
            return updateSpecification.WhereClause != null || updateSpecification.Tokens.ContainsToken("TOKEN_WHERE");
        }

        public static bool HasWhereClause(this SqlDeleteSpecification deleteSpecification)
        {
            Guard.ArgumentNotNull(deleteSpecification, nameof(deleteSpecification));

            return deleteSpecification.WhereClause != null || deleteSpecification.Tokens.ContainsToken("TOKEN_WHERE");
        }

        public static bool HasInnerJoin(this SqlFromClause fromClause)
        {
            Guard.ArgumentNotNull(fromClause, nameof(fromClause));

            // Only direct children of the FROM clause are checked. For example, "FROM a INNER JOIN
            // b ON ..." gives true, while a LEFT OUTER JOIN gives false.
            return fromClause.Children.OfType<SqlQualifiedJoinTableExpression>().Any(
                joinExpression => joinExpression.JoinOperator == SqlJoinOperatorType.InnerJoin);
        }

        public static bool HasInnerJoin(this SqlUpdateSpecification updateSpecification)
        {
            Guard.ArgumentNotNull(updateSpecification, nameof(updateSpecification));

            var fromClause = updateSpecification.FromClause;
            // Without a FROM clause there can be no join.
            if (fromClause == null)
                return false;

            return fromClause.HasInnerJoin();
        }

        public static bool HasInnerJoin(this SqlDeleteSpecification deleteSpecification)
        {
            Guard.ArgumentNotNull(deleteSpecification, nameof(deleteSpecification));

            var fromClause = deleteSpecification.FromClause;
            if (fromClause == null)
                return false;

            return fromClause.HasInnerJoin();
        }

        public static void AcceptVisitors(this SqlCodeObject codeObject, IEnumerable<BaseRule> visitors)
        {
            Guard.ArgumentNotNull(codeObject, nameof(codeObject));
            Guard.ArgumentNotNull(visitors, nameof(visitors));

            foreach (var visitor in visitors)
            {
                // A new proxy is created for each rule; Accept then dispatches the node's Visit
                // call through that proxy to the rule.
                var target = ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget<ISqlCodeObjectVisitor>(visitor);
                codeObject.Accept(target);
            }
        }

        public static SqlTableRefExpression FindTableReference(this IEnumerable<SqlCodeObject> children, string alias)
        {
            Guard.ArgumentNotNull(children, nameof(children));
            Guard.ArgumentNotNullOrEmpty(alias, nameof(alias));

            // SingleOrDefault returns null when no reference has this alias and throws when more
            // than one does. References without an alias are skipped, and aliases are compared by
            // case-sensitive string equality.
            return children.OfType<SqlTableRefExpression>().Where(r => r.Alias?.Sql == alias).SingleOrDefault();
        }

        public static SqlTableVariableRefExpression FindTableVariableReference(
            this IEnumerable<SqlCodeObject> children,
            string alias)
        {
            Guard.ArgumentNotNull(children, nameof(children));
            Guard.ArgumentNotNullOrEmpty(alias, nameof(alias));

            return children.OfType<SqlTableVariableRefExpression>().Where(r => r.Alias?.Sql == alias).SingleOrDefault();
        }

        public static bool ContainsToken(this IEnumerable<Token> tokens, string type)
        {
            Guard.ArgumentNotNull(tokens, nameof(tokens));

            // Token types are compared by exact string equality.
            return tokens.Any(token => token.Type == type);
        }

        public static bool IsIdentifierPart(this Token token)
        {
            Guard.ArgumentNotNull(token, nameof(token));

            // Dot tokens count as identifier parts, so "db.dbo.t" yields five tokens: db . dbo .
            // t.
            return token.Type == "TOKEN_ID" || token.Type == ".";
        }

        public static bool IsComment(this Token token)
        {
            Guard.ArgumentNotNull(token, nameof(token));

            // Both single-line and block comments count.
            return token.Type == "LEX_END_OF_LINE_COMMENT" || token.Type == "LEX_MULTILINE_COMMENT";
        }
    }
}
