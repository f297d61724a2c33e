/*
 * Orders option descriptions first by their category, using the category comparer, then by
 * SortOrder, then by display text compared under the ServiceManager culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Devart.Shell.Common.OptionGroup;

namespace Devart.Shell.Common.Comparer
{
    public class OptionInfoComparer : Comparer<OptionInfo>
    {
        private CompareInfo _ci;
        private readonly CategoryInfoAttributeComparer _cic = new CategoryInfoAttributeComparer();

        public OptionInfoComparer()
            : base()
        {
            _ci = ServiceManager.CultureInfo.CompareInfo;
        }

        public override int Compare(OptionInfo x, OptionInfo y)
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
                // Category order wins outright; only options whose categories compare equal reach
                // the rules below.
                var ret = _cic.Compare(x.CategoryInfo, y.CategoryInfo);
                if (ret != 0)
                {
                    return ret;
                }

                // Same scheme as for categories: negative SortOrder means unordered, and two
                // unordered or equal orders compare DisplayText ignoring case and width, e.g. 2 vs
                // 2 or -1 vs -3.
                if ((x.SortOrder < 0 && y.SortOrder < 0) || x.SortOrder == y.SortOrder)
                {
                    return _ci.Compare(x.DisplayText, y.DisplayText, CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth);
                }
                else if (x.SortOrder < 0)
                {
                    // An unordered option comes before an ordered one: -1 vs 0 returns -1.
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
