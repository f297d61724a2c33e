/*
 * Resolves a named child of a connection's summary node. It searches the sub-collections of the
 * connection's "Databases" property first, and only falls back to the base connection controller
 * when none matches.
 */
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.SummaryControllers;

namespace DatabaseViews
{
    internal class DatabaseSummaryController : ConnectionSummaryController
    {
        public DatabaseSummaryController()
        {
        }

        public override ISummaryObject GetChild(ISummaryObject @object, string name)
        {
            foreach (IDbObjectCollection dbObjectCollection in ((DbObjectExtendedCollection)((IDataConnectionSupport)@object).GetProperty("Databases")).SubCollections)
            {
                // The comparison is ordinal and case-sensitive, and the first matching
                // sub-collection is returned, so any later duplicate is never reached.
                if (string.CompareOrdinal(((IContainerObject)dbObjectCollection).Name, name) == 0)
                {
                    return (ISummaryObject)dbObjectCollection;
                }
            }
            return base.GetChild(@object, name);
        }
    }
}
