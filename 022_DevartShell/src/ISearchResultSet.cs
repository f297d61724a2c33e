/*
 * Collects search results, counts the matches and returns the results that belong to one document.
 */
using System.Collections.Generic;
using Devart.Shell;

namespace Devart.Shell
{
	/// <summary>
	/// Представляет набор результатов поисковой операции.
	/// </summary>
	public interface ISearchResultSet
	{
		int MatchesCount { get; }
		bool Incomplete { get; set; }

		void Add(ISearchResult result);
		void Clear();
		/// <summary>
		/// Filters the stored results by document moniker.
		/// </summary>
		IList<ISearchResult> GetResults(string moniker);
		ISearchResult this[int index] { get; }
	}
}
