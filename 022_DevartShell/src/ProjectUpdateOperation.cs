/*
 * Kinds of project update, with implicit values from None 0 to Synchronize 5.
 */
namespace Devart.Shell;

public enum ProjectUpdateOperation
{
    None,
    Clean,
    Build,
    Deploy,
    Update,
    Synchronize
}
