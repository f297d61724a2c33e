/*
 * Handler signature for logger warning events, with a LoggerWarningEventArgs payload.
 */
namespace Devart.Shell
{
    public delegate void LoggerWarningEventHandler(object sender, LoggerWarningEventArgs e);
} 
