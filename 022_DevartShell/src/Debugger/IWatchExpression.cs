/*
 * Parsed watch text with a complexity flag and the names of the variables it refers to.
 */
using System.Collections.Generic;

namespace Devart.Shell.Debugger
{
    public interface IWatchExpression
    {
        string ExpressionText { get; }

        bool IsComplex { get; }

        IList<string> Variables { get; }
    }
}
