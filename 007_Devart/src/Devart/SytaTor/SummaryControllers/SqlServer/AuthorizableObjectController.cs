/*
 * Base for SQL Server controllers of objects that have an owning principal. It appends the
 * principal name to the general row values and a matching Principal column to the schema, so
 * subclasses get it right after the name.
 */
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class AuthorizableObjectController : DbObjectSqlController
	{
		protected override ArrayList GetGeneralProperties(DbObject dbObj)
		{
			ArrayList list = base.GetGeneralProperties(dbObj);
			IAuthorizable authorizable = (IAuthorizable)dbObj;
			list.Add(authorizable.PrincipalName);
			return list;
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> list = base.GetPropertySchema(c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100));
			return list;
		}
	}
}
