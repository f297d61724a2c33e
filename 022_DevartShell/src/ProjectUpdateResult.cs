/*
 * Outcome of a project update, with explicit values from None 0 to Skipped 4.
 */
namespace Devart.Shell;

public enum ProjectUpdateResult
{
    None = 0,
    Succeeded = 1,
    Failed = 2,
    Canceled = 3,
    Skipped = 4
}
