/*
 * Supplies outlining regions for a text buffer from two sources. The first is the editor's
 * hidden-text adapter, which the constructor swaps into the buffer properties on some IDE
 * versions. The second is the set of regions found in the parse tree of the first matching code
 * editor. OnDocumentActivated attaches to that editor, OnSourceParsed rebuilds the region list
 * after each parse and raises TagsChanged over the affected range, and DoGetTags turns the stored
 * line ranges into collapsible tags.
 */
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Text.Tagging;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using QWhale.Syntax;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Devart.SytaTor.SqlComplete.Integration.Text.Tagging
{
	internal class RegionTagger : Tagger<IOutliningRegionTag>
	{
		private const int RegionNodeType = 7;

		private const string RegionKeyword = "--region";

		private const int MaxHoverLines = 20;

		/// <summary>
		/// Snapshot that the line numbers in regions refer to; it is replaced together with regions
		/// after each successful parse.
		/// </summary>
		private ITextSnapshot snapshot;
		private ICodeEditor codeEditor;
		private List<Region> regions;

		/// <summary>
		/// Null unless the constructor managed to swap in a fresh hidden-text adapter; when set,
		/// its tags are passed through DoGetTags.
		/// </summary>
		private readonly ITagger<IOutliningRegionTag> hiddenTextTagger;

		private class Region
		{
			/// <summary>
			/// Zero-based snapshot line numbers taken from the parser range's Y coordinates; a
			/// region whose start equals its end is stored but never tagged.
			/// </summary>
			public int StartLine;
			public int EndLine;
			public ISyntaxNode Node;
		}
		
		public RegionTagger(ITextBuffer buffer) : base(buffer)
		{
			this.snapshot = buffer.CurrentSnapshot;
			ServiceManager.Documents.DocumentActivated += this.OnDocumentActivated;
			this.regions = new List<Region>();
			if (ServiceManager.Shell.IdeType == IdeType.VisualStudio)
			{
				IIdeVersionParameters ideVersionParameters = ServiceManager.Shell.InitParameters as IIdeVersionParameters;
				// On IDE major versions 18 to 20 the buffer's adapter, keyed by its own type, is
				// removed and a new instance is stored under the same key, so this tagger holds
				// the instance the buffer uses and can relay and filter its tags.
				if (ideVersionParameters != null && (ideVersionParameters.IdeVersion.Major == 18 || ideVersionParameters.IdeVersion.Major == 19 || ideVersionParameters.IdeVersion.Major == 20))
				{
					try
					{
						Type type = Type.GetType("Microsoft.VisualStudio.Editor.Implementation.VsHiddenTextSessionAdapter, Microsoft.VisualStudio.Editor.Implementation");
						// RemoveProperty returns false when no adapter is stored, and then nothing
						// is added and hiddenTextTagger stays null.
						if (type != null && buffer.Properties.RemoveProperty(type))
						{
							this.hiddenTextTagger = (ITagger<IOutliningRegionTag>)Activator.CreateInstance(type);
							buffer.Properties.AddProperty(type, this.hiddenTextTagger);
							this.hiddenTextTagger.TagsChanged += this.OnHiddenTextTagsChanged;
						}
					}
					catch (Exception ex)
					{
						// The failure is reported as non-fatal, and the tagger continues with only
						// its own regions.
						ServiceManager.Analytics.Track(
							new Exception(
								"Failed to replace the VsHiddenTextSessionAdapter in text buffer properties.",
								ex),
							new { Fatal = false, Id = Guid.Empty });
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				ServiceManager.Documents.DocumentActivated -= this.OnDocumentActivated;
				if (this.codeEditor != null)
				{
					this.codeEditor.Source.Parsed -= this.OnSourceParsed;
				}
				if (this.hiddenTextTagger != null)
				{
					this.hiddenTextTagger.TagsChanged -= this.OnHiddenTextTagsChanged;
				}
			}
		}

		protected override IEnumerable<ITagSpan<IOutliningRegionTag>> DoGetTags(NormalizedSnapshotSpanCollection spans)
		{
			ITextSnapshot regionsSnapshot = this.snapshot;
			if (this.hiddenTextTagger != null)
			{
				// Adapter tags come first and are yielded even while this tagger is disabled.
				foreach (ITagSpan<IOutliningRegionTag> tagSpan in this.hiddenTextTagger.GetTags(new NormalizedSnapshotSpanCollection(spans)))
				{
					if (this.Enabled)
					{
						// While enabled, an adapter tag is dropped if it begins exactly at the end
						// of a line whose text starts with "--".
						ITextSnapshotLine previousLine = tagSpan.Span.Snapshot.Lines.LastOrDefault(line => line.End == tagSpan.Span.Start);
						string previousText = previousLine == null ? null : previousLine.GetText();
						if (previousText != null && previousText.StartsWith("--"))
							continue;
					}
					yield return tagSpan;
				}
			}

			if (!this.Enabled)
				yield break;

			// The requested spans are merged from the first start to the last end and moved onto
			// the regions' snapshot, so the line comparisons use the same numbering as the stored
			// regions.
			SnapshotSpan requestedSpan = new SnapshotSpan(spans[0].Start, spans[spans.Count - 1].End).TranslateTo(regionsSnapshot, SpanTrackingMode.EdgeExclusive);
			int firstLineNumber = requestedSpan.Start.GetContainingLine().LineNumber;
			int lastLineNumber = requestedSpan.End.GetContainingLine().LineNumber;

			foreach (Region region in this.regions)
			{
				if (region.StartLine > lastLineNumber || region.EndLine < firstLineNumber || region.StartLine == region.EndLine)
					continue;

				ITextSnapshotLine startLine = regionsSnapshot.GetLineFromLineNumber(region.StartLine);
				ITextSnapshotLine endLine = regionsSnapshot.GetLineFromLineNumber(region.EndLine);
				SnapshotSpan regionSpan = new SnapshotSpan(startLine.Start, endLine.End);

				ISyntaxAttribute outlineAttribute = region.Node.FindAttribute("Outline_Text");
				string name = null;
				if (outlineAttribute != null)
				{
					name = (string)outlineAttribute.Value;
					// Strips the keyword plus one following character, so "--region Setup" becomes
					// "Setup"; a bare "--region" is too short to strip and falls back to "..."
					// below.
					if (name.Length > RegionKeyword.Length + 1)
						name = name.Substring(RegionKeyword.Length + 1);
				}
				if (string.IsNullOrEmpty(name) || name.Equals(RegionKeyword, StringComparison.InvariantCultureIgnoreCase))
					name = "...";

				string hoverText;
				if (region.EndLine - region.StartLine > MaxHoverLines)
				{
					endLine = regionsSnapshot.GetLineFromLineNumber(region.StartLine + MaxHoverLines - 1);
					SnapshotSpan hoverSpan = new SnapshotSpan(startLine.Start, endLine.End);
					hoverText = regionsSnapshot.GetText(hoverSpan) + "...";
				}
				else
				{
					hoverText = regionsSnapshot.GetText(regionSpan);
				}

				yield return new TagSpan<IOutliningRegionTag>(regionSpan, new RegionTag(name, hoverText));
			}
		}

		private void OnHiddenTextTagsChanged(object sender, SnapshotSpanEventArgs e)
		{
			base.OnTagsChanged(e);
		}

		private void OnSourceParsed(object sender, EventArgs e)
		{
			List<Region> list = new List<Region>();
			ITextSnapshot newSnapshot = this.Buffer.CurrentSnapshot;
			this.CollectRegions(this.codeEditor.Source.Tree.RootNode as ISyntaxNode, list);
			List<Span> list2;
			List<Span> list3;
			try
			{
				// Old regions are measured on their own snapshot and then translated forward, so
				// old and new spans are compared on the same snapshot.
				list2 = new List<Span>(this.regions.Select((Region r) =>
				{
					SnapshotSpan span = RegionTagger.GetRegionSpan(r, this.snapshot);
					span = span.TranslateTo(newSnapshot, SpanTrackingMode.EdgeExclusive);
					return span.Span;
				}));
				list3 = new List<Span>(list.Select((Region r) => RegionTagger.GetRegionSpan(r, newSnapshot).Span));
			}
			catch (ArgumentOutOfRangeException ex)
			{
				// A line number beyond a snapshot makes GetLineFromLineNumber throw; the parse
				// result is then discarded, and the old regions and snapshot are kept.
				Tracer.WriteException(ex);
				return;
			}
			NormalizedSpanCollection normalizedSpanCollection = new NormalizedSpanCollection(list2);
			NormalizedSpanCollection maxListElements = new NormalizedSpanCollection(list3);
			NormalizedSpanCollection normalizedSpanCollection2 = NormalizedSpanCollection.Difference(normalizedSpanCollection, maxListElements);
			// The changed range starts empty, with MaxValue above -1. It widens to the removed
			// parts of old regions and to the first and last new spans. With no old regions and
			// one new region over characters 100 to 250, the event covers 100 to 250; with neither
			// old nor new regions, no event is raised.
			int num = int.MaxValue;
			int num2 = -1;
			if (normalizedSpanCollection2.Count > 0)
			{
				num = normalizedSpanCollection2[0].Start;
				num2 = normalizedSpanCollection2[normalizedSpanCollection2.Count - 1].End;
			}
			if (list3.Count > 0)
			{
				num = Math.Min(num, list3[0].Start);
				num2 = Math.Max(num2, list3[list3.Count - 1].End);
			}
			this.snapshot = newSnapshot;
			this.regions = list;
			if (num <= num2)
			{
				base.OnTagsChanged(new SnapshotSpanEventArgs(new SnapshotSpan(this.snapshot, Span.FromBounds(num, num2))));
			}
		}

		/// <summary>
		/// Depth-first walk that records every node of RegionNodeType, putting parents before the
		/// regions nested in them.
		/// </summary>
		private void CollectRegions(ISyntaxNode node, List<Region> result)
		{
			if (node == null || node.ChildCount == 0)
				return;

			foreach (ISyntaxNode child in node.ChildList)
			{
				if (child.NodeType == RegionNodeType)
				{
					result.Add(new Region
					{
						StartLine = child.Range.StartPoint.Y,
						EndLine = child.Range.EndPoint.Y,
						Node = child
					});
				}
				if (child.HasChildren)
					CollectRegions(child, result);
			}
		}

		private static SnapshotSpan GetRegionSpan(Region region, ITextSnapshot textSnapshot)
		{
			ITextSnapshotLine lineFromLineNumber = textSnapshot.GetLineFromLineNumber(region.StartLine);
			ITextSnapshotLine lineFromLineNumber2 = (region.StartLine == region.EndLine) ? lineFromLineNumber : textSnapshot.GetLineFromLineNumber(region.EndLine);
			return new SnapshotSpan(lineFromLineNumber.Start, lineFromLineNumber2.End);
		}

		private void OnDocumentActivated(IDocument document)
		{
			// Only the first AddInDocument activated whose editor shows this tagger's buffer is
			// attached; later activations never switch the editor.
			if (this.codeEditor == null)
			{
				AddInDocument addInDocument = document as AddInDocument;
				// The active editor must be a Dev10AddInEditor whose view shows this buffer; any
				// other editor type yields null and never matches.
				if (addInDocument != null && (addInDocument.ActiveTextEditor as Dev10AddInEditor)?.TextView.TextBuffer == this.Buffer)
				{
					this.codeEditor = addInDocument.ActiveTextEditor;
					this.codeEditor.Source.Parsed += this.OnSourceParsed;
				}
			}
		}
	}
}
