// Stand-in for the product's SQL language service (see SqlLanguageService.cs): its criteria writer, which turns the
// data editor grid's filter and sort criteria into SQL Server text.
using System;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;

namespace SqlLanguageService
{
  public sealed partial class SqlLanguageService
  {
    /// <summary>Writes the grid's filter or sort expression as SQL Server text (the data editor's server-mode list
    /// appends it to the query as its WHERE and ORDER BY); a compound one in parentheses when asked.</summary>
    public string ConvertCriteriaToString(CriteriaOperator criteria, bool parenthesize)
    {
      string text = ReferenceEquals(criteria, null) ? string.Empty : criteria.Accept(new Writer());
      return parenthesize && !(criteria is OperandProperty || criteria is OperandValue) ? "(" + text + ")" : text;
    }

    private sealed class Writer : IClientCriteriaVisitor<string>
    {
      private string Write(CriteriaOperator criteria) => criteria.Accept(this);

      private string Nested(CriteriaOperator criteria) =>
        criteria is OperandProperty || criteria is OperandValue || criteria is FunctionOperator ? Write(criteria) : "(" + Write(criteria) + ")";

      public string Visit(OperandProperty theOperand) => "[" + theOperand.PropertyName.Replace("]", "]]") + "]";

      public string Visit(OperandValue theOperand)
      {
        object value = theOperand.Value;
        switch (value)
        {
          case null: return "NULL";
          case DBNull _: return "NULL";
          case string s: return "N'" + s.Replace("'", "''") + "'";
          case char c: return "N'" + (c == '\'' ? "''" : c.ToString()) + "'";
          case bool b: return b ? "1" : "0";
          case DateTime d: return "'" + d.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
          case DateTimeOffset o: return "'" + o.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture) + "'";
          case Guid g: return "'" + g + "'";
          case byte[] bytes: return "0x" + string.Concat(bytes.Select(x => x.ToString("X2", CultureInfo.InvariantCulture)));
          case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
          default: return "N'" + value.ToString().Replace("'", "''") + "'";
        }
      }

      public string Visit(BinaryOperator theOperator)
      {
        string op;
        switch (theOperator.OperatorType)
        {
          case BinaryOperatorType.Equal: op = " = "; break;
          case BinaryOperatorType.NotEqual: op = " <> "; break;
          case BinaryOperatorType.Greater: op = " > "; break;
          case BinaryOperatorType.Less: op = " < "; break;
          case BinaryOperatorType.LessOrEqual: op = " <= "; break;
          case BinaryOperatorType.Like: op = " LIKE "; break;
          default: op = " >= "; break;
        }
        return Nested(theOperator.LeftOperand) + op + Nested(theOperator.RightOperand);
      }

      public string Visit(UnaryOperator theOperator)
      {
        switch (theOperator.OperatorType)
        {
          case UnaryOperatorType.IsNull: return Nested(theOperator.Operand) + " IS NULL";
          case UnaryOperatorType.Not: return "NOT " + Nested(theOperator.Operand);
          case UnaryOperatorType.Minus: return "-" + Nested(theOperator.Operand);
          default: return Write(theOperator.Operand);
        }
      }

      public string Visit(GroupOperator theOperator) =>
        string.Join(theOperator.OperatorType == GroupOperatorType.And ? " AND " : " OR ", theOperator.Operands.Select(Nested));

      public string Visit(InOperator theOperator) =>
        Nested(theOperator.LeftOperand) + " IN (" + string.Join(", ", theOperator.Operands.Select(Write)) + ")";

      public string Visit(BetweenOperator theOperator) =>
        Nested(theOperator.TestExpression) + " BETWEEN " + Nested(theOperator.BeginExpression) + " AND " + Nested(theOperator.EndExpression);

      /// <summary>The text functions as LIKE on the pattern's characters, escaped.</summary>
      public string Visit(FunctionOperator theOperator)
      {
        string first = theOperator.Operands.Count > 0 ? Nested(theOperator.Operands[0]) : "NULL";
        switch (theOperator.OperatorType)
        {
          case FunctionOperatorType.IsNullOrEmpty: return "(" + first + " IS NULL OR " + first + " = N'')";
          case FunctionOperatorType.Upper: return "UPPER(" + first + ")";
          case FunctionOperatorType.Lower: return "LOWER(" + first + ")";
        }
        string pattern = Pattern(theOperator.Operands.Count > 1 ? theOperator.Operands[1] : null);
        string prefix = theOperator.OperatorType == FunctionOperatorType.StartsWith ? "" : "%";
        string suffix = theOperator.OperatorType == FunctionOperatorType.EndsWith ? "" : "%";
        return first + " LIKE N'" + prefix + pattern + suffix + "'";
      }

      private static string Pattern(CriteriaOperator operand)
      {
        string text = Convert.ToString((operand as OperandValue)?.Value, CultureInfo.InvariantCulture) ?? string.Empty;
        return text.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
      }

      public string Visit(AggregateOperand theOperand) => throw new NotSupportedException(theOperand.ToString());

      public string Visit(JoinOperand theOperand) => throw new NotSupportedException(theOperand.ToString());
    }
  }
}
