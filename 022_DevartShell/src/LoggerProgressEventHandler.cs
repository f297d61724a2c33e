/*
 * Handler signature for logger progress events, with a LoggerProgressEventArgs payload.
 */
namespace Devart.Shell
{
    public delegate void LoggerProgressEventHandler(object sender, LoggerProgressEventArgs e);
} 
