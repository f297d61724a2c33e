/*
 * Keeps the breakpoints placed in one document attached to its text while the buffer is edited.
 * The constructor registers the document in the buffer's property bag. It also subscribes to
 * buffer changes and to the breakpoint manager's add and remove events. Each added breakpoint
 * whose moniker matches the document gets an edge-exclusive tracking span. On every buffer change
 * these spans are mapped to the current snapshot and checked again through the active code editor.
 * Each breakpoint is then either moved to its new span or removed. Dispose unsubscribes and
 * deletes from the manager every breakpoint still tracked.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;
using Microsoft.VisualStudio.Text;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;

namespace Devart.SytaTor.Integration.Documents
{
  public class DocumentBreakpoints
  {
    private readonly AddInDocument document;
    private readonly ITextBuffer textBuffer;
    /// <summary>
    /// Keys are added only by the added handler, for breakpoints whose moniker matched this
    /// document. Keys leave through the removed handler or through the change handler.
    /// </summary>
    private readonly ConcurrentDictionary<IBreakpoint, ITrackingSpan> trackedBreakpoints;
    private readonly IBreakpointManager breakpointManager;

    public DocumentBreakpoints(AddInDocument document, ITextBuffer textBuffer)
    {
      this.document = document;
      this.textBuffer = textBuffer;
      // AddProperty throws if the key is already present. Because Dispose removes it, one buffer
      // cannot hold two live instances at once.
      textBuffer.Properties.AddProperty(typeof(AddInDocument), this.document);
      textBuffer.Changed += TextBuffer_Changed;

      trackedBreakpoints = new ConcurrentDictionary<IBreakpoint, ITrackingSpan>();

      breakpointManager = ServiceManager.GetService<IBreakpointManager>();
      breakpointManager.BreakpointAdded += BreakpointManager_BreakpointAdded;
      breakpointManager.BreakpointRemoved += BreakpointManager_BreakpointRemoved;
    }

    /// <summary>
    /// Dispose(false) does nothing, because all cleanup is guarded by the disposing flag.
    /// </summary>
    ~DocumentBreakpoints() => Dispose(false);

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        textBuffer.Changed -= TextBuffer_Changed;
        breakpointManager.BreakpointAdded -= BreakpointManager_BreakpointAdded;
        breakpointManager.BreakpointRemoved -= BreakpointManager_BreakpointRemoved;

        // This runs after unsubscribing from BreakpointRemoved, so trackedBreakpoints is not
        // changed while the predicate reads it. The callback never sets breakSearch.
        breakpointManager.RemoveBreakpoints((IBreakpoint breakpoint, ref bool breakSearch) => trackedBreakpoints.ContainsKey(breakpoint));
        textBuffer.Properties.RemoveProperty(typeof(AddInDocument));
      }
    }

    private void BreakpointManager_BreakpointAdded(object sender, EventArgs<IBreakpoint> args)
    {
      // If the same breakpoint is added twice, the indexer replaces its span instead of throwing.
      if (args.Value.Location.DocumentMoniker == document.Moniker)
      {
        trackedBreakpoints[args.Value] = CreateTrackingSpan(args.Value.Location);
      }
    }

    private void BreakpointManager_BreakpointRemoved(object sender, EventArgs<IBreakpoint> args)
    {
      trackedBreakpoints.TryRemove(args.Value, out _);
    }

    private ITrackingSpan CreateTrackingSpan(BreakpointLocation location)
    {
      var span = new SnapshotSpan(
        textBuffer.CurrentSnapshot.GetLineFromLineNumber(location.EditorSpan.Top).Start + location.EditorSpan.X,
        textBuffer.CurrentSnapshot.GetLineFromLineNumber(location.EditorSpan.Bottom).Start + location.EditorSpan.Right).Span;
      return textBuffer.CurrentSnapshot.CreateTrackingSpan(span, SpanTrackingMode.EdgeExclusive);
    }

    private void TextBuffer_Changed(object sender, TextContentChangedEventArgs args)
    {
      // A copy of the entries, so the dictionary can be changed inside the loop.
      var leftBreakpoints = trackedBreakpoints.ToArray();
      if (leftBreakpoints.Length > 0)
      {
        var leftRemovedBreakpoints = new HashSet<IBreakpoint>();

        // The removed event is muted while this handler removes and relocates breakpoints itself.
        // The finally block subscribes again even if validation throws.
        breakpointManager.BreakpointRemoved -= BreakpointManager_BreakpointRemoved;
        try
        {
          var container = ServiceManager.GetContainer(document.Provider);
          for (var i = 0; i < leftBreakpoints.Length; i++)
          {
            var breakpoint = leftBreakpoints[i];
            Rectangle? span = null;

            // When an edit deletes all the text the span covered, the mapped span is empty and the
            // breakpoint is dropped.
            var currentSpan = breakpoint.Value.GetSpan(textBuffer.CurrentSnapshot);
            if (!currentSpan.IsEmpty)
            {
              if (document.ActiveTextEditor is ICodeEditor codeEditor)
              {
                var startLine = currentSpan.Start.GetContainingLine();
                // The Point is (column, line). Example: position 57 on a line starting at 50, line
                // number 3, gives (7, 3).
                var position = new Point(currentSpan.Start.Position - startLine.Start.Position, startLine.LineNumber);
                // A null result, or no active ICodeEditor, leaves span without a value, and the
                // breakpoint is removed below.
                var pointSpan = codeEditor.GetValidBreakpointSpan(container, position, false);
                span = pointSpan?.ToRect();
              }
            }

            if (!span.HasValue)
            {
              trackedBreakpoints.TryRemove(breakpoint.Key, out var _);
              leftRemovedBreakpoints.Add(breakpoint.Key);
            }
            else if (breakpoint.Key.Location.EditorSpan != span.Value)
            {
              // The runtime span follows the new editor span only if the two were equal before.
              // Otherwise the old runtime span is kept.
              breakpoint.Key.Location = new BreakpointLocation(document.EditorFactoryId, document.Moniker, span.Value,
                breakpoint.Key.Location.EditorSpan == breakpoint.Key.Location.RuntimeSpan ? span.Value : breakpoint.Key.Location.RuntimeSpan);
            }
          }
        }
        finally
        {
          // Removals are sent to the manager as one batch, even when the loop threw part-way.
          if (leftRemovedBreakpoints.Count > 0)
            breakpointManager.RemoveBreakpoints(
              (IBreakpoint breakpoint, ref bool breakSearch) => leftRemovedBreakpoints.Contains(breakpoint));

          breakpointManager.BreakpointRemoved += BreakpointManager_BreakpointRemoved;
        }
      }
    }
  }
}
