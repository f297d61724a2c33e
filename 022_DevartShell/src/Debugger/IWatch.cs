/*
 * A watch: its text, parsed expression, value string and a correctness flag.
 */
namespace Devart.Shell.Debugger
{
    public interface IWatch
    {
        string WatchText { get; }

        IWatchExpression Expression { get; }

        string Value { get; }

        bool IsCorrect { get; }
    }
}
