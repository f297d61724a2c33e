/*
 * Starts an incremental search from given parameters, backward or from the beginning.
 */
namespace Devart.Shell {
    public interface IIncrementalSearchProvider {
        void StartIncrementalSearch(IFindReplaceParameters parameters, bool backward, bool fromBegin);
    }
}
