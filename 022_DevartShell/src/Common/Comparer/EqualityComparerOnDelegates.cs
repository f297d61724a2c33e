/*
 * Builds an IEqualityComparer<T> from a hash delegate and an equality delegate, forwarding each
 * interface call to the matching delegate.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell.Common.Comparer
{
    public class EqualityComparerOnDelegates<T> : IEqualityComparer<T>
    {
        private readonly GetHashCode<T> _getHashCode;
        private readonly BinaryPredicate<T> _equals;

        public EqualityComparerOnDelegates(GetHashCode<T> getHashCode, BinaryPredicate<T> equals)
        {
            // Both delegates are required; a null one throws ArgumentNullException.
            if (getHashCode == null || equals == null)
                throw new ArgumentNullException();
            _getHashCode = getHashCode;
            _equals = equals;
        }

        /// <summary>
        /// Explicit implementations, so these are reached only through the
        /// IEqualityComparer&lt;T&gt; interface.
        /// </summary>
        bool IEqualityComparer<T>.Equals(T x, T y)
        {
            return _equals(x, y);
        }

        int IEqualityComparer<T>.GetHashCode(T obj)
        {
            return _getHashCode(obj);
        }
    }
}
