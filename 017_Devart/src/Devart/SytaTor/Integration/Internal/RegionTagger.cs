/*
 * Supplies collapsible outlining tags for one text buffer, built from region nodes of a parsed
 * syntax tree and optionally joined with tags from a hidden-text adapter. OnDocumentActivated
 * binds the first add-in editor showing this buffer and subscribes to its parse event. After each
 * parse, OnSourceParsed collects region nodes, swaps in the new list with its snapshot and raises
 * TagsChanged, after which DoGetTags turns the list into tags. Under the Ssms IDE type at major
 * versions 18 to 20, the constructor replaces the buffer's VsHiddenTextSessionAdapter property
 * with its own instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.SytaTor.SqlComplete.Integration.Text.Tagging;
using Devart.Shell;
using Devart.Shell.Common;
using Microsoft.VisualStudio.Text;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Microsoft.VisualStudio.Text.Tagging;
using QWhale.Syntax;

namespace Devart.SytaTor.Integration.Internal
{
	internal class RegionTagger : Tagger<IOutliningRegionTag>
	{
		/// <summary>
		/// Snapshot whose line numbers the entries in regions refer to; replaced together with
		/// regions.
		/// </summary>
		private ITextSnapshot currentSnapshot;
		/// <summary>
		/// Null until OnDocumentActivated binds a matching editor; until then no parse events
		/// arrive and regions stays empty.
		/// </summary>
		private ICodeEditor editor;
		private List<RegionInfo> regions;
		private readonly ITagger<IOutliningRegionTag> hiddenTextTagger;

		public RegionTagger(ITextBuffer buffer) : base(buffer)
		{
			currentSnapshot = buffer.CurrentSnapshot;
			ServiceManager.Documents.DocumentActivated += OnDocumentActivated;

			regions = new List<RegionInfo>();

			if (ServiceManager.Shell.IdeType == IdeType.Ssms)
			{
				IIdeVersionParameters parameters = ServiceManager.Shell.InitParameters as IIdeVersionParameters;
				if (parameters != null)
				{
					if (parameters.IdeVersion.Major == 18 || parameters.IdeVersion.Major == 19 || parameters.IdeVersion.Major == 20)
					{
						try
						{
							// Type.GetType returns null when the type or its assembly can't be
							// found, and then nothing is replaced.
							Type objectType = Type.GetType("Microsoft.VisualStudio.Editor.Implementation.VsHiddenTextSessionAdapter, Microsoft.VisualStudio.Editor.Implementation");
							// RemoveProperty is true only when the buffer already held a property
							// under this key, so a new adapter is created only to take an existing
							// one's place under the same key.
							if (objectType != null && buffer.Properties.RemoveProperty(objectType))
							{
								hiddenTextTagger = (ITagger<IOutliningRegionTag>)Activator.CreateInstance(objectType);
								buffer.Properties.AddProperty(objectType, hiddenTextTagger);
								hiddenTextTagger.TagsChanged += OnHiddenTextTagsChanged;
							}
						}
						catch (Exception ex)
						{
							// Failures are reported to analytics marked Handled = false, and
							// construction still completes.
							ServiceManager.Analytics.Track(new Exception("Failed to replace the VsHiddenTextSessionAdapter in text buffer properties.", ex), new { Handled = false, Id = Guid.Empty });
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes every handler this tagger attached so the document service, editor source and
		/// adapter stop calling into it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				ServiceManager.Documents.DocumentActivated -= OnDocumentActivated;

				if (editor != null)
				{
					editor.Source.Parsed -= OnSourceParsed;
				}

				if (hiddenTextTagger != null)
				{
					hiddenTextTagger.TagsChanged -= OnHiddenTextTagsChanged;
				}
			}
		}

		/// <summary>
		/// Yields the adapter's tags first, then, only when Enabled, a tag for each multi-line
		/// stored region overlapping the requested lines.
		/// </summary>
		protected override IEnumerable<ITagSpan<IOutliningRegionTag>> DoGetTags(NormalizedSnapshotSpanCollection spans)
		{
			ITextSnapshot snapshot = currentSnapshot;
			if (hiddenTextTagger != null)
			{
				foreach (ITagSpan<IOutliningRegionTag> tag in hiddenTextTagger.GetTags(new NormalizedSnapshotSpanCollection(spans)))
				{
					if (Enabled)
					{
						SnapshotSpan tagSpan = tag.Span;
						// The line ending exactly where the tag starts; when its text begins with
						// "--", the adapter's tag is skipped while Enabled.
						string endLineText = tagSpan.Snapshot.Lines.LastOrDefault(val => val.End == tag.Span.Start)?.GetText();
						if (endLineText != null && endLineText.StartsWith("--"))
						{
							continue;
						}
					}
					yield return tag;
				}
			}
			if (!Enabled)
			{
				yield break;
			}
			SnapshotSpan snapshotSpan = spans[0];
			SnapshotPoint start = snapshotSpan.Start;
			snapshotSpan = spans[spans.Count - 1];
			snapshotSpan = new SnapshotSpan(start, snapshotSpan.End).TranslateTo(snapshot, SpanTrackingMode.EdgeExclusive);
			int firstLine = snapshotSpan.Start.GetContainingLine().LineNumber;
			int lastLine = snapshotSpan.End.GetContainingLine().LineNumber;
			foreach (RegionInfo region in regions)
			{
				if (region.StartLine <= lastLine && region.EndLine >= firstLine && region.StartLine != region.EndLine)
				{
					ITextSnapshotLine startLine = snapshot.GetLineFromLineNumber(region.StartLine);
					ITextSnapshotLine endLine = snapshot.GetLineFromLineNumber(region.EndLine);
					SnapshotSpan span = new SnapshotSpan(startLine.Start, endLine.End);
					// Outline_Text loses its first 9 characters ("--region".Length + 1) when
					// longer than that, so "--region Setup" becomes "Setup"; an empty result or a
					// bare "--region" becomes "...".
					ISyntaxAttribute attribute = region.Node.FindAttribute("Outline_Text");
					string hoverText = null;
					if (attribute != null)
					{
						hoverText = (string)attribute.Value;
						if (hoverText.Length > "--region".Length + 1)
						{
							hoverText = hoverText.Substring("--region".Length + 1);
						}
					}
					if (string.IsNullOrEmpty(hoverText) || hoverText.Equals("--region", StringComparison.InvariantCultureIgnoreCase))
					{
						hoverText = "...";
					}
					string name;
					if (region.EndLine - region.StartLine > 20)
					{
						endLine = snapshot.GetLineFromLineNumber(region.StartLine + 20 - 1);
						SnapshotSpan tooltipSpan = new SnapshotSpan(startLine.Start, endLine.End);
						name = snapshot.GetText(tooltipSpan) + "...";
					}
					else
					{
						name = snapshot.GetText(span);
					}
					// RegionTag passes its first argument as the collapsed form and its second as
					// the hover hint, so hoverText shows on the collapsed region and name in the
					// tooltip.
					yield return new TagSpan<IOutliningRegionTag>(span, new RegionTag(hoverText, name));
				}
			}
		}

		private void OnHiddenTextTagsChanged(object sender, SnapshotSpanEventArgs args)
		{
			OnTagsChanged(args);
		}

		private void OnSourceParsed(object sender, EventArgs args)
		{
			List<RegionInfo> newRegions = new List<RegionInfo>();
			ITextSnapshot textSnapshot = Buffer.CurrentSnapshot;
			CollectRegions(editor.Source.Tree.RootNode, newRegions);

			List<Span> oldSpans, newSpans;
			try
			{
				oldSpans = new List<Span>((from r in regions
										   let snapshotSpan = GetRegionSpan(r, currentSnapshot).TranslateTo(textSnapshot, SpanTrackingMode.EdgeExclusive)
										   select snapshotSpan.Span));
				newSpans = new List<Span>(from r in newRegions
										  select GetRegionSpan(r, textSnapshot).Span);
			}
			catch (ArgumentOutOfRangeException ex)
			{
				// Thrown when a region line number lies outside its snapshot; the update is
				// dropped and the previous regions and snapshot stay.
				Tracer.WriteException(ex);
				return;
			}

			NormalizedSpanCollection a = new NormalizedSpanCollection(oldSpans);
			NormalizedSpanCollection b = new NormalizedSpanCollection(newSpans);
			// Changed range covers removed regions plus all new ones; when both are empty,
			// changeStart stays above changeEnd and no event fires.
			NormalizedSpanCollection removedSpans = NormalizedSpanCollection.Difference(a, b);
			int changeStart = int.MaxValue;
			int changeEnd = -1;
			if (removedSpans.Count > 0)
			{
				changeStart = removedSpans[0].Start;
				changeEnd = removedSpans[removedSpans.Count - 1].End;
			}
			if (newSpans.Count > 0)
			{
				changeStart = Math.Min(changeStart, newSpans[0].Start);
				changeEnd = Math.Max(changeEnd, newSpans[newSpans.Count - 1].End);
			}
			// Both fields change together and before the event, so a DoGetTags call it triggers
			// pairs the new line numbers with their own snapshot.
			currentSnapshot = textSnapshot;
			regions = newRegions;
			if (changeStart <= changeEnd)
			{
				OnTagsChanged(new SnapshotSpanEventArgs(new SnapshotSpan(currentSnapshot, Span.FromBounds(changeStart, changeEnd))));
			}
		}

		/// <summary>
		/// Depth-first walk adding each descendant, never node itself, whose NodeType is 7, taking
		/// the Y of its range's start and end points as line numbers; nested matches are collected
		/// too.
		/// </summary>
		private void CollectRegions(ISyntaxNode node, List<RegionInfo> result)
		{
			if (node == null || node.ChildCount == 0)
			{
				return;
			}
			foreach (ISyntaxNode childList in node.ChildList)
			{
				if (childList.NodeType == 7)
				{
					result.Add(new RegionInfo
					{
						StartLine = childList.Range.StartPoint.Y,
						EndLine = childList.Range.EndPoint.Y,
						Node = childList
					});
				}
				if (childList.HasChildren)
				{
					CollectRegions(childList, result);
				}
			}
		}

		/// <summary>
		/// Runs from the first line's start to the last line's end, excluding the final line break.
		/// </summary>
		private static SnapshotSpan GetRegionSpan(RegionInfo region, ITextSnapshot snapshot)
		{
			ITextSnapshotLine lineFromLineNumber = snapshot.GetLineFromLineNumber(region.StartLine);
			ITextSnapshotLine textSnapshotLine = region.StartLine == region.EndLine ? lineFromLineNumber : snapshot.GetLineFromLineNumber(region.EndLine);
			return new SnapshotSpan(lineFromLineNumber.Start, textSnapshotLine.End);
		}

		private void OnDocumentActivated(IDocument document)
		{
			// Only the first add-in document activated whose editor shows this tagger's buffer
			// binds this tagger; later activations are ignored.
			if (editor == null && document is AddInDocument && ((document as AddInDocument).ActiveTextEditor as Dev10AddInEditor)?.TextView.TextBuffer == Buffer)
			{
				editor = (ICodeEditor)(document as AddInDocument).ActiveTextEditor;
				editor.Source.Parsed += OnSourceParsed;
			}
		}

		/// <summary>
		/// One collected region: zero-based start and end lines and the node supplying its
		/// Outline_Text attribute.
		/// </summary>
		private class RegionInfo
		{
			public int StartLine;
			public int EndLine;
			public ISyntaxNode Node;
		}
	}
}
