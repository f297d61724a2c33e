/*
 * Colors the text of enabled breakpoints in a SQL editor view with the "breakpoint-foreground"
 * classification. Breakpoints whose start point matches the top call-stack frame or the selected
 * frame in the same document are left uncolored. The tagger finds its document through the
 * AddInDocument entry in the buffer's property bag and reads frames and breakpoints from the two
 * services it takes from ServiceManager. Every subscribed event calls RebuildTags when it concerns
 * this document. Events are hooked in the constructor and unhooked in Dispose, so the services do
 * not keep a disposed tagger alive through their handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.Integration.Text;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.Shell;
using Devart.Shell.Debugger;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Text;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using IBreakpoint = Devart.Shell.Debugger.IBreakpoint;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
    public class DebuggerClassificationTagger : ViewerTagger<DebuggerClassificationTag>
    {
        private readonly ICallStackManager callStackService;
        private readonly IBreakpointManager breakpointService;
        /// <summary>
        /// Resolved on first access inside DoGetTags, so the component model and classification
        /// registry are only queried once a tag is actually produced.
        /// </summary>
        private readonly Lazy<IClassificationType> classificationType;

        public DebuggerClassificationTagger(ITextView view, ITextBuffer buffer)
            : base(view, buffer)
        {
            classificationType =
                new Lazy<IClassificationType>(
                    () =>
                        ((IComponentModel)ServiceManager.GetService<IPackageIntegration>().GetService<SComponentModel>())
                            .GetService<IClassificationTypeRegistryService>().GetClassificationType(
                                "breakpoint-foreground"));

            callStackService = ServiceManager.GetService<ICallStackManager>();
            breakpointService = ServiceManager.GetService<IBreakpointManager>();

            // Each subscription here has a matching unsubscription in Dispose; add or remove them
            // in pairs.
            callStackService.CurrentFrameChanged += OnCurrentFrameChanged;

            breakpointService.BreakpointAdded += OnBreakpointCollectionChanged;
            breakpointService.BreakpointRemoved += OnBreakpointCollectionChanged;

            // Three events share the name OnBreakpointChanged; the compiler picks the overload
            // whose argument type matches each event's delegate.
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

        protected override IEnumerable<ITagSpan<DebuggerClassificationTag>> DoGetTags(NormalizedSnapshotSpanCollection spans)
        {
            AddInDocument document;
            // A buffer with no AddInDocument entry gets no tags at all.
            if (Buffer.Properties.TryGetProperty(typeof(AddInDocument), out document))
            {
                var frames = callStackService.CallStack;
                var currentFrame = callStackService.CurrentFrame;

                // Both stay null unless a call stack exists, a frame is selected and the frame
                // lies in this document.
                Point? currentFrameLocation = null, topFrameLocation = null;
                if (frames != null
                    && frames.Count > 0
                    && currentFrame != default(IStackFrame)
                    )
                {
                    var topFrame = frames[0];

                    if (topFrame.DocumentContext.Document == document.Moniker)
                        topFrameLocation = topFrame.DocumentContext.StatementRange.Location;

                    // When the selected frame is the top frame, only topFrameLocation is set, so
                    // one location suppresses the breakpoint.
                    if (currentFrame != topFrame
                        && currentFrame.DocumentContext.Document == document.Moniker)
                        currentFrameLocation = currentFrame.DocumentContext.StatementRange.Location;
                }

                var breakpoints = breakpointService.GetBreakpoints(document.Moniker);

                foreach (var breakpoint in breakpoints)
                {
                    if (!breakpoint.Enabled)
                        continue;

                    // Only start points are compared: a breakpoint at (4, 10) is skipped for a
                    // frame statement starting at (4, 10), whatever the widths of the two ranges.
                    if (currentFrameLocation != null
                        && currentFrameLocation == breakpoint.GetSpan().Location)
                        continue;

                    if (topFrameLocation != null
                        && topFrameLocation == breakpoint.GetSpan().Location)
                        continue;

                    // The requested spans are not consulted; every remaining breakpoint in the
                    // document is tagged on each call, mapped onto the current snapshot.
                    yield return
                        new TagSpan<DebuggerClassificationTag>(
                            Buffer.CurrentSnapshot.GetSnapshotSpan(
                                breakpoint.GetSpan()),
                            new DebuggerClassificationTag(classificationType.Value));
                }
            }
        }

        private void OnCurrentFrameChanged(object sender, EventArgs e) => RebuildTags();

        /// <summary>
        /// Handles both BreakpointAdded and BreakpointRemoved, ignoring breakpoints that belong to
        /// other documents.
        /// </summary>
        private void OnBreakpointCollectionChanged(object sender, EventArgs<IBreakpoint> e)
        {
            if (!(Buffer.Properties.TryGetProperty(
                                typeof(AddInDocument),
                                out AddInDocument document)) ||
                e.Value.GetDocumentMoniker() != document.Moniker)
            {
                return;
            }

            this.RebuildTags();
        }

        /// <summary>
        /// This overload and the two below apply the same document filter; they differ only in the
        /// event argument type (location, enabled flag, status).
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
