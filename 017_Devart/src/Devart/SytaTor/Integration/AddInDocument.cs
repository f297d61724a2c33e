using System;
using Devart.Shell;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// The add-in's document in the host's editor (a query window), as the host's document service makes it: the
  /// editor taggers and glyphs find it in the text buffer's properties (DocumentBreakpoints puts it there).
  /// </summary>
  public abstract class AddInDocument : Devart.Shell.Common.Document.Document
  {
    protected AddInDocument(IHierarchy hierarchy, INode item, string initialView) : base(hierarchy, item, initialView)
    {
    }

    /// <summary>The database provider of the document's connection.</summary>
    public abstract Guid Provider { get; }

    /// <summary>The editor of the document's active view.</summary>
    public abstract ITextEditor ActiveTextEditor { get; }
  }
}
