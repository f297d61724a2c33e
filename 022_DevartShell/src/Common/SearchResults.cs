using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Search results grouped per document moniker, in the order each moniker was first added.
	/// </summary>
	public class SearchResults : ISearchResultSet, IEnumerable<IList<ISearchResult>>, IEnumerable
	{
		public SearchResults(FindReplaceOptions options)
		{
			FilenameOnly = (options & FindReplaceOptions.FileNamesOnly) != 0;
		}

		public int MatchedItemsCount => searchResults.Count;
		public int ProcessedItemsCount { get; set; }

		/// <summary>
		/// Get source data for report in a text form (one or multiple strings)
		/// The search results are followed by the footer line
		/// </summary>
		public IEnumerable<string> AsEnumerable()
		{
			foreach (var sourceGroup in searchResults)
			{
				foreach (var sr in sourceGroup.Value)
				{
					if (FilenameOnly)
					{
						// if we're doing a filenames only search, wipe out
						// the linenumber and match text in the results...
						sr.LocationInfo = string.Empty;
						sr.MatchTextLine = string.Empty;
					}
					// Description is cached on first read, so a result read before this point
					// keeps its full text.
					yield return sr.Description;

					// only one line per file in a filenames only search
					if (FilenameOnly)
						break;
				}
			}

			// footer, if we have one
			var footer = MatchedItemsCount > 0 ? Footer : StringsRes.FindAllNoMatches;
			yield return footer;
		}

		public override string ToString() => string.Join(Environment.NewLine, AsEnumerable());

		/// <summary>
		/// Get the summary line with the match, matching item and searched item counts
		/// </summary>
		private string Footer =>
			string.Format(System.Globalization.CultureInfo.CurrentCulture, StringsRes.FindAllFooterFormat, MatchesCount) + "     " +               // total number of matches 
			string.Format(System.Globalization.CultureInfo.CurrentCulture, StringsRes.FindAllMatchingItemsFormat, MatchedItemsCount) + "     " +   // number of searchable items with matches 
			string.Format(System.Globalization.CultureInfo.CurrentCulture, StringsRes.FindAllTotalItemsFormat, ProcessedItemsCount);              // total number of searched items 

		#region ISearchResultSet Members

		/// <summary>
		/// In file-names-only mode an index counts documents and returns each one's first result;
		/// otherwise it counts results across groups in order. Out of range gives null.
		/// </summary>
		public ISearchResult this[int index]
		{
			get
			{
				var i = 0;
				if (FilenameOnly)
				{
					foreach (var sourceGroup in searchResults.Values)
					{
						if (index == i)
							return sourceGroup[0];
						i++;
					}
				}
				else
				{
					foreach (var sourceGroup in searchResults.Values)
					{
						// Example: groups of 3 and 2 results, index 4 skips the first group and
						// returns the second group's element 1.
						if (index < i + sourceGroup.Count)
							return sourceGroup[index - i];
						i += sourceGroup.Count;
					}
				}
				return null;
			}
		}

		public bool Incomplete { get; set; } = false;

		public int MatchesCount
		{
			get
			{
				// Zero is treated as not yet counted and recomputed from the groups, which also
				// gives zero when empty.
				if (matchesCount == 0)
				{
					foreach (var sourceGroup in searchResults)
					{
						matchesCount += sourceGroup.Value.Count;
					}
				}
				return matchesCount;
			}
		}

		public void Add(ISearchResult result)
		{
			if (!searchResults.TryGetValue(result.Moniker, out var sourceGroup))
			{
				sourceGroup = new List<ISearchResult>();
				searchResults.Add(result.Moniker, sourceGroup);
			}
			sourceGroup.Add(result);
			// Kept in step here so the count stays right without a rescan.
			matchesCount++;
		}

		public void Clear()
		{
			foreach (IList<ISearchResult> sourceGroup in this)
			{
				// Groups are only created by Add with one result in them, so element 0 always
				// exists.
				var sr = sourceGroup[0];  // Any search result from the list has the same TempFileName/Moniker properties as the others
				try
				{
					// Failures to delete a temp file are swallowed so one locked file does not
					// stop clearing the rest.
					if (!string.IsNullOrEmpty(sr.TempFileName) && File.Exists(sr.TempFileName))
						File.Delete(sr.TempFileName);
				}
				catch
				{
				}
			}
			searchResults.Clear();
			matchesCount = 0;
		}

		public IList<ISearchResult> GetResults(string moniker)
		{
			if (!searchResults.TryGetValue(moniker, out var sourceGroup))
				return null;

			return sourceGroup;
		}
		#endregion

		#region IEnumerable<IList<ISearchResult>> Members

		public IEnumerator<IList<ISearchResult>> GetEnumerator()
		{
			return ((IEnumerable<IList<ISearchResult>>)searchResults.Values).GetEnumerator();
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<IList<ISearchResult>>)searchResults.Values).GetEnumerator();
		}

		#endregion

		Dictionary<string, List<ISearchResult>> searchResults = new Dictionary<string, List<ISearchResult>>();
		int matchesCount;
		bool FilenameOnly;
    }
}
