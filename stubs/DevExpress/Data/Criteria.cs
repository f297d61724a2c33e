// Stand-in for DevExpress WinForms (not served): the criteria tree's visitor, copies and the operators that the data
// editor (ClientCriteriaVisitorBase, DataTableGridWrapper) visits, written from those callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Data.Filtering
{
  public enum UnaryOperatorType { Not, IsNull, Minus, Plus }

  /// <summary>Visits each kind of node of a criteria tree and returns a result of T.</summary>
  public interface IClientCriteriaVisitor<T>
  {
    /// <summary>
    /// Every node kind has its Visit in this one interface, whereas in DevExpress the client
    /// visitor adds only the aggregate, property and join Visits to ICriteriaVisitor&lt;T&gt;,
    /// which holds the others.
    /// </summary>
    T Visit(AggregateOperand theOperand);
    T Visit(OperandProperty theOperand);
    T Visit(OperandValue theOperand);
    T Visit(JoinOperand theOperand);
    T Visit(BetweenOperator theOperator);
    T Visit(BinaryOperator theOperator);
    T Visit(UnaryOperator theOperator);
    T Visit(InOperator theOperator);
    T Visit(GroupOperator theOperator);
    T Visit(FunctionOperator theOperator);
  }

  /// <summary>The operands of a group, function or In operator.</summary>
  public class CriteriaOperatorCollection : List<CriteriaOperator>
  {
    public CriteriaOperatorCollection() { }
    public CriteriaOperatorCollection(IEnumerable<CriteriaOperator> operands) : base(operands) { }
    internal CriteriaOperatorCollection Copy() => new CriteriaOperatorCollection(this.Select(CriteriaOperator.Copy));
  }

  public abstract partial class CriteriaOperator : ICloneable
  {
    public abstract T Accept<T>(IClientCriteriaVisitor<T> visitor);

    /// <summary>A deep copy of the tree.</summary>
    public abstract object Clone();

    internal static CriteriaOperator Copy(CriteriaOperator criteria) => ReferenceEquals(criteria, null) ? null : (CriteriaOperator)criteria.Clone();
  }

  public partial class OperandValue
  {
    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new OperandValue(Value);
  }

  public partial class OperandProperty
  {
    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new OperandProperty(PropertyName);
  }

  public partial class BinaryOperator
  {
    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new BinaryOperator(Copy(LeftOperand), Copy(RightOperand), OperatorType);
  }

  public partial class FunctionOperator
  {
    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new FunctionOperator(OperatorType, Operands.Copy().ToArray());
  }

  public partial class GroupOperator
  {
    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new GroupOperator(OperatorType, Operands.Copy().ToArray());
  }

  public class UnaryOperator : CriteriaOperator
  {
    public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand) { OperatorType = operatorType; Operand = operand; }
    public UnaryOperatorType OperatorType { get; }
    public CriteriaOperator Operand { get; set; }

    internal override object Evaluate(Func<string, object> getValue)
    {
      object value = Operand.Evaluate(getValue);
      switch (OperatorType)
      {
        case UnaryOperatorType.Not: return !(value is bool b && b);
        case UnaryOperatorType.IsNull: return value == null || value is DBNull;
        case UnaryOperatorType.Minus: return value == null ? null : -Convert.ToDecimal(value);
        default: return value;
      }
    }

    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new UnaryOperator(OperatorType, Copy(Operand));
    public override string ToString() => OperatorType == UnaryOperatorType.IsNull ? "IsNull(" + Operand + ")" : OperatorType == UnaryOperatorType.Not ? "Not " + Operand : OperatorType == UnaryOperatorType.Minus ? "-" + Operand : "+" + Operand;
  }

  /// <summary>True when the left operand equals one of the operands.</summary>
  public class InOperator : CriteriaOperator
  {
    public InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands) { LeftOperand = leftOperand; Operands = new CriteriaOperatorCollection(operands); }
    public CriteriaOperator LeftOperand { get; set; }
    public CriteriaOperatorCollection Operands { get; }

    internal override object Evaluate(Func<string, object> getValue)
    {
      object value = LeftOperand.Evaluate(getValue);
      return Operands.Any(o => new ValueComparer().Compare(value, o.Evaluate(getValue)) == 0);
    }

    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new InOperator(Copy(LeftOperand), Operands.Copy());
    public override string ToString() => LeftOperand + " In (" + string.Join(", ", Operands.Select(o => o.ToString())) + ")";
  }

  /// <summary>True when the tested value lies between the two bounds, both included.</summary>
  public class BetweenOperator : CriteriaOperator
  {
    public BetweenOperator(CriteriaOperator testExpression, CriteriaOperator beginExpression, CriteriaOperator endExpression) { TestExpression = testExpression; BeginExpression = beginExpression; EndExpression = endExpression; }
    public CriteriaOperator TestExpression { get; set; }
    public CriteriaOperator BeginExpression { get; set; }
    public CriteriaOperator EndExpression { get; set; }

    internal override object Evaluate(Func<string, object> getValue)
    {
      object value = TestExpression.Evaluate(getValue);
      ValueComparer comparer = new ValueComparer();
      return comparer.Compare(value, BeginExpression.Evaluate(getValue)) >= 0 && comparer.Compare(value, EndExpression.Evaluate(getValue)) <= 0;
    }

    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new BetweenOperator(Copy(TestExpression), Copy(BeginExpression), Copy(EndExpression));
    public override string ToString() => TestExpression + " Between(" + BeginExpression + ", " + EndExpression + ")";
  }

  /// <summary>An aggregate over a collection property of the row; rows of a flat table hold no such collection.</summary>
  public class AggregateOperand : CriteriaOperator
  {
    /// <summary>
    /// The aggregate function is neither taken nor kept here, unlike DevExpress, whose aggregate
    /// operand holds its Aggregate kind (Count, Sum and so on) and shows it in its text.
    /// </summary>
    public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, CriteriaOperator condition) { CollectionProperty = collectionProperty; AggregatedExpression = aggregatedExpression; Condition = condition; }
    public OperandProperty CollectionProperty { get; set; }
    public CriteriaOperator AggregatedExpression { get; set; }
    public CriteriaOperator Condition { get; set; }
    internal override object Evaluate(Func<string, object> getValue) => throw new NotSupportedException(ToString());
    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new AggregateOperand((OperandProperty)Copy(CollectionProperty), Copy(AggregatedExpression), Copy(Condition));
    public override string ToString() => CollectionProperty + "[" + Condition + "]";
  }

  /// <summary>An aggregate over the rows of another class joined by a condition; not evaluated on a flat table.</summary>
  public class JoinOperand : CriteriaOperator
  {
    /// <summary>
    /// As with the aggregate operand, no aggregate kind is kept here, so the text below lacks the
    /// aggregate call that DevExpress appends after the condition.
    /// </summary>
    public JoinOperand(string joinTypeName, CriteriaOperator condition, CriteriaOperator aggregatedExpression) { JoinTypeName = joinTypeName; Condition = condition; AggregatedExpression = aggregatedExpression; }
    public string JoinTypeName { get; set; }
    public CriteriaOperator AggregatedExpression { get; set; }
    public CriteriaOperator Condition { get; set; }
    internal override object Evaluate(Func<string, object> getValue) => throw new NotSupportedException(ToString());
    public override T Accept<T>(IClientCriteriaVisitor<T> visitor) => visitor.Visit(this);
    public override object Clone() => new JoinOperand(JoinTypeName, Copy(Condition), Copy(AggregatedExpression));
    public override string ToString() => "[<" + JoinTypeName + ">][" + Condition + "]";
  }
}
