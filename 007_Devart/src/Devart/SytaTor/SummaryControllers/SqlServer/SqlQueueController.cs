/*
 * Supplies the summary grid for SQL Server queues. It extends AuthorizableObjectController's
 * values and columns, which end with the principal, with eleven queue properties: activation,
 * poison message handling, execution context, filegroup, reader limit, activation procedure
 * location, retention, status and modification date.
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
	internal class SqlQueueController : AuthorizableObjectController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlQueue queue = (SqlQueue)summaryObject;
			ArrayList list = GetGeneralProperties(queue);
			list.Add(queue.ActivationStatus);
			list.Add(queue.PoisonMessageHandling);
			list.Add(queue.ExecuteAsClause);
			list.Add(queue.Filegroup);
			list.Add(queue.MaxReaders);
			// The activation procedure is split across three values, database, schema and name,
			// and each has its own column in the same order.
			list.Add(queue.ProcedureDatabase);
			list.Add(queue.ProcedureSchema);
			list.Add(queue.ProcedureName);
			list.Add(queue.Retention);
			list.Add(queue.Status);
			list.Add(queue.ModifyDate);

			
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// Each Add here pairs with the Add at the same position in GetDataRow. Inserting a
			// column in one method without the other shifts every later value into the wrong
			// column.
			IList<SummaryPropertyColumn> list = base.GetPropertySchema (c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.ActivationStatus, typeof(bool), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.PoisonMessageHandling, typeof(bool), 200));
			list.Add(new SummaryPropertyColumn(MsSqlSR.ExecuteContext, typeof(string), 200));
			list.Add(new SummaryPropertyColumn(MsSqlSR.Filegroup, typeof(string), 100));
			list.Add(new SummaryPropertyColumn(MsSqlSR.MaxQueueReaders, typeof(int), 100));
			list.Add(new SummaryPropertyColumn(MsSqlSR.ProcedureDatabase, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.ProcedureSchema, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.ProcedureName, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.Retention, typeof(bool), 50));
			list.Add(new SummaryPropertyColumn(GlossaryRes.Status, typeof(bool), 50));
			list.Add(new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 70));
			return list;
		}
	}
}
