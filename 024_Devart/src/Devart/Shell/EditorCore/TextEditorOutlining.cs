using System;
using System.Collections.Generic;
using System.Drawing;
using QWhale.Common;
using QWhale.Editor;
using Devart.Shell;
using QWhale.Syntax;

namespace Devart.Shell.EditorCore
{
	/// <summary>
	/// Class for outlining support
	/// </summary>
	internal class internal_Outlining : QWhale.Editor.Outlining
	{
		#region Nested classes
		private class internal_OutlineRegion : ICollapsableRegion
		{
			public TextSpan Span
			{
				get { return this.span; }
				private set
				{
					this.span = value;
				}
			}

			public bool IsCollapsed
			{
				get { return this.isCollapsed; }
				set
				{
					if (value)
					{
						// The outline calls run before the flag changes, so if they throw the
						// cached state stays as it was.
						outlining.Collapse(span.Top);
					}
					else
					{
						outlining.Expand(span.Top);
					}
					this.isCollapsed = value;
				}
			}

			private QWhale.Editor.IOutlining outlining;
			private TextSpan span;
			private bool isCollapsed;

			public internal_OutlineRegion(QWhale.Editor.IOutlining outlining, TextSpan span)
			{
				this.outlining = outlining;
				this.isCollapsed = outlining.IsCollapsed(span.Top);
				this.Span = span;
			}
		}
		#endregion
		#region Constructors
		/// <summary>
		/// Creates instance of the internal_Outlining
		/// for the specified syntax edit
		/// </summary>
		/// <param name="syntaxEdit">The syntax edit</param>
		public internal_Outlining(QWhale.Editor.ISyntaxEdit syntaxEdit)
			: base(syntaxEdit)
		{
			this.syntaxEdit = syntaxEdit;
			this.syntaxEdit.SourceStateChanged += new QWhale.Editor.NotifyEvent(OnNotifyEvent);
		}

		#endregion
		#region Properties
		/// <summary>
		/// Gets value indicating that outline operations are locked
		/// </summary>
		/// <returns>Return true, if outliner is blocked</returns>
		public bool IsOutlinerLocked
		{
			get
			{
				IStringListEx lines = this.syntaxEdit.Lines as IStringListEx;
				// Locked while explicitly set ranges are pending, or without lines, a syntax
				// parser or outlining permission.
				bool result = (setOutlineRangesCalled || (lines == null) || (lines.IsEmpty) || !(this.syntaxEdit.Lexer is ISyntaxParser) || (!this.AllowOutlining));
				return result;
			}
		}

		#endregion
		#region Public methods
		/// <summary>
		/// Returns collection of the ICollapsableRange, which are ranges
		/// of TextSpans of current opened outlining regions
		/// in opened text file
		/// </summary>
		/// <returns>Return IList of the ICollapsableRanges</returns>
		public IList<ICollapsableRegion> GetOutlineRegions()
		{
			if (!(this.syntaxEdit.Lexer is ISyntaxParser))
			{
				// Without a parser the result is an empty list, reallocated only when the old one
				// is missing or non-empty.
				if (outlineRegions == null || outlineRegions.Count > 0)
				{
					outlineRegions = new List<ICollapsableRegion>();
				}
			}
			else if (outlineRegions == null || ((System.Collections.Generic.ICollection<string>)syntaxEdit.Lines).Count != stringListCount)
			{
				stringListCount = ((System.Collections.Generic.ICollection<string>)syntaxEdit.Lines).Count;
				outlineRegions = new List<ICollapsableRegion>();

				if (this.syntaxEdit.Outlining != null && this.syntaxEdit.Outlining.AllowOutlining == true)
				{
					IList<IRange> source = new System.Collections.Generic.List<IRange>();
					((QWhale.Editor.ICollapsable)syntaxEdit.Outlining).GetOutlineRanges(source);

					foreach (IRange region in source)
					{
						ICollapsableRegion outlineRegion = new internal_OutlineRegion(syntaxEdit.Outlining,
							new TextSpan(region.StartPoint, region.EndPoint));
						outlineRegions.Add(outlineRegion);
					}
				}
			}
			return outlineRegions;
		}

		#endregion
		#region Overrides

		/// <summary>
		/// Reset outline ranges
		/// </summary>
		public void ResetModuleRanges()
		{
			// A reset right after an explicit set only clears that flag, so those ranges are not
			// recalculated over.
			if (setOutlineRangesCalled == true)
			{
				setOutlineRangesCalled = false;
			}
			else if (!(this.syntaxEdit.Lexer is ISyntaxParser))
			{
				OnCalculateOutlineRanges();
			}
			outlineRegions = null;
		}

		/// <summary>
		/// Sets the source outline ranges, optionally adding them to the existing ones
		/// </summary>
		/// <param name="moduleRanges">The outline ranges</param>
		/// <param name="isAdd">True if needs to add to the existing outlines</param>
		public override void SetOutlineRanges(IList<IRange> moduleRanges, bool isAdd)
		{
			base.SetOutlineRanges(moduleRanges, isAdd);
			// The flag stops the next reset from requesting a recalculation over the ranges just
			// set.
			setOutlineRangesCalled = true;
			this.outlineRegions = null;
			OnCalculateOutlineRanges();
		}

		/// <summary>
		/// Sets the source outline ranges
		/// </summary>
		/// <param name="moduleRanges">The outline ranges</param>
		public override void SetOutlineRanges(IList<IRange> moduleRanges)
		{
			base.SetOutlineRanges(moduleRanges);
			setOutlineRangesCalled = true;
			this.outlineRegions = null;
			OnCalculateOutlineRanges();
		}

		/// <summary>
		/// Collapses outline at specified line
		/// </summary>
		public override void Collapse(int line)
		{
			if (!this.AllowOutlining)
				return;

			OnBeginUpdateOutlines();
			IOutlineRange outlineRange = GetOutlineRange(line);
			// Checked before collapsing because the range hides the caret; the caret then moves to
			// the range start so it stays visible.
			bool collapseCurrentScrollPos = IsOutlineRangeContainsPoint(outlineRange, this.syntaxEdit.Position);
			base.Collapse(line);

			if (collapseCurrentScrollPos)
				this.syntaxEdit.Position = outlineRange.StartPoint;

			OnEndUpdateOutlines();
		}

		/// <summary>
		/// Collapses all outlines in the context
		/// </summary>
		public override void FullCollapse()
		{
			if (!this.AllowOutlining)
				return;

			OnBeginUpdateOutlines();
			IOutlineRange outlineRange = GetOutlineRange(this.syntaxEdit.Position);

			base.FullCollapse();
			
			if ( outlineRange != null)
				this.syntaxEdit.Position = outlineRange.StartPoint;
			OnEndUpdateOutlines();
		}

		/// <summary>
		/// Collapses all outlines in the context
		/// </summary>
		public override void FullCollapse(IList<IRange> outlineLocations)
		{
			if (!this.AllowOutlining)
				return;

			OnBeginUpdateOutlines();

			IRange rangeFirst = null;
			if (outlineLocations != null)
			{
				foreach (IRange range in outlineLocations)
				{
					if (IsOutlineRangeContainsPoint(range, this.syntaxEdit.Position))
					{
						rangeFirst = range;
						break;
					}
				}
			}
			base.FullCollapse(outlineLocations);
			if (rangeFirst != null)
				this.syntaxEdit.Position = rangeFirst.StartPoint;
			OnEndUpdateOutlines();
		}

		/// <summary>
		/// Expands outline at specified line
		/// </summary>
		public override void Expand(int line)
		{
			if (!this.AllowOutlining)
				return;

			OnBeginUpdateOutlines();
			base.Expand(line);
			OnEndUpdateOutlines();
		}

		/// <summary>
		/// Expands all outlines in the context
		/// </summary>
		public override void FullExpand(IList<IRange> outlineLocations)
		{
			if (!this.AllowOutlining)
				return;

			OnBeginUpdateOutlines();
			base.FullExpand(outlineLocations);
			OnEndUpdateOutlines();
		}

		/// <summary>
		/// Expands all outlines in the context
		/// </summary>
		public override void FullExpand()
		{
			if (!this.AllowOutlining)
				return;

			OnBeginUpdateOutlines();
			base.FullExpand();
			OnEndUpdateOutlines();

		}

		/// <summary>
		/// Invalidate outline ranges, calls OnOutliningStateChanged event first
		/// </summary>
		protected virtual void OnBeginUpdateOutlines()
		{
			// Clearing the cache first makes any handler of the event rebuild regions from current
			// state.
			this.outlineRegions = null;
			if (this.OutliningStateChanged != null)
				OutliningStateChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Generate outline ranges, calls OnRangesCalculated event last
		/// </summary>
		protected virtual void OnEndUpdateOutlines()
		{
			if (this.RangesCalculated != null)
				this.RangesCalculated(this, EventArgs.Empty);
		}

		protected virtual void OnCalculateOutlineRanges()
		{
			if (this.CalculateOutlineRanges != null)
				this.CalculateOutlineRanges(this, EventArgs.Empty);
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Gets value for not managed outlining
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="args">QWhale notify event args</param>
		private void OnNotifyEvent(object sender, QWhale.Editor.NotifyEventArgs args)
		{
			if ((args.State & QWhale.Editor.TextSource.NotifyState.Outline) != 0)
				outlineRegions = null;
		}

		/// <summary>
		/// Returns true if the range is not null and contains specified point
		/// </summary>
		/// <param name="value">Range</param>
		/// <param name="point">Point</param>
		/// <returns>True if range is not null and contains point</returns>
		private bool IsOutlineRangeContainsPoint(IRange value, Point point)
		{
			if (value == null)
				return false;
			// Both ends are exclusive: a point exactly at the start or end of the range counts as
			// outside.
			if (point.Y < value.StartPoint.Y || point.Y > value.EndPoint.Y)
				return false;
			if (point.Y == value.StartPoint.Y)
			{
				if (point.X <= value.StartPoint.X)
					return false;
			}
			if (point.Y == value.EndPoint.Y)
			{
				if (point.X >= value.EndPoint.X)
					return false;
			}
			return true;
		}
		#endregion
		#region Private members
		private readonly QWhale.Editor.ISyntaxEdit syntaxEdit;
		private bool setOutlineRangesCalled = false;
		private IList<Devart.Shell.ICollapsableRegion> outlineRegions;
		private int stringListCount = 0;

		#endregion
		#region Events
		/// <summary>
		/// Occurs when outline starts or finishes updating
		/// </summary>
		public event EventHandler OutliningStateChanged;
		/// <summary>
		/// Occurs after outline ranges have been calculated
		/// </summary>
		public event EventHandler RangesCalculated;

		/// <summary>
		/// Occurs when need to calculate outline ranges
		/// </summary>
		public event EventHandler CalculateOutlineRanges;
		#endregion
	}
	#region internal_ArrayItem

	internal class internal_ArrayItem : QWhale.Editor.TextSource.StringItem
	{
		public internal_ArrayItem(Devart.Shell.Common.StringListEx stringList, int arrayIndex)
			: base(null)
		{
			this.stringList = stringList;
			this.ArrayIndex = arrayIndex;
			OnStringChanged();
		}

		public override string String
		{
			get { return this.stringList[ArrayIndex]; }
			set 
			{
				// Null is ignored so the stored string and its data buffer stay in step.
				if (value != null)
				{
					this.stringList[ArrayIndex] = value;
					OnStringChanged();
				}
			}
		}

		public int ArrayIndex
		{
			get { return arrayIndex; }
			internal set { arrayIndex = value;}
		}

		protected override void OnStringChanged()
		{
			// The per-character data buffer is resized to the string length and cleared whenever
			// the text changes.
			textData = new short[String.Length];
		}

		private Devart.Shell.Common.StringListEx stringList;
		private int arrayIndex;
	}

	#endregion internal_ArrayItem
}
