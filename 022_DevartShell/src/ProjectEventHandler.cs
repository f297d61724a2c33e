/*
 * Handler signature taking only the project concerned, with no sender.
 */
namespace Devart.Shell;

public delegate void ProjectEventHandler(IProject project);
