/*
 * Holds the whole state of a find or replace request: search and replace patterns, pattern type,
 * options, mode, look-in place, folder set and file mask. Recent patterns, masks and folders are
 * kept in lists, UpdateRecentItems acts on them, and the Changed event carries
 * FindReplaceParametersChangedEventArgs.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    public interface IFindReplaceParameters
    {
        IEnumerable<LookInPlace> AvailableLookInPlaces { get; set; }
        bool CancelRequested { get; set; }
        FolderSet CurrentFolderSet { get; set; }
        LookInPlace CurrentLookIn { get; set; }
        FindReplaceMode CurrentMode { get; set; }
        string FileMask { get; set; }
        FindReplaceOptions Options { get; set; }
        string Pattern { get; set; }
        FindReplacePattern PatternType { get; set; }
        /// <summary>
        /// The recent lists have getters only, so callers change their contents through IList
        /// rather than replace the lists.
        /// </summary>
        IList<string> RecentFileMasks { get; }
        IList<FolderSet> RecentFolders { get; }
        IList<string> RecentPatterns { get; }
        IList<string> RecentReplacePatterns { get; }
        string ReplacePattern { get; set; }

        /// <summary>
        /// BeginUpdate and EndUpdate are declared as a pair for bracketing several changes to the
        /// parameters.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();
        void UpdateRecentItems();

        event EventHandler<FindReplaceParametersChangedEventArgs> Changed;
    }
}
