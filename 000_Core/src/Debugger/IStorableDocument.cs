namespace Devart.Shell.DocumentHistory
{
  /// <summary>
  /// A document of the host that the document history stores (023); the debugger's windows (010) name a frame or a
  /// breakpoint by its short title.
  /// </summary>
  public partial interface IStorableDocument : IDocument
  {
    string Title { get; }

    string ShortTitle { get; }
  }
}
