namespace Devart.Shell
{
    /// <summary>
    /// Represents a features container that can be used by IFeaturesService to define features availability
    /// </summary>
    public interface IFeaturesContainer
    {
        ///<summary>
        /// Adds a feature to the features container that defines a command availability
        /// </summary>
        void AddFeature(string feature);

        /// <summary>
        /// Clears features in the container
        /// </summary>
        void Clear();
    }
}
