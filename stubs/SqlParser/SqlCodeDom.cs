// Stand-in for Microsoft.SqlServer.Management.SqlParser (not served): the parse tree (SqlCodeDom) as far as
// the execution-warning rules (014) walk it, built from the served ScriptDom's tree. Statements the rules
// don't look at (TRUNCATE among them) stand as SqlNullStatement, visited as a SqlStatement; blocks (BEGIN ... END,
// IF, WHILE, TRY ... CATCH) as SqlCompoundStatement, holding their statements.
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Management.SqlParser.Parser;
using Dom = Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Microsoft.SqlServer.Management.SqlParser.SqlCodeDom
{
  /// <summary>
  /// The visitor each code object hands itself to, by its own type.
  /// </summary>
  public interface ISqlCodeObjectVisitor
  {
    void Visit(SqlScript codeObject);
    void Visit(SqlBatch codeObject);
    void Visit(SqlStatement codeObject);
    void Visit(SqlDeleteStatement codeObject);
    void Visit(SqlDeleteSpecification codeObject);
    void Visit(SqlUpdateStatement codeObject);
    void Visit(SqlUpdateSpecification codeObject);
    void Visit(SqlDropTableStatement codeObject);
    void Visit(SqlUseStatement codeObject);
  }

  public enum SqlJoinOperatorType
  {
    InnerJoin,
    LeftOuterJoin,
    RightOuterJoin,
    FullOuterJoin,
    CrossJoin,
    CrossApply,
    OuterApply
  }

  /// <summary>
  /// A node of the tree: its text, its tokens (comments included), where it starts and its child nodes.
  /// </summary>
  public abstract class SqlCodeObject
  {
    private readonly List<SqlCodeObject> children = new List<SqlCodeObject>();

    public IEnumerable<SqlCodeObject> Children => children;

    public IEnumerable<Token> Tokens { get; private set; }

    public Location StartLocation { get; private set; }

    public string Sql => string.Concat(Tokens.Select(t => t.Text));

    /// <summary>
    /// Classes with no override here, such as the clauses, table expressions and identifiers, take
    /// a visitor without calling it. In the library, every code object calls the visitor's overload
    /// for its own type.
    /// </summary>
    public virtual void Accept(ISqlCodeObjectVisitor visitor)
    {
    }

    internal T Add<T>(T child) where T : SqlCodeObject
    {
      if (child != null)
        children.Add(child);
      return child;
    }

    internal void SetTokens(List<Token> tokens)
    {
      Tokens = tokens;
      StartLocation = tokens.Count > 0 ? tokens[0].StartLocation : new Location(1, 1, 0);
    }
  }

  public sealed class SqlScript : SqlCodeObject
  {
    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlBatch : SqlCodeObject
  {
    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public abstract class SqlStatement : SqlCodeObject
  {
  }

  /// <summary>
  /// A statement the tree holds no other class for.
  /// </summary>
  public sealed class SqlNullStatement : SqlStatement
  {
    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  /// <summary>
  /// A statement that holds others: BEGIN ... END, IF ... ELSE, WHILE, TRY ... CATCH.
  /// </summary>
  public sealed class SqlCompoundStatement : SqlStatement
  {
    /// <summary>
    /// This goes to Visit(SqlStatement), because the interface here has no overload for compound
    /// statements. The library's visitor has its own overload for them.
    /// </summary>
    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlDeleteStatement : SqlStatement
  {
    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlUpdateStatement : SqlStatement
  {
    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlDropTableStatement : SqlStatement
  {
    public IEnumerable<SqlObjectIdentifier> Objects { get; internal set; }

    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlUseStatement : SqlStatement
  {
    public SqlIdentifier DatabaseName { get; internal set; }

    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlDeleteSpecification : SqlCodeObject
  {
    public SqlTableExpression Target { get; internal set; }

    public SqlFromClause FromClause { get; internal set; }

    public SqlWhereClause WhereClause { get; internal set; }

    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlUpdateSpecification : SqlCodeObject
  {
    public SqlTableExpression Target { get; internal set; }

    public SqlFromClause FromClause { get; internal set; }

    public SqlWhereClause WhereClause { get; internal set; }

    public override void Accept(ISqlCodeObjectVisitor visitor) => visitor.Visit(this);
  }

  public sealed class SqlFromClause : SqlCodeObject
  {
  }

  public sealed class SqlWhereClause : SqlCodeObject
  {
  }

  public class SqlTableExpression : SqlCodeObject
  {
  }

  public sealed class SqlTableRefExpression : SqlTableExpression
  {
    public SqlObjectIdentifier ObjectIdentifier { get; internal set; }

    public SqlIdentifier Alias { get; internal set; }
  }

  public sealed class SqlTableVariableRefExpression : SqlTableExpression
  {
    public SqlIdentifier Alias { get; internal set; }
  }

  public sealed class SqlQualifiedJoinTableExpression : SqlTableExpression
  {
    public SqlJoinOperatorType JoinOperator { get; internal set; }
  }

  /// <summary>
  /// A name of up to four parts; a part not written has a null Value.
  /// </summary>
  public sealed class SqlObjectIdentifier : SqlCodeObject
  {
    /// <summary>
    /// Only the database and object parts of the name are given here. The library's identifier also
    /// gives the server and schema parts.
    /// </summary>
    public SqlIdentifier DatabaseName { get; internal set; }

    public SqlIdentifier ObjectName { get; internal set; }
  }

  public sealed class SqlIdentifier : SqlCodeObject
  {
    public string Value { get; internal set; }
  }

  /// <summary>
  /// Builds the tree from ScriptDom's: each node takes the tokens of its fragment.
  /// </summary>
  internal static class SqlCodeObjectBuilder
  {
    public static SqlScript BuildScript(Dom.TSqlScript script, List<Token> tokens)
    {
      var result = new SqlScript();
      result.SetTokens(tokens);
      foreach (Dom.TSqlBatch batch in script?.Batches ?? Enumerable.Empty<Dom.TSqlBatch>())
      {
        SqlBatch sqlBatch = Node(new SqlBatch(), batch, tokens);
        foreach (Dom.TSqlStatement statement in batch.Statements)
          sqlBatch.Add(Statement(statement, tokens));
        result.Add(sqlBatch);
      }
      return result;
    }

    private static T Node<T>(T node, Dom.TSqlFragment fragment, List<Token> tokens) where T : SqlCodeObject
    {
      int first = fragment.FirstTokenIndex, last = System.Math.Min(fragment.LastTokenIndex, tokens.Count - 1);
      node.SetTokens(first < 0 || last < first ? new List<Token>() : tokens.GetRange(first, last - first + 1));
      return node;
    }

    private static SqlStatement Statement(Dom.TSqlStatement statement, List<Token> tokens)
    {
      switch (statement)
      {
        case Dom.DeleteStatement delete:
          var deleteStatement = Node(new SqlDeleteStatement(), delete, tokens);
          Dom.DeleteSpecification ds = delete.DeleteSpecification;
          var deleteSpecification = deleteStatement.Add(Node(new SqlDeleteSpecification(), ds, tokens));
          deleteSpecification.Target = deleteSpecification.Add(Table(ds.Target, tokens));
          deleteSpecification.FromClause = deleteSpecification.Add(From(ds.FromClause, tokens));
          deleteSpecification.WhereClause = ds.WhereClause == null ? null : deleteSpecification.Add(Node(new SqlWhereClause(), ds.WhereClause, tokens));
          return deleteStatement;
        case Dom.UpdateStatement update:
          var updateStatement = Node(new SqlUpdateStatement(), update, tokens);
          Dom.UpdateSpecification us = update.UpdateSpecification;
          var updateSpecification = updateStatement.Add(Node(new SqlUpdateSpecification(), us, tokens));
          updateSpecification.Target = updateSpecification.Add(Table(us.Target, tokens));
          updateSpecification.FromClause = updateSpecification.Add(From(us.FromClause, tokens));
          updateSpecification.WhereClause = us.WhereClause == null ? null : updateSpecification.Add(Node(new SqlWhereClause(), us.WhereClause, tokens));
          return updateStatement;
        case Dom.DropTableStatement drop:
          var dropStatement = Node(new SqlDropTableStatement(), drop, tokens);
          dropStatement.Objects = drop.Objects.Select(name => ObjectIdentifier(name, tokens)).ToList();
          return dropStatement;
        case Dom.UseStatement use:
          var useStatement = Node(new SqlUseStatement(), use, tokens);
          useStatement.DatabaseName = Identifier(use.DatabaseName, tokens);
          return useStatement;
        case Dom.BeginEndBlockStatement block:
          return Compound(block, tokens, block.StatementList.Statements);
        case Dom.IfStatement ifStatement:
          return Compound(ifStatement, tokens, ifStatement.ThenStatement, ifStatement.ElseStatement);
        case Dom.WhileStatement whileStatement:
          return Compound(whileStatement, tokens, whileStatement.Statement);
        case Dom.TryCatchStatement tryCatch:
          return Compound(tryCatch, tokens, tryCatch.TryStatements.Statements.Concat(tryCatch.CatchStatements.Statements).ToArray());
        default:
          return Node(new SqlNullStatement(), statement, tokens);
      }
    }

    private static SqlCompoundStatement Compound(Dom.TSqlStatement statement, List<Token> tokens, params Dom.TSqlStatement[] statements)
    {
      return Compound(statement, tokens, (IEnumerable<Dom.TSqlStatement>)statements);
    }

    private static SqlCompoundStatement Compound(Dom.TSqlStatement statement, List<Token> tokens, IEnumerable<Dom.TSqlStatement> statements)
    {
      SqlCompoundStatement result = Node(new SqlCompoundStatement(), statement, tokens);
      foreach (Dom.TSqlStatement inner in statements.Where(inner => inner != null))
        result.Add(Statement(inner, tokens));
      return result;
    }

    private static SqlFromClause From(Dom.FromClause from, List<Token> tokens)
    {
      if (from == null)
        return null;
      SqlFromClause result = Node(new SqlFromClause(), from, tokens);
      foreach (Dom.TableReference reference in from.TableReferences)
        result.Add(Table(reference, tokens));
      return result;
    }

    private static SqlTableExpression Table(Dom.TableReference reference, List<Token> tokens)
    {
      switch (reference)
      {
        case null:
          return null;
        case Dom.NamedTableReference named:
          return Node(new SqlTableRefExpression
          {
            ObjectIdentifier = ObjectIdentifier(named.SchemaObject, tokens),
            Alias = named.Alias == null ? null : Identifier(named.Alias, tokens)
          }, named, tokens);
        case Dom.VariableTableReference variable:
          return Node(new SqlTableVariableRefExpression { Alias = variable.Alias == null ? null : Identifier(variable.Alias, tokens) }, variable, tokens);
        case Dom.QualifiedJoin join:
          var result = Node(new SqlQualifiedJoinTableExpression { JoinOperator = JoinOperator(join.QualifiedJoinType) }, join, tokens);
          result.Add(Table(join.FirstTableReference, tokens));
          result.Add(Table(join.SecondTableReference, tokens));
          return result;
        case Dom.UnqualifiedJoin unqualified:
          var cross = Node(new SqlQualifiedJoinTableExpression
          {
            JoinOperator = unqualified.UnqualifiedJoinType == Dom.UnqualifiedJoinType.CrossJoin ? SqlJoinOperatorType.CrossJoin
              : unqualified.UnqualifiedJoinType == Dom.UnqualifiedJoinType.CrossApply ? SqlJoinOperatorType.CrossApply : SqlJoinOperatorType.OuterApply
          }, unqualified, tokens);
          cross.Add(Table(unqualified.FirstTableReference, tokens));
          cross.Add(Table(unqualified.SecondTableReference, tokens));
          return cross;
        default:
          return Node(new SqlTableExpression(), reference, tokens);
      }
    }

    private static SqlJoinOperatorType JoinOperator(Dom.QualifiedJoinType type)
    {
      switch (type)
      {
        case Dom.QualifiedJoinType.LeftOuter:
          return SqlJoinOperatorType.LeftOuterJoin;
        case Dom.QualifiedJoinType.RightOuter:
          return SqlJoinOperatorType.RightOuterJoin;
        case Dom.QualifiedJoinType.FullOuter:
          return SqlJoinOperatorType.FullOuterJoin;
        default:
          return SqlJoinOperatorType.InnerJoin;
      }
    }

    private static SqlObjectIdentifier ObjectIdentifier(Dom.SchemaObjectName name, List<Token> tokens)
    {
      return Node(new SqlObjectIdentifier
      {
        DatabaseName = Identifier(name.DatabaseIdentifier, tokens),
        ObjectName = Identifier(name.BaseIdentifier, tokens)
      }, name, tokens);
    }

    private static SqlIdentifier Identifier(Dom.Identifier identifier, List<Token> tokens)
    {
      var result = new SqlIdentifier { Value = identifier?.Value };
      if (identifier != null)
        return Node(result, identifier, tokens);
      result.SetTokens(new List<Token>());
      return result;
    }
  }
}
