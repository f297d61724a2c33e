/*
 * Turns text into watch expressions, evaluates a list of them into a map from each expression to
 * its result text, and tests conditions.
 */
using System.Collections.Generic;

namespace Devart.Shell.Debugger
{
    public interface IExpressionProvider
    {
        IWatchExpression GenerateExpression(string expressionText);

        IDictionary<IWatchExpression, string> EvaluateExpressions(IList<IWatchExpression> expressions);

        bool CheckCondition(IWatchExpression condition);
    }
}
