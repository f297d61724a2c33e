/*
 * Handler signature for logger operation events, with a LoggerOperationEventArgs payload.
 */
namespace Devart.Shell
{
    public delegate void LoggerOperationEventHandler(object sender, LoggerOperationEventArgs e);
} 
