/*
 * Supplies the summary grid for SQL Server broker priorities. It extends the general values and
 * columns from DbObjectSqlController with contract name, local service name, priority level and
 * remote service name, in the same order in both methods.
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
	internal class SqlBrokerPriorityController : DbObjectSqlController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlBrokerPriority broker = (SqlBrokerPriority)summaryObject;
			// Starts from the object, image and name values, so the four broker fields follow them
			// and match the columns appended after the base schema.
			ArrayList languageItems = GetGeneralProperties(broker);
			languageItems.Add(broker.ContractName);
			languageItems.Add(broker.LocalServiceName);
			languageItems.Add(broker.PriorityLevel);
			languageItems.Add(broker.RemoteServiceName);
			return languageItems.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> list = base.GetPropertySchema(c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.ContractName, typeof(string), 100));
			list.Add(new SummaryPropertyColumn(MsSqlSR.LocalServiceName, typeof(string), 100));
			list.Add(new SummaryPropertyColumn(MsSqlSR.PriorityLevel, typeof(Int32), 100));
			list.Add(new SummaryPropertyColumn(MsSqlSR.RemoteServiceName, typeof(string), 200));
			return list;
		}
	}
}
