/*
 * Supplies the summary grid for SQL Server routes. It extends AuthorizableObjectController's
 * values and columns with service name, broker instance, lifetime, address, mirror address and
 * out-of-date flag, added in the same order in both methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class SqlRouteController : AuthorizableObjectController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlRoute route = (SqlRoute)summaryObject;
			ArrayList list = GetGeneralProperties(route);
			list.Add(route.ServiceName);
			list.Add(route.BrokerInstance);
			// The six route values follow the object, image, name and principal. LifeTime is the
			// third of them and pairs with the DateTime column declared third below.
			list.Add(route.LifeTime);
			list.Add(route.Address);
			list.Add(route.MirrorAddress);
			list.Add(route.IsOutOfDate);

			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> list = base.GetPropertySchema (c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.ServiceName, typeof(string), 200));
			list.Add(new SummaryPropertyColumn(MsSqlSR.BrokerInstance, typeof(string), 200));
			list.Add(new SummaryPropertyColumn(MsSqlSR.LifeTime, typeof(DateTime), 70));
			list.Add(new SummaryPropertyColumn(MsSqlSR.Address, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.MirrorAddress, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.OutOfDate, typeof(bool), 70));
			return list;
		}
	}
}
