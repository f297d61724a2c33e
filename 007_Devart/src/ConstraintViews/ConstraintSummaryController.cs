/*
 * Reuses the shared constraint summary controller unchanged and ties it to SQL Server by returning
 * Constants.SqlProviderId as its Provider.
 */
using System;
using Devart.Shell;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.SummaryControllers;

namespace ConstraintViews
{
    internal class ConstraintSummaryController : DbConstraintSummaryController
    {
        protected override Guid Provider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Constants.SqlProviderId;
            }
        }
    }
}
