/*
 * Parameterless handler signature, so subscribers receive no sender and no event arguments.
 */
namespace Devart.Shell;

public delegate void ModulesUnloadingEventHandler();
