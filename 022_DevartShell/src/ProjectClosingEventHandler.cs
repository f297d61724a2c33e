/*
 * Handler signature for a closing project; setting cancelClosing through ref asks to cancel the
 * close.
 */
namespace Devart.Shell;

public delegate void ProjectClosingEventHandler(IProject project, ref bool cancelClosing);
