/*
 * Records one text match in a searchable target, located by a text span under the target's
 * moniker. Match lines that are too long are cut down to a window around the match. The target is
 * held weakly, and the description is built lazily from the moniker, the location and the match
 * line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Devart.Shell.Common.Text;

namespace Devart.Shell.Common
{
	public class SearchResult : TextAddress, ISearchResult
	{
		/// <summary>
		/// The default location is the 1-based line number; for example, a span whose Top is 41
		/// shows as "42".
		/// </summary>
		public SearchResult(ISearchable target, TextSpan textSpan, string matchTextLine) :
																			this(target, textSpan, matchTextLine, (textSpan.Top + 1).ToString(CultureInfo.InvariantCulture))
		{
		}

		readonly int MaxMatchLineLength = 100;

		public SearchResult(ISearchable target, TextSpan textSpan, string matchTextLine, string locationInfo)
			: base(target.Moniker, textSpan, 0, 0)
		{
			Target = target;

			// reduse match line to constant length

			if (matchTextLine.Length < MaxMatchLineLength)
			{
				MatchTextLine = matchTextLine;
			}
			else
			{
				// Keeps up to 50 characters on each side of the span. For a 300-character line
				// with Left 120 and Right 125, the substring runs from 70 to 175, giving 105
				// characters.
				int startHighlightPosition = Math.Max(textSpan.Left - MaxMatchLineLength / 2, 0);       // start of first part before highlight
				int endHighlightPosition = Math.Min(textSpan.Right + MaxMatchLineLength / 2, matchTextLine.Length); // end of first part after highlight
				MatchTextLine = matchTextLine.Substring(startHighlightPosition, endHighlightPosition - startHighlightPosition);
			}

			LocationInfo = locationInfo;
			DocumentView = target.DocumentView;
			EditorFactoryId = target.EditorFactoryId;
		}

		public List<int> ViewLocation
		{
			get { return viewLocation; }
			// The setter stores a copy of the list, so later changes to the caller's list do not
			// reach this result.
			set { viewLocation = new List<int>(value); }
		}
		List<int> viewLocation;

		public int ColumnNumber { get; set; }

		public string Description
		{
			get
			{
				// The cache is filled only when empty, so setting the description to null or an
				// empty string makes the next read rebuild it.
				if (string.IsNullOrEmpty(description))
					description = CreateDescription();
				return description;
			}
			set
			{
				description = value;
			}
		}
		string description;

		public string MatchTextLine
		{
			get;
			set;
		}

		public string DocumentView
		{
			get;
			private set;
		}

		public Guid EditorFactoryId
		{
			get;
			private set;
		}

		public string LocationInfo
		{
			get;
			set;
		}

		public SearchResultState State
		{
			get;
			set;
		}

		public ISearchable Target
		{
			get
			{
				// Because the target is held weakly, this result does not keep the searchable
				// object alive, and the getter returns null once that object has been collected.
				if (!weakTarget.IsAlive)
					return null;
				else
					return weakTarget.Target as ISearchable;
			}
			private set
			{
				weakTarget = new WeakReference(value);
			}
		}
		WeakReference weakTarget;

		public string TempFileName
		{
			get;
			set;
		}

		string CreateDescription()
		{
			if (string.IsNullOrEmpty(LocationInfo))
				return Moniker;
			else
				return string.Format(CultureInfo.CurrentCulture, "{0} ({1}):{2}", Moniker, LocationInfo, MatchTextLine);
		}
	}
}
