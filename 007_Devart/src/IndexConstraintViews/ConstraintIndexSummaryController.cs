/*
 * Produces a SQL Server constraint's summary text from the DDL of the index that has the same name
 * on the constraint's owning table.
 */
using System;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace IndexConstraintViews
{
    internal class ConstraintIndexSummaryController : DbConstraintSummaryController
    {
        public ConstraintIndexSummaryController()
        {
        }

        protected override Guid Provider
        {
            get
            {
                return Constants.SqlProviderId;
            }
        }

        protected override string GetText(ISummaryObject @object, bool detailed, IAsyncOperation operation, OnStartInternalOperationHandler onStartInternalOperation)
        {
            IDbObject dbObject = (IDbObject)@object;
            // The casts require the owner to be an IDbTable with a DbIndexCollection and throw
            // otherwise. The index is looked up by the constraint's own Name.
            DbIndex dbIndex = ((DbIndexCollection)((IDbTable)dbObject.OwnerObject).Indexes)[dbObject.Name];
            (dbIndex).Describe(detailed, null);
            return (dbIndex).GetDdlText(null);
        }
    }
}
