/*
 * Searches lists that are sorted ascending by a key for the last item whose key is less than or
 * equal to a given key. The generic search halves the range while more than three items remain,
 * then scans the rest backward. The other methods are wrappers that use the item itself as its
 * key, or return default(T) when nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SearchHelpers
{
	static class SortedSearch
	{
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int FindLastIndexNotGreater<TItem, TKey>(IList<TItem> list, TKey key, Converter<TItem, TKey> selector)
		{
			int low = 0;
			int high = list.Count - 1;
			int middle;
			var comparer = Comparer<TKey>.Default;
			// An empty list gives high = -1, so the loop and the scan are skipped and -1 is
			// returned. For [1,3,5,7,9] with key 6, middle 2 (value 5) sets low to 2, which stops
			// the loop. The scan then rejects 9 and 7 and returns index 2.
			while (high - low > 2)
			{
				middle = (low + high) / 2;
				if (comparer.Compare(selector(list[middle]), key) > 0)
					high = middle;
				else
					low = middle;
			}
			for (int i = high; i >= low; i--)
				if (comparer.Compare(selector(list[i]), key) <= 0)
					return i;
			return -1;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int FindLastIndexNotGreaterSelf<T>(IList<T> list, T key)
		{
			return FindLastIndexNotGreater(list, key, x => x);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static TItem FindLastNotGreaterOrDefault<TItem, TKey>(IList<TItem> list, TKey key, Converter<TItem, TKey> selector)
		{
			int index = FindLastIndexNotGreater(list, key, selector);
			if (index < 0)
				return default(TItem);
			return list[index];
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static T FindLastNotGreaterSelfOrDefault<T>(IList<T> list, T key)
		{
			return FindLastNotGreaterOrDefault(list, key, x => x);
		}
	}
}
