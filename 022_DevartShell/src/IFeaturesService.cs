namespace Devart.Shell
{
    /// <summary>
    /// Define a service that tells whether a feature is available
    /// </summary>
    // Services are keyed by their interface GUID; Mono gives interfaces without [Guid] an empty one.
    [System.Runtime.InteropServices.Guid("4B3B1E0A-7606-44A9-A82F-4FEB891E84CA")]
    public interface IFeaturesService
    {
        /// <summary>
        /// Determines whether the specified feature is available
        /// </summary>
        bool IsAvailable(string feature);
    }
}
