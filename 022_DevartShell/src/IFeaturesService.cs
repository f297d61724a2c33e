namespace Devart.Shell
{
    /// <summary>
    /// Define a service that tells whether a feature is available
    /// </summary>
    public interface IFeaturesService
    {
        /// <summary>
        /// Determines whether the specified feature is available
        /// </summary>
        bool IsAvailable(string feature);
    }
}
