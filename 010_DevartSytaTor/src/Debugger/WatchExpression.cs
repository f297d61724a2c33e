/*
 * Immutable watch expression holding its text, complexity flag and variable names. An extension
 * treats an expression as a plain variable only when it is non-complex and names exactly one
 * variable.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	public class WatchExpression : IWatchExpression
	{
		public WatchExpression(string expressionText, bool isComplex, IList<string> variables)
		{
			ExpressionText = expressionText;
			IsComplex = isComplex;
			// ReadOnlyCollection wraps the list instead of copying it, and it throws
			// ArgumentNullException when variables is null.
			Variables = new ReadOnlyCollection<string>(variables);
		}

		public string ExpressionText { get; private set; }

		public bool IsComplex { get; private set; }

		public IList<string> Variables { get; private set; }
	}

	public static class ExpressionExtension
	{
		public static bool IsVariable(this IWatchExpression expression)
		{
			return (expression != null) && !expression.IsComplex && (expression.Variables != null) && (expression.Variables.Count == 1);
		}
	}
}
