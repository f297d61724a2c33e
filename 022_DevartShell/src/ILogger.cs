/*
 * Attaches a logger to an event source and shuts it down.
 */
namespace Devart.Shell
{
    public interface ILogger
    {
        void Attach(ILoggerEventSource eventSource);

        void Shutdown();
    }
}
