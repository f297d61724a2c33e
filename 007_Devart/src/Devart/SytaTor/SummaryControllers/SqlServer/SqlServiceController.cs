/*
 * Supplies the summary grid for SQL Server services. It extends AuthorizableObjectController's
 * values and columns, which end with the principal, with the schema and name of the service's
 * queue.
 */
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class SqlServiceController : AuthorizableObjectController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlService service = (SqlService)summaryObject;
			ArrayList list = GetGeneralProperties(service);
			// Queue schema comes before queue name here and in the schema, which keeps the two
			// string columns paired.
			list.Add(service.QueueSchema);
			list.Add(service.QueueName);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> list = base.GetPropertySchema (c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.QueueSchema, typeof(string), 200));
			list.Add(new SummaryPropertyColumn(MsSqlSR.QueueName, typeof(string), 200));
			return list;
		}
	}
}
