/*
 * Shares one DocumentBreakpoints per text buffer among all the editor objects over that buffer. It
 * counts their references in a set stored in the buffer's property bag, keyed by the KeyValuePair
 * type. Each instance joins the set when constructed. The last one disposed disposes the shared
 * tracker and removes the entry.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Documents;
using Devart.SytaTor.Integration.Editor;
using Microsoft.VisualStudio.Text;

namespace Devart.SytaTor.Integration.Ssms
{
  internal class Dev10AddInEditorBreakpoints : IEditorBreakpoints, IDisposable
  {
    private readonly ITextBuffer textBuffer;

    public Dev10AddInEditorBreakpoints(Dev10AddInEditor editor)
    {
      textBuffer = editor.GetTextBuffer<ITextBuffer>();
      if (!textBuffer.Properties.TryGetProperty(
        typeof(KeyValuePair<DocumentBreakpoints, HashSet<IEditorBreakpoints>>), out KeyValuePair<DocumentBreakpoints, HashSet<IEditorBreakpoints>> pair))
      {
        // The first instance on a buffer creates the tracker. The cast requires the editor's
        // document to be an AddInDocument.
        pair = new KeyValuePair<DocumentBreakpoints, HashSet<IEditorBreakpoints>>(
          new DocumentBreakpoints((AddInDocument)editor.Document, textBuffer), new HashSet<IEditorBreakpoints>());
        textBuffer.Properties.AddProperty(typeof(KeyValuePair<DocumentBreakpoints, HashSet<IEditorBreakpoints>>), pair);
      }
      // KeyValuePair is a struct, but the HashSet it holds is shared, so adding through this copy
      // updates the stored set.
      pair.Value.Add(this);
    }

    ~Dev10AddInEditorBreakpoints() => Dispose(false);

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing && textBuffer.Properties.TryGetProperty(
        typeof(KeyValuePair<DocumentBreakpoints, HashSet<IEditorBreakpoints>>), out KeyValuePair<DocumentBreakpoints, HashSet<IEditorBreakpoints>> pair))
      {
        // Remove returns false for an instance already removed, so a repeated Dispose cannot
        // shrink the set twice.
        if (pair.Value.Remove(this) && pair.Value.Count == 0)
        {
          pair.Key.Dispose();
          textBuffer.Properties.RemoveProperty(typeof(KeyValuePair<DocumentBreakpoints, HashSet<IEditorBreakpoints>>));
        }
      }
    }
  }
}
