/*
 * Produces collapsible outlining regions for a SQL text buffer from two sources. On Visual Studio
 * with IDE major version 18, 19 or 20, it replaces a Visual Studio adapter instance in the
 * buffer's property bag with its own instance and forwards that instance's tags. While Enabled, it
 * drops forwarded tags that start at the end of a line beginning with "--", and adds its own
 * regions. Those regions come from the syntax tree of the add-in editor bound on document
 * activation. They are rebuilt on every parse, which raises TagsChanged for the affected range,
 * and DoGetTags reads them together with the snapshot they were computed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Devart.SytaTor.Integration;
using QWhale.Syntax;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Shell;
using Devart.Shell.Common;
using Devart.Shell;
using Devart.SytaTor.SqlComplete.Integration.Text.Tagging;
using Devart.SytaTor.Integration.Text.Tagging;

namespace Devart.SytaTor.Integration.SSMS2018 {
    /// <summary>
    /// Both own-region state fields are replaced together in Source_Parsed, so DoGetTags always
    /// pairs line numbers with the snapshot they came from.
    /// </summary>
    internal class AdornmentBaseTagger : Tagger<IOutliningRegionTag> {
        /// <summary>
        /// Line numbers are the Y coordinates of the syntax node's range, used directly as
        /// zero-based snapshot line indexes.
        /// </summary>
        class RegionDescriptor {
            public int startLineNumber;
            public int endLineNumber;
            public ISyntaxNode node;
        }

        /// <summary>
        /// RecursivelyFindRegions collects only syntax nodes whose NodeType equals this value.
        /// </summary>
        private const int OutlineNodeType = 7;

        /// <summary>
        /// Snapshot on which currentRegions' line numbers were computed; requested spans are
        /// translated into it before regions are matched.
        /// </summary>
        ITextSnapshot currentSnapshot;
        /// <summary>
        /// Stays null until Documents_DocumentActivated binds an editor showing this buffer;
        /// Source_Parsed and Dispose rely on it.
        /// </summary>
        ICodeEditor currentCodeEditor;

        private List<RegionDescriptor> currentRegions;
        /// <summary>
        /// Set only in the version-gated constructor branch; when null, DoGetTags yields only this
        /// tagger's own regions.
        /// </summary>
        private readonly ITagger<IOutliningRegionTag> hiddenTagger;

        public AdornmentBaseTagger(ITextBuffer buffer) : base(buffer) {
            this.currentSnapshot = buffer.CurrentSnapshot;
            ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(Documents_DocumentActivated);
            this.currentRegions = new List<RegionDescriptor>();

            if (ServiceManager.Shell.IdeType == IdeType.VS) {

                var p = ServiceManager.Shell.InitParameters as IIdeVersionParameters;
                if (p != null) {
                    if (p.IdeVersion.Major == 18 || p.IdeVersion.Major == 19 || p.IdeVersion.Major == 20) {
                        try {
                            var type = Type.GetType("Microsoft.VisualStudio.Editor.Implementation.VsHiddenTextSessionAdapter, Microsoft.VisualStudio.Editor.Implementation");

                            // RemoveProperty returns true only if the buffer already held an entry
                            // keyed by this type, so a new instance is created and stored under
                            // the same key only when one was being replaced.
                            if (type != null && buffer.Properties.RemoveProperty(type)) {
                                hiddenTagger = (ITagger<IOutliningRegionTag>)Activator.CreateInstance(type);

                                buffer.Properties.AddProperty(type, hiddenTagger);
                                hiddenTagger.TagsChanged += this.HiddenTagger_TagsChanged;
                            }
                        }
                        catch (Exception ex) {
                            // The failure is reported and swallowed so the tagger is still
                            // constructed and can serve its own regions.
                            ServiceManager.Analytics.Track(new Exception("Failed to replace the VsHiddenTextSessionAdapter in text buffer properties.", ex), new { Handled = false, Id = Guid.Empty });
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Unsubscribing with a new delegate still removes the handler, because delegates compare
        /// equal by target and method.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing) {
                ServiceManager.Documents.DocumentActivated -= new DocumentEventHandler(Documents_DocumentActivated);
                if (currentCodeEditor != null) {
                    currentCodeEditor.Source.Parsed -= Source_Parsed;
                }

                if (hiddenTagger != null) {
                    hiddenTagger.TagsChanged -= this.HiddenTagger_TagsChanged;
                }
            }
        }

        protected override IEnumerable<ITagSpan<IOutliningRegionTag>> DoGetTags(NormalizedSnapshotSpanCollection spans) {
            ITextSnapshot snapshot = currentSnapshot;
			NormalizedSnapshotSpanCollection elementSpans = spans;

            if (hiddenTagger != null) {
                foreach (var span in hiddenTagger.GetTags(new NormalizedSnapshotSpanCollection(elementSpans))) {
                    if (Enabled) {
                        // Finds the line whose end coincides with the forwarded tag's start; if
                        // that line begins with "--", the tag is skipped, but only while Enabled.
                        var line = span.Span.Snapshot.Lines.LastOrDefault(val => val.End == span.Span.Start);
                        string lineText = line != null ? line.GetText() : null;
                        if (lineText != null && lineText.StartsWith("--"))
                            continue;
                    }
                    yield return span;
                }
            }

            if (!Enabled) {

                yield break;
            }

            // Merges all requested spans into one span, from the first start to the last end, and
            // maps it onto currentSnapshot so it can be compared with the stored line numbers.
            SnapshotSpan elementSpan = elementSpans[0];
            elementSpan = new SnapshotSpan(elementSpan.Start, elementSpans[elementSpans.Count - 1].End);

            var wordSpan = elementSpan.TranslateTo(snapshot, SpanTrackingMode.EdgeExclusive);

            var startLine = wordSpan.Start.GetContainingLine().LineNumber;
            var endLine = wordSpan.End.GetContainingLine().LineNumber;

            // Skips regions lying wholly outside the requested line range and single-line regions,
            // which have nothing to collapse.
            foreach (var region in currentRegions) {
                if (region.startLineNumber > endLine || region.endLineNumber < startLine) {
                    continue;
                }
                if (region.startLineNumber == region.endLineNumber) {
                    continue;
                }

                ITextSnapshotLine startL = snapshot.GetLineFromLineNumber(region.startLineNumber);
                ITextSnapshotLine endL = snapshot.GetLineFromLineNumber(region.endLineNumber);

                SnapshotSpan span = new SnapshotSpan(startL.Start, endL.End);

                var text = region.node.FindAttribute("Outline_Text");

                string hoverText = null;
                if (text != null) {
                    // Cuts the first "--region".Length + 1 = 9 characters when the text is longer
                    // than that: "--region Totals" becomes "Totals", while "--region" alone is
                    // left whole and then replaced by "...".
                    hoverText = (string)text.Value;
                    if (hoverText.Length > "--region".Length + 1)
                        hoverText = hoverText.Substring("--region".Length + 1);
                }
                if (string.IsNullOrEmpty(hoverText) || hoverText.Equals("--region", StringComparison.InvariantCultureIgnoreCase)) {
                    hoverText = "...";
                }

                string outlinedText;
                if (region.endLineNumber - region.startLineNumber > 20) {
                    endL = snapshot.GetLineFromLineNumber(region.startLineNumber + 20 - 1);
                    var tmpSpan = new SnapshotSpan(startL.Start, endL.End);
                    outlinedText = snapshot.GetText(tmpSpan) + "...";
                }
                else {
                    outlinedText = snapshot.GetText(span);
                }

                // RegionTag passes hoverText as the collapsed form shown in the editor and
                // outlinedText as the tooltip content.
                yield return new TagSpan<IOutliningRegionTag>(span, new RegionTag(hoverText, outlinedText));
            }
        }

        private void HiddenTagger_TagsChanged(object sender, SnapshotSpanEventArgs e) {
            OnTagsChanged(e);
        }

        private void Source_Parsed(object sender, EventArgs e) {
            var t = new {
                snapshot = Buffer.CurrentSnapshot,
                newRegions = new List<RegionDescriptor>(),
            };
            // Builds the new region list against the buffer's current snapshot before any state is
            // changed.
            RecursivelyFindRegions(this.currentCodeEditor.Source.Tree.RootNode as ISyntaxNode, t.newRegions);

            List<Span> oldSpans;
            List<Span> newSpans;
            try {
                // Old spans are translated from the previous snapshot to the new one so both sets
                // are comparable for the change range.
                oldSpans = new List<Span>(System.Linq.Enumerable.Select<RegionDescriptor, Span>(this.currentRegions, r => {
                    var span = MakeSpan(r, this.currentSnapshot);
                    span = span.TranslateTo(t.snapshot, SpanTrackingMode.EdgeExclusive);
                    return span.Span;
                }));

                newSpans = new List<Span>(System.Linq.Enumerable.Select<RegionDescriptor, Span>(t.newRegions, r => MakeSpan(r, t.snapshot).Span));
            }
            catch (ArgumentOutOfRangeException ex) {
                Tracer.WriteException(ex);
                return;

            }

            NormalizedSpanCollection oldSpanCollection = new NormalizedSpanCollection(oldSpans);
            NormalizedSpanCollection newSpanCollection = new NormalizedSpanCollection(newSpans);

            NormalizedSpanCollection removed =
            NormalizedSpanCollection.Difference(oldSpanCollection, newSpanCollection);

            // These start values are sentinels: with no removed spans and no new regions,
            // changeStart stays above changeEnd and no event is raised. For example, removed
            // [0,50) and new spans from 100 to 300 give a change of [0,300).
            int changeStart = int.MaxValue;
            int changeEnd = -1;

            if (removed.Count > 0) {
                changeStart = removed[0].Start;
                changeEnd = removed[removed.Count - 1].End;
            }

            if (newSpans.Count > 0) {
                // Uses the first and last new spans in the order RecursivelyFindRegions found
                // them.
                changeStart = Math.Min(changeStart, newSpans[0].Start);
                changeEnd = Math.Max(changeEnd, newSpans[newSpans.Count - 1].End);
            }

            // State is swapped before OnTagsChanged, so listeners that call back into DoGetTags
            // see the new regions.
            this.currentSnapshot = t.snapshot;
            this.currentRegions = t.newRegions;

            if (changeStart <= changeEnd) {
                OnTagsChanged(
                    new SnapshotSpanEventArgs(
                        new SnapshotSpan(this.currentSnapshot, Span.FromBounds(changeStart, changeEnd))));
            }
        }

        /// <summary>
        /// Walks depth-first in pre-order, so nested region nodes are collected as well as their
        /// ancestors.
        /// </summary>
        private void RecursivelyFindRegions(ISyntaxNode parent, List<RegionDescriptor> regions) {
            if (parent == null || parent.ChildCount == 0)
                return;

            foreach (ISyntaxNode child in parent.ChildList) {
                if (child.NodeType == OutlineNodeType) {
                    regions.Add(new RegionDescriptor {
                        startLineNumber = child.Range.StartPoint.Y,
                        endLineNumber = child.Range.EndPoint.Y,
                        node = child
                    });
                }

                if (child.HasChildren)
                    RecursivelyFindRegions(child, regions);
            }
        }

        /// <summary>
        /// Spans from the start of the first line to the end of the last line, excluding the final
        /// line break.
        /// </summary>
        private static SnapshotSpan MakeSpan(RegionDescriptor r, ITextSnapshot snapshot) {
            var startLine = snapshot.GetLineFromLineNumber(r.startLineNumber);
            var endLine = r.startLineNumber == r.endLineNumber ? startLine : snapshot.GetLineFromLineNumber(r.endLineNumber);

            return new SnapshotSpan(startLine.Start, endLine.End);
        }

        private void Documents_DocumentActivated(IDocument sender) {

            // Only the first activated add-in document whose editor shows this tagger's buffer is
            // bound, and only then does this tagger start hearing parse events; before that
            // currentRegions stays empty.
            if (this.currentCodeEditor == null && sender is Devart.SytaTor.Integration.AddInDocument
                && (((AddInDocument)sender).ActiveTextEditor as Dev10AddInEditor)?.TextView.TextBuffer == Buffer) {
                this.currentCodeEditor = (ICodeEditor)((AddInDocument)sender).ActiveTextEditor;
                // Subscribed once per tagger; Dispose removes this handler.
                this.currentCodeEditor.Source.Parsed += new EventHandler(Source_Parsed);
            }
        }
    }
}
