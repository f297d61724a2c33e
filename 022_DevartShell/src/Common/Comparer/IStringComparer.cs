/*
 * Non-generic and generic comparer contracts, each with a sort-mode switch and an options reset;
 * only the generic one sets options from a source value.
 */
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Common.Comparer;

public interface IStringComparer : IComparer
{
    bool SortMode { get; set; }
    void ResetCompareOptions();
}

public interface IStringComparer<T> : IComparer<T>
{
    bool SortMode { get; set; }
    void SetCompareOptions(T source);
    void ResetCompareOptions();
}
