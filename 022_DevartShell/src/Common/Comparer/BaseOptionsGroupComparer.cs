/*
 * Compares one option's value, read by id from each of two option groups.
 */
using System;

namespace Devart.Shell.Common.Comparer
{
    public class BaseOptionsGroupComparer<TOptionGroup> : IOptionGroupEqualityComparer<TOptionGroup>
        where TOptionGroup : IOptionGroup
    {
        #region Implementation of IEqualityComparer<IOptionGroup>

        public virtual bool Compare(TOptionGroup first, TOptionGroup second, string optionId)
        {
            return InnerCompare(first.GetValue(optionId), second.GetValue(optionId));
        }

        #endregion ///
    
        /// <summary>
        /// IComparable values count as equal when CompareTo returns zero; a null x equals only a
        /// null y; anything else falls back to Equals.
        /// </summary>
        protected bool InnerCompare(object x, object y)
        {
            var comparable = x as IComparable;
            if (comparable != null)
                return comparable.CompareTo(y) == 0;
            
            if (x == null)
                return y == null;
            
            return x.Equals(y);
        }
    }
}
