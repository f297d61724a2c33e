/*
 * Treats strings as equal when they match under the invariant culture ignoring case, for both
 * generic and non-generic collections.
 */
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Common.Comparer
{
    public sealed class StringCaseInsensitiveEqualityComparer : IEqualityComparer<string>, IEqualityComparer
    {
        public bool Equals(string x, string y)
        {
            return string.Compare(x, y, System.StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        public int GetHashCode(string obj)
        {
            // Hashes the invariant lower-case form so that "Ab" and "aB" hash alike; obj must not
            // be null.
            return obj.ToLowerInvariant().GetHashCode();
        }

        bool IEqualityComparer.Equals(object x, object y)
        {
            return Equals((string)x, (string)y);
        }

        int IEqualityComparer.GetHashCode(object obj)
        {
            return this.GetHashCode((string)obj);
        }
    }
}
