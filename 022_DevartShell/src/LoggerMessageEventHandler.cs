/*
 * Handler signature for logger message events, with a LoggerMessageEventArgs payload.
 */
namespace Devart.Shell
{
    public delegate void LoggerMessageEventHandler(object sender, LoggerMessageEventArgs e);
} 
