/*
 * Items with a non-negative DisplayOrder sort first by that number, then items with a negative
 * DisplayOrder sort by display name, ignoring case.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Used to compare and sort tree browser's types.
	/// </summary>
	public sealed class ItemInfoComparer : IComparer<ItemInfo>
	{
		public static int Compare(ItemInfo x, ItemInfo y)
		{
			var l = x;
			var r = y;

			if (l.DisplayOrder >= 0 && r.DisplayOrder >= 0)
			{
				if (l.DisplayOrder < r.DisplayOrder)
				{
					return -1;
				}
				if (l.DisplayOrder > r.DisplayOrder)
				{
					return +1;
				}

				// name is not used when DisplayOrder is defined
				return 0;
			}
			if (l.DisplayOrder < 0 && r.DisplayOrder < 0)
                {
                    return String.Compare(l.DisplayName, r.DisplayName, true);
                }
			// Only one side has an order here; for example, l at -1 and r at 0 gives +1, so the
			// unordered item goes last.
			if (l.DisplayOrder < 0)
			{
				return +1;
			}

			return -1;
		}

		int IComparer<ItemInfo>.Compare(ItemInfo x, ItemInfo y)
		{
			return Compare(x, y);
		}
	}

	public sealed class GroupInfoComparer : IComparer<GroupInfo>
	{
		int IComparer<GroupInfo>.Compare(GroupInfo x, GroupInfo y)
		{
			// GroupInfo derives from ItemInfo, so groups use the same ordering.
			return ItemInfoComparer.Compare(x, y);
		}
	}
}
