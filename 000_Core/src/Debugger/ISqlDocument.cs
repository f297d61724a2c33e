using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>A SQL document (003, 010): its text and the operation that runs it.</summary>
  public partial interface ISqlDocument : IDocument
  {
    string Sql { get; set; }

    IAsyncSqlOperation AsyncSqlOperation { get; }
  }
}
