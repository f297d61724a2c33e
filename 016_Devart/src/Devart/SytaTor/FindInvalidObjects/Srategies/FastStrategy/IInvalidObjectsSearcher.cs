using Devart.SytaTor.FindInvalidObjects.Interfaces;

namespace Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy
{
  /// <summary>
  /// Searches one database for invalid objects, reporting each one found through the progress.
  /// </summary>
  public interface IInvalidObjectsSearcher
  {
    void Search(string databaseName, FindInvalidObjectParameters parameters, IFindInvalidObjectProgress progress);
  }
}
