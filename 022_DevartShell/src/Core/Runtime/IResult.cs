/*
 * Outcome of an operation, given as a Severity level and a text description.
 */
namespace Devart.Shell.Core.Runtime
{
    public interface IResult
    {
        Severity Severity { get; }

        string Description { get; }
    }
}
