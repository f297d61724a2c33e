/*
 * Extends the editor's outlining so that every collapse or expand raises BeforeCollapseChanged and
 * AfterCollapseChanged, moves the caret to the start of a range that hides it, and keeps a cached
 * list of collapsible-region wrappers built from the current outline ranges. The cache is dropped
 * by SetOutlineRanges, by any collapse or expand, by ClearCache and by an outline state change in
 * the source. It is also rebuilt when the line count differs from the count it was built at.
 * SetOutlineRanges marks the region scan as complete and raises RegionScanCompleted, and
 * ClearCache resets that flag.
 */
using System.Collections.Generic;
using QWhale.Editor;
using QWhale.Common;
using QWhale.Editor.TextSource;
using QWhale.Syntax;
using System;
using System.Drawing;

namespace Devart.Shell.LanguageService
{
	internal class CustomOutlining : QWhale.Editor.Outlining
	{
		private readonly ISyntaxEdit owner;
		private bool isRegionScanCompleted;
		/// <summary>
		/// Cached wrappers for the outline ranges. Null means stale, and the next
		/// GetCollapsableRegions call rebuilds the list.
		/// </summary>
		private IList<ICollapsableRegion> collapsableRegions;

		/// <summary>
		/// Line count at the last rebuild. A different count forces a rebuild even when nothing
		/// cleared the cache.
		/// </summary>
		private int cachedLineCount;

		public CustomOutlining(ISyntaxEdit theOwner)
			: base(theOwner)
		{
			owner = theOwner;
			owner.SourceStateChanged += OwnerSourceStateChanged;
		}

		/// <summary>
		/// Also true when no scan can happen: the lines are not an IStringListEx or are empty, the
		/// lexer is not an ISyntaxParser, or outlining is off.
		/// </summary>
		public bool IsRegionScanCompleted
		{
			get
			{
				var err = owner.Lines as IStringListEx;
				return isRegionScanCompleted || 
					err == null || err.IsEmpty || !(owner.Lexer is ISyntaxParser) || !AllowOutlining;
			}
		}

		public IList<ICollapsableRegion> GetCollapsableRegions()
		{
			if (!(owner.Lexer is ISyntaxParser))
			{
				// Without a parser the result is always empty. An existing empty list is kept, so
				// repeated calls return the same instance.
				if (collapsableRegions == null || collapsableRegions.Count > 0)
					collapsableRegions = new List<ICollapsableRegion>();
			}
			else
			{
				if (collapsableRegions == null || owner.Lines.Count != cachedLineCount)
				{
					cachedLineCount = owner.Lines.Count;
					collapsableRegions = new List<ICollapsableRegion>();
					// Reads the ranges through owner.Outlining and wraps each one, snapshotting
					// its collapsed state at build time.
					if (owner.Outlining != null && owner.Outlining.AllowOutlining)
					{
						var source = new List<IRange>();
						owner.Outlining.GetOutlineRanges(source);
						foreach (var range in source)
						{
							var cRange = new CollapsableRegion(owner.Outlining, new TextSpan(range.StartPoint, range.EndPoint));
							collapsableRegions.Add(cRange);
						}
					}
				}
			}
			return collapsableRegions;
		}

		public void ClearCache()
		{
			// Once a scan has completed, the flag is reset so the next SetOutlineRanges completes
			// it again. Without a parser, IsRegionScanCompleted already reports true, so listeners
			// are told at once.
			if (isRegionScanCompleted)
				isRegionScanCompleted = false;
			else if (!(owner.Lexer is ISyntaxParser))
				OnRegionScanCompleted();

			collapsableRegions = null;
		}

		public override void SetOutlineRanges(IList<IRange> ranges)
		{
			base.SetOutlineRanges(ranges);
			isRegionScanCompleted = true;
			collapsableRegions = null;
			OnRegionScanCompleted();
		}

		public override void SetOutlineRanges(IList<IRange> ranges, bool preserveVisible)
		{
			base.SetOutlineRanges(ranges, preserveVisible);
			isRegionScanCompleted = true;
			collapsableRegions = null;
			OnRegionScanCompleted();
		}

		public override void Collapse(int index)
		{
			if (!AllowOutlining)
				return;

			OnBeforeCollapseChanged();
			// The range and whether the caret lies strictly inside it are captured before
			// collapsing. Afterwards the caret is moved to the range start so it does not stay in
			// hidden text.
			var range = GetOutlineRange(index);
			var needsPositionUpdate = IsInRegion(range, owner.Position);
			base.Collapse(index);
			if (needsPositionUpdate)
			{
				owner.Position = range.StartPoint;
			}
			OnAfterCollapseChanged();
		}

		public override void FullCollapse(IList<IRange> ranges)
		{
			if (!AllowOutlining)
				return;

			OnBeforeCollapseChanged();
			// Only the first supplied range that contains the caret decides where the caret goes.
			IRange region = null;
			if (ranges != null)
			{
				foreach (var range in ranges)
				{
					if (IsInRegion(range, owner.Position))
					{
						region = range;
						break;
					}
				}
			}
			base.FullCollapse(ranges);
			if (region != null)
				owner.Position = region.StartPoint;
			OnAfterCollapseChanged();
		}

		public override void FullCollapse()
		{
			if (!AllowOutlining)
				return;
			
			OnBeforeCollapseChanged();
			// Takes the outline range at the caret, which may be null. The caret is moved to its
			// start without a containment check.
			var range = GetOutlineRange(owner.Position); 
			base.FullCollapse();
			if (range != null)
				owner.Position = range.StartPoint;
			OnAfterCollapseChanged();
		}

		public override void Expand(int index)
		{
			if (!AllowOutlining)
				return;

			OnBeforeCollapseChanged();
			base.Expand(index);
			OnAfterCollapseChanged();
		}

		public override void FullExpand(IList<IRange> ranges)
		{
			if (!AllowOutlining)
				return;

			OnBeforeCollapseChanged();
			base.FullExpand(ranges);
			OnAfterCollapseChanged();
		}

		public override void FullExpand()
		{
			if (!AllowOutlining)
				return;

			OnBeforeCollapseChanged();
			base.FullExpand();
			OnAfterCollapseChanged();
		}

		public event EventHandler BeforeCollapseChanged;

		/// <summary>
		/// Drops the region cache before listeners run, so handlers that rebuild it see fresh
		/// collapsed states.
		/// </summary>
		protected virtual void OnBeforeCollapseChanged()
		{
			collapsableRegions = null;
			if (BeforeCollapseChanged != null)
				BeforeCollapseChanged(this, EventArgs.Empty);
		}

		public event EventHandler AfterCollapseChanged;
		protected virtual void OnAfterCollapseChanged()
		{
			if (AfterCollapseChanged != null)
				AfterCollapseChanged(this, EventArgs.Empty);
		}

		public event EventHandler RegionScanCompleted;
		protected virtual void OnRegionScanCompleted()
		{
			if (RegionScanCompleted != null)
				RegionScanCompleted(this, EventArgs.Empty);
		}

		private void OwnerSourceStateChanged(object sender, NotifyEventArgs e)
		{
			if ((e.State & NotifyState.Outline) != 0)
				collapsableRegions = null;
		}

		/// <summary>
		/// Caret must be strictly inside, so both end points count as outside. For the range
		/// (4,2)-(10,5): (4,2) gives false, (5,2) gives true, (0,3) gives true and (10,5) gives
		/// false.
		/// </summary>
		private bool IsInRegion(IRange range, Point position)
		{
			if (range == null) return false;
			if (position.Y < range.StartPoint.Y || position.Y > range.EndPoint.Y)
			{
				return false;
			}
			if (position.Y == range.StartPoint.Y)
			{
				if (position.X <= range.StartPoint.X)
					return false;
			}
			if (position.Y == range.EndPoint.Y)
			{
				if (position.X >= range.EndPoint.X)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Snapshot of one outline range. IsCollapsed returns the state cached at construction or
		/// by the last set, and setting it collapses or expands the outline at the span's top line.
		/// </summary>
		private class CollapsableRegion : ICollapsableRegion
		{
			private IOutlining outlining;
			private bool isCollapsed;

			public CollapsableRegion(IOutlining outlining, TextSpan textSpan)
			{
				this.outlining = outlining;
				isCollapsed = outlining.IsCollapsed(textSpan.Top);
				Span = textSpan;
			}

			public bool IsCollapsed
			{
				get { return isCollapsed; }
				set
				{
					if (value)
						outlining.Collapse(Span.Top);
					else
						outlining.Expand(Span.Top);
					isCollapsed = value;
				}
			}

			public TextSpan Span { get; private set; }
		}
	}
}
