/*
 * Builds the summary-grid row and column schema for a SQL Server security policy. The row holds
 * the object, its icon, its name and three flags: enabled, not for replication and schema bound.
 * The six row values pair by position with the six columns, so both lists must change together to
 * keep each value under its header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace SecurityPolicyViews
{
    internal class SecurityPolicySummaryController : DbObjectSummaryController
    {
        protected override Guid Provider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Constants.SqlProviderId;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object[] GetDataRow(ISummaryObject @object)
        {
            // The direct cast throws InvalidCastException for any summary object that is not a
            // SqlSecurityPolicy.
            SqlSecurityPolicy sqlSecurityPolicy = (SqlSecurityPolicy)@object;
            return new ArrayList
            {
                sqlSecurityPolicy,
                base.GetImage(sqlSecurityPolicy),
                sqlSecurityPolicy.Name,
                sqlSecurityPolicy.IsEnabled,
                sqlSecurityPolicy.IsNotForReplication,
                sqlSecurityPolicy.IsSchemaBound
            }.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject @object)
        {
            return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
				new SummaryPropertyColumn(GlossaryRes.Enabled, typeof(bool), 20),
				new SummaryPropertyColumn(MsSqlSR.NotForReplication, typeof(bool), 20),
				new SummaryPropertyColumn(MsSqlSR.SchemaBound, typeof(bool), 20)
			};
        }
    }
}
