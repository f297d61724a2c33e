/*
 * Writes success, plain, error, warning and progress messages; progress may carry an identifier.
 */
namespace Devart.Shell
{
    public interface IOutput
    {
        void WriteSuccess(string message);

        void WriteMessage(string message);

        void WriteError(string message);

        void WriteWarning(string message);

        void WriteProgress(string message);

        void WriteProgress(string message, string progressIdentifier);
    }
}
