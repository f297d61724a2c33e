using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// A SQL document that runs its script (the host's SQL editor): Execute Script marks the errors of its run in
  /// the document it opened.
  /// </summary>
  public interface ExecutableDocument
  {
    void CreateErrorMarker(IError error);
  }
}

namespace Devart.SytaTor
{
  /// <summary>A SQL document whose script can be started (run on multiple targets starts the documents it opens).</summary>
  public interface IQueryExecutableDocument
  {
    void StartExecution();
  }
}
