/*
 * Holds one namespace declaration for the schema root: its attribute name, namespace URI, source
 * code-point pair and import and skip markers. Equality is based on the namespace, import marker,
 * source end and attribute name. With a numbered prefix, names that differ only in digits count as
 * equal. The hash leaves the name out in that case so that equal entries hash alike.
 */
using System;
using System.Runtime.CompilerServices;
using CodePoints;

namespace SchemaModel
{
    internal class NamespaceEntry
    {
        public readonly CodePointPair Source;
        public readonly string Namespace;
        public readonly bool IsImport;
        public readonly bool IsSkipped;
        public readonly bool HasNumberedPrefix;
        /// <summary>
        /// This field is not readonly, yet it takes part in Equals and, without a numbered prefix,
        /// in the hash; changing it while the entry sits in a hashed collection breaks lookup.
        /// </summary>
        public string AttributeName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NamespaceEntry(bool hasNumberedPrefix, CodePointPair source, string attributeName, string namespaceName, bool isImport, bool isSkipped)
        {
            Source = source;
            AttributeName = attributeName;
            Namespace = namespaceName;
            IsImport = isImport;
            IsSkipped = isSkipped;
            HasNumberedPrefix = hasNumberedPrefix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            NamespaceEntry other = obj as NamespaceEntry;
            // IsSkipped and the start of Source take no part in equality.
            if (other == null || Namespace != other.Namespace || IsImport != other.IsImport ||
                Source.End != other.Source.End || HasNumberedPrefix != other.HasNumberedPrefix)
                return false;

            // A differing position is tolerated when this name has a digit there and the other
            // name has a digit or has ended. For example, "xmlns:ns1" equals "xmlns:ns2", but
            // "xmlns:ns1" does not equal "xmlns:nsa".
            if (HasNumberedPrefix)
            {
                for (int i = 0; i < AttributeName.Length; ++i)
                {
                    if (i >= other.AttributeName.Length || AttributeName[i] != other.AttributeName[i])
                    {
                        if (!Char.IsDigit(AttributeName[i]) || i < other.AttributeName.Length && !Char.IsDigit(other.AttributeName[i]))
                            return false;
                    }
                }
                return true;
            }

            return AttributeName == other.AttributeName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Numbered-prefix entries leave the attribute name out of the hash, since entries that
            // compare equal may still differ in it.
            int nameHash = HasNumberedPrefix ? 0 : AttributeName.GetHashCode();
            return nameHash ^ Namespace.GetHashCode() ^ IsImport.GetHashCode() ^ Source.End.GetHashCode();
        }
    }
}
