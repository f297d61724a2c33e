/*
 * Builds the margin glyph tags of a SQL buffer: one marker per breakpoint line, plus markers for
 * the top call-stack frame and the selected frame. Unlike the classification tagger, it also marks
 * disabled breakpoints and keeps breakpoint markers on frame lines, so a line may carry several
 * glyphs. The document comes from the AddInDocument entry in the buffer's property bag. The
 * breakpoint add/remove handler instead finds it through the buffer's ICodeEditor. Service events
 * trigger RebuildTags for this document; they are hooked in the constructor and released in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.Integration.SSMS2018.Text.Editor;
using Devart.SytaTor.Integration.Text;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.Shell;
using Devart.Shell.Debugger;
using Microsoft.VisualStudio.Text;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Microsoft.VisualStudio.Text.Tagging;
using IBreakpoint = Devart.Shell.Debugger.IBreakpoint;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
    public class DebuggerGlyphTagger : Tagger<DebuggerGlyphTag>
    {
        private readonly ICallStackManager callStackService;
        private readonly IBreakpointManager breakpointService;

        public DebuggerGlyphTagger(ITextBuffer buffer)
            : base(buffer)
        {
            callStackService = ServiceManager.GetService<ICallStackManager>();
            breakpointService = ServiceManager.GetService<IBreakpointManager>();

            callStackService.CurrentFrameChanged += OnCurrentFrameChanged;

            breakpointService.BreakpointAdded += OnBreakpointCollectionChanged;
            breakpointService.BreakpointRemoved += OnBreakpointCollectionChanged;

            breakpointService.StatusChanged += OnBreakpointChanged;
            breakpointService.EnabledChanged += OnBreakpointChanged;
            breakpointService.LocationChanged += OnBreakpointChanged;
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            // Handlers are only detached on explicit disposal, not from a finalizer path.
            if (isDisposing)
            {
                callStackService.CurrentFrameChanged -= OnCurrentFrameChanged;

                breakpointService.BreakpointAdded -= OnBreakpointCollectionChanged;
                breakpointService.BreakpointRemoved -= OnBreakpointCollectionChanged;

                breakpointService.StatusChanged -= OnBreakpointChanged;
                breakpointService.EnabledChanged -= OnBreakpointChanged;
                breakpointService.LocationChanged -= OnBreakpointChanged;
            }
        }

        protected override IEnumerable<ITagSpan<DebuggerGlyphTag>> DoGetTags(NormalizedSnapshotSpanCollection spans)
        {
            if (Buffer.Properties.TryGetProperty(typeof(AddInDocument), out AddInDocument document))
            {
                var breakpoints = breakpointService.GetBreakpoints(document.Moniker);

                foreach (var breakpoint in breakpoints)
                {
                    // The Y coordinate of the breakpoint span is used as the line number.
                    var line = Buffer.CurrentSnapshot.GetLineFromLineNumberSafe(breakpoint.GetSpan().Y);

                    // Order matters: a disabled breakpoint shows as disabled whatever its status;
                    // an enabled one with Unknown status shows as an error, Warning as a warning,
                    // any other status as a plain enabled marker.
                    var type = TextMarkerType.BreakpointEnabled;
                    if (!breakpoint.Enabled)
                        type = TextMarkerType.BreakpointDisabled;
                    else if (breakpoint.Status == BreakpointStatus.Unknown)
                        type = TextMarkerType.BreakpointError;
                    else if (breakpoint.Status == BreakpointStatus.Warning)
                        type = TextMarkerType.BreakpointWarning;

                    // The tag covers the requested span, not the line. If two requested spans both
                    // touch the breakpoint line, two tags are yielded for it.
                    foreach (var span in spans)
                    {
                        if (!span.IntersectsWith(line.Extent))
                            continue;

                        yield return new TagSpan<DebuggerGlyphTag>(span, new DebuggerGlyphTag(type));
                    }
                }

                var frames = callStackService.CallStack;
                var frame = callStackService.CurrentFrame;

                if (frames != null
                    && frames.Count > 0
                    && frame != default(IStackFrame))
                {
                    // Top-frame and selected-frame markers are only produced when a call stack
                    // exists and a frame is selected.
                    var topFrame = frames[0];

                    if (topFrame.DocumentContext.Document == document.Moniker)
                    {
                        var line = Buffer.CurrentSnapshot.GetLineFromLineNumberSafe(topFrame.DocumentContext.StatementRange.Y);
                        foreach (var span in spans)
                        {
                            if (!span.IntersectsWith(line.Extent))
                                continue;

                            yield return
                                 new TagSpan<DebuggerGlyphTag>(span, new DebuggerGlyphTag(TextMarkerType.CurrentTopFrame));
                        }
                    }

                    // When the selected frame is the top frame, only the CurrentTopFrame glyph is
                    // drawn.
                    if (frame != topFrame
                        && frame.DocumentContext.Document == document.Moniker)
                    {
                        var line = Buffer.CurrentSnapshot.GetLineFromLineNumberSafe(frame.DocumentContext.StatementRange.Y);
                        foreach (var span in spans)
                        {
                            if (!span.IntersectsWith(line.Extent))
                                continue;

                            yield return
                                 new TagSpan<DebuggerGlyphTag>(span, new DebuggerGlyphTag(TextMarkerType.CurrentStack));
                        }
                    }
                }
            }
        }

        private void OnCurrentFrameChanged(object sender, EventArgs e) => RebuildTags();

        /// <summary>
        /// Unlike the other handlers, this one looks up the ICodeEditor property. A stored null
        /// editor or an editor without a document leaves the tags unchanged.
        /// </summary>
        private void OnBreakpointCollectionChanged(object sender, EventArgs<IBreakpoint> eventArgs)
        {
            if (!Buffer.Properties.TryGetProperty(
                    typeof(ICodeEditor),
                    out ICodeEditor editor))
                return;

            var document = editor?.Document;

            if (document == null)
                return;

            if (eventArgs.Value.GetDocumentMoniker() != document.Moniker)
                return;

            RebuildTags();
        }

        /// <summary>
        /// This overload and the two below share one document filter; each matches the delegate
        /// type of one breakpoint event (location, enabled flag, status).
        /// </summary>
        private void OnBreakpointChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointLocation> e)
        {
            if (!(Buffer.Properties.TryGetProperty(
                      typeof(AddInDocument),
                      out AddInDocument document)) ||
                e.Item.GetDocumentMoniker() != document.Moniker)
            {
                return;
            }

            this.RebuildTags();
        }

        private void OnBreakpointChanged(object sender, ObjectChangedEventArgs<IBreakpoint, bool> e)
        {
            if (!(Buffer.Properties.TryGetProperty(
                      typeof(AddInDocument),
                      out AddInDocument document)) ||
                e.Item.GetDocumentMoniker() != document.Moniker)
            {
                return;
            }

            this.RebuildTags();
        }

        private void OnBreakpointChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointStatus> e)
        {
            if (!(Buffer.Properties.TryGetProperty(
                     typeof(AddInDocument),
                     out AddInDocument document)) ||
               e.Item.GetDocumentMoniker() != document.Moniker)
            {
                return;
            }

            this.RebuildTags();
        }
    }
}
