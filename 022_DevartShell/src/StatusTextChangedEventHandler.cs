/*
 * Handler signature that carries an async UI operation and its new status text.
 */
namespace Devart.Shell;

public delegate void StatusTextChangedEventHandler(IAsyncUIOperation operation, string statusText);
