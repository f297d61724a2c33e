/*
 * Orders category attributes: nulls first, then by SortOrder, with names as the tiebreak, compared
 * under the culture from ServiceManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Devart.Shell.Common.Comparer
{
    public class CategoryInfoAttributeComparer : Comparer<CategoryInfoAttribute>
    {
        private CompareInfo _ci;

        public CategoryInfoAttributeComparer()
            : base()
        {
            _ci = ServiceManager.CultureInfo.CompareInfo;
        }

        public override int Compare(CategoryInfoAttribute x, CategoryInfoAttribute y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }
            else
            {
                // A negative SortOrder marks an unordered entry; two unordered entries, or equal
                // orders, fall back to a case- and width-insensitive name comparison, e.g. -1 vs
                // -5 or 3 vs 3 compare by Name.
                if ((x.SortOrder < 0 && y.SortOrder < 0) || x.SortOrder == y.SortOrder )
                {
                    return _ci.Compare(x.Name, y.Name, CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth);
                }
                else if (x.SortOrder < 0)
                {
                    return -1;
                }
                else if (y.SortOrder < 0)
                {
                    return 1;
                }
                else
                {
                    return x.SortOrder.CompareTo(y.SortOrder);
                }
            }
        }	
    }
}
