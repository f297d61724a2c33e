/*
 * Handler signature for logger error events, with a LoggerErrorEventArgs payload.
 */
namespace Devart.Shell;

public delegate void LoggerErrorEventHandler(object sender, LoggerErrorEventArgs e);
