/*
 * Extends the general-properties summary for a SQL Server route with six route-specific values and
 * six matching columns. GetDataRow appends to the list returned by GetGeneralProperties, and
 * GetPropertySchema appends to the base schema. The grid therefore lines up only if the base row
 * and the base schema have the same length and order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;

namespace RouteViews
{
    internal class RouteSummaryController : DAPuGVhFbLgVFKrGBG.GeneralPropertiesSummaryController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object[] GetDataRow(ISummaryObject @object)
        {
            SqlRoute sqlRoute = (SqlRoute)@object;
            ArrayList list = GetGeneralProperties(sqlRoute);
            // These six values are added in the same order as the columns in GetPropertySchema, so
            // the two orders must change together or cells shift into the wrong columns.
            list.Add(sqlRoute.ServiceName);
            list.Add(sqlRoute.BrokerInstance);
            list.Add(sqlRoute.LifeTime);
            list.Add(sqlRoute.Address);
            list.Add(sqlRoute.MirrorAddress);
            list.Add(sqlRoute.IsOutOfDate);
            return list.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject @object)
        {
            // The returned list must accept Add; a fixed-size or read-only IList would throw here.
            IList<SummaryPropertyColumn> columns = base.GetPropertySchema(@object);
			columns.Add(new SummaryPropertyColumn(MsSqlSR.ServiceName, typeof(string), 200));
			columns.Add(new SummaryPropertyColumn(MsSqlSR.BrokerInstance, typeof(string), 200));
			columns.Add(new SummaryPropertyColumn(MsSqlSR.LifeTime, typeof(DateTime), 70));
			columns.Add(new SummaryPropertyColumn(MsSqlSR.Address, typeof(string), 150));
			columns.Add(new SummaryPropertyColumn(MsSqlSR.MirrorAddress, typeof(string), 150));
			columns.Add(new SummaryPropertyColumn(MsSqlSR.OutOfDate, typeof(bool), 70));
            return columns;
        }
    }
}
