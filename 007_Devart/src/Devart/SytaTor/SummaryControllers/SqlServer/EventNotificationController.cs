/*
 * Supplies the summary grid for SQL Server event notifications. It extends the general object
 * values and columns from DbObjectSqlController with broker instance, scope, fan-in, modification
 * date and target service, kept in the same order in both methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class EventNotificationController : DbObjectSqlController
	{
		protected override Guid Provider
		{
			get
			{
				return Constants.SqlProviderId;
			}
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlEventNotification eventNotification = (SqlEventNotification)summaryObject;
			ArrayList list = GetGeneralProperties(eventNotification);
			list.Add(eventNotification.BrokerInstanceSpecifier);
			// The scope is turned into its enum name text because its column is declared as a
			// string.
			list.Add(eventNotification.EventNotificationScope.ToString());
			list.Add(eventNotification.FanIn);
			list.Add(eventNotification.ModifyDate);
			list.Add(eventNotification.TargetService);

			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// The base schema comes first, so the five new columns follow the image and name
			// columns. This mirrors the row that GetGeneralProperties starts.
			IList<SummaryPropertyColumn> list = base.GetPropertySchema (c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.BrokerInstance, typeof(string), 200));
			list.Add(new SummaryPropertyColumn(MsSqlSR.EventNotificationScope, typeof(string), 200));
			list.Add(new SummaryPropertyColumn(MsSqlSR.FanIn, typeof(bool), 70));
			list.Add(new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 70));			
			list.Add(new SummaryPropertyColumn(MsSqlSR.TargetService, typeof(string), 150));			
			return list;
		}
	}
}
