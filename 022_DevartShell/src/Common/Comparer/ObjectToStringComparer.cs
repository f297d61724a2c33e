/*
 * Compares objects by their ToString text, in non-generic and generic forms, with a flag that
 * switches between case-insensitive and case-sensitive comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Common.Comparer
{
    /// <summary>
    /// Implementation of <see cref="IStringComparer"/> and <see cref="IComparer"/> interfaces.
    /// </summary>
    public sealed class ObjectToStringComparer : IStringComparer, IComparer
    {
        /// <summary>
        /// Passed as the ignoreCase argument of String.Compare, so true, the initial value, means
        /// case is ignored.
        /// </summary>
        bool descendingSortMode = true;

        #region IComparer
        /// <summary>
        /// Both arguments must be non-null, since ToString is called on each; if either string is
        /// null, the objects count as equal.
        /// </summary>
        public int Compare(object x, object y)
        {
            String strObjX = x.ToString();
            String strObjY = y.ToString();

            if (strObjX != null && strObjY != null)
                return String.Compare(strObjX, strObjY, descendingSortMode);

            return 0;
        }
        #endregion ////

        #region IStringComparer
        /// <summary>
        /// SortMode is the inverse of the flag: setting it true makes Compare case-sensitive.
        /// </summary>
        public bool SortMode
        {
            get { return !descendingSortMode; }
            set { descendingSortMode = !value; }
        }

        /// <summary>
        /// Restores the initial case-insensitive comparison.
        /// </summary>
        public void ResetCompareOptions()
        {
            descendingSortMode = true;
        }
        #endregion //// 
    }

    /// <summary>
    /// Implementation of <see cref="IStringComparer{T}"/> and <see cref="IComparer{T}"/> interfaces.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class ObjectToStringComparer<T> : IStringComparer<T>, IComparer<T>
    {
        bool descendingSortMode = true;
        #region IComparerT
        /// <summary>
        /// Same rules as the non-generic Compare.
        /// </summary>
        public int Compare(T x, T y)
        {
            String strObjX = x.ToString();
            String strObjY = y.ToString();

            if (strObjX != null && strObjY != null)
                return String.Compare(strObjX, strObjY, descendingSortMode);

            return 0;
        }
        #endregion ////

        #region IStringComparer
        public bool SortMode
        {
            get { return !descendingSortMode; }
            set { descendingSortMode = !value; }
        }

        /// <summary>
        /// Takes no action; comparison depends only on the flag.
        /// </summary>
        public void SetCompareOptions(T source)
        {
        }

        public void ResetCompareOptions()
        {
            descendingSortMode = true;
        }
        #endregion ////
    }
}
