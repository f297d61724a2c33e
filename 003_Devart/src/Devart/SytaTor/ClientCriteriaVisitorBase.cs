/*
 * Rewrites a DevExpress criteria tree in place. Each composite node's Visit sends its children
 * through Process, stores whatever comes back, and returns the node itself, so the root object
 * stays the same. The leaf visits for properties and values return the operand unchanged. They are
 * virtual, so they are the hooks a subclass overrides to replace leaves, and every branch reaches
 * them through Process.
 */
using DevExpress.Data.Filtering;

namespace Devart.SytaTor
{
	public class ClientCriteriaVisitorBase : IClientCriteriaVisitor<CriteriaOperator>
	{
		/// <summary>
		/// Null children stay null, so an optional part such as a missing aggregate condition
		/// passes through without a call to Accept.
		/// </summary>
		protected CriteriaOperator Process(CriteriaOperator criteriaOperator)
		{
			if(criteriaOperator == null)
			{
				return null;
			}
			return criteriaOperator.Accept(this);
		}

		/// <summary>
		/// Results go into a separate collection first because the collection cannot be changed
		/// while it is being enumerated. The original is then refilled in the same order, which
		/// keeps positions, including any null a visit returns.
		/// </summary>
		private void ProcessOperandsCollection(CriteriaOperatorCollection collection)
		{
			var processed = new CriteriaOperatorCollection();
			foreach(var operand in collection)
			{
				processed.Add(Process(operand));
			}
			collection.Clear();
			foreach(var operand in processed)
			{
				collection.Add(operand);
			}
		}

		#region IClientCriteriaVisitor

		/// <summary>
		/// Aggregate and join nodes have the same two children, the filter condition and the
		/// aggregated expression, and both are rewritten.
		/// </summary>
		public CriteriaOperator Visit(AggregateOperand theOperand)
		{
			theOperand.Condition = Process(theOperand.Condition);
			theOperand.AggregatedExpression = Process(theOperand.AggregatedExpression);
			return theOperand;
		}

		public virtual CriteriaOperator Visit(OperandProperty theOperand)
		{
			return theOperand;
		}

		public virtual CriteriaOperator Visit(OperandValue theOperand)
		{
			return theOperand;
		}

		public CriteriaOperator Visit(JoinOperand theOperand)
		{
			theOperand.Condition = Process(theOperand.Condition);
			theOperand.AggregatedExpression = Process(theOperand.AggregatedExpression);
			return theOperand;
		}

		public CriteriaOperator Visit(BetweenOperator theOperator)
		{
			theOperator.TestExpression = Process(theOperator.TestExpression);
			theOperator.BeginExpression = Process(theOperator.BeginExpression);
			theOperator.EndExpression = Process(theOperator.EndExpression);
			return theOperator;
		}

		public CriteriaOperator Visit(BinaryOperator theOperator)
		{
			theOperator.LeftOperand = Process(theOperator.LeftOperand);
			theOperator.RightOperand = Process(theOperator.RightOperand);
			return theOperator;
		}

		public CriteriaOperator Visit(UnaryOperator theOperator)
		{
			theOperator.Operand = Process(theOperator.Operand);
			return theOperator;
		}

		public CriteriaOperator Visit(InOperator theOperator)
		{
			theOperator.LeftOperand = Process(theOperator.LeftOperand);
			ProcessOperandsCollection(theOperator.Operands);
			return theOperator;
		}

		public CriteriaOperator Visit(GroupOperator theOperator)
		{
			ProcessOperandsCollection(theOperator.Operands);
			return theOperator;
		}

		public CriteriaOperator Visit(FunctionOperator theOperator)
		{
			ProcessOperandsCollection(theOperator.Operands);
			return theOperator;
		}
		#endregion
	}
}
