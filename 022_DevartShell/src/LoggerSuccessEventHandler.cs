/*
 * Handler signature for logger success events, with a LoggerSuccessEventArgs payload.
 */
namespace Devart.Shell
{
    public delegate void LoggerSuccessEventHandler(object sender, LoggerSuccessEventArgs e);
} 
