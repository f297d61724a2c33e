namespace Devart.Shell.Common.Hierarchy;

public enum NodeObjectState
{
    /// <summary>
    /// The state is unknown.
    /// </summary>
    Unknown,
    /// <summary>
    /// Node object has no changes and contains current data.
    /// </summary>
    Current,
    /// <summary>
    /// Node object is new and isn't stored in a database.
    /// </summary>
    New,
    /// <summary>
    /// Node object has been changed after the last update.
    /// </summary>
    Changed
}
