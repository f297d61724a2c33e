/*
 * Supplies the summary grid for SQL Server message types. It extends AuthorizableObjectController,
 * whose row and schema already end with the principal name, with validation and the XML schema
 * collection's schema and name.
 */
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class SqlMessageTypeController : AuthorizableObjectController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlMessageType sqlMessageType = (SqlMessageType)summaryObject;
			// Through the virtual call, this list already holds the object, image, name and
			// principal, so the three message type values start after the principal column.
			ArrayList list = GetGeneralProperties(sqlMessageType);
			list.Add(sqlMessageType.Validation);
			list.Add(sqlMessageType.XmlSchemaCollectionSchemaName);
			list.Add(sqlMessageType.XmlSchemaCollectionName);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> list = base.GetPropertySchema (c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.Validation, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.XmlSchemaCollectionSchemaName, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.XmlSchemaCollectionName, typeof(string), 150));
			return list;
		}
	}
}
