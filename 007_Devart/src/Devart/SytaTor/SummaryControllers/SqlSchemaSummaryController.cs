/*
 * Fills the summary view for a SQL Server schema with the schema object, its image, name and
 * principal name, in the order the matching columns are declared in GetPropertySchema.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Devart.Common;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// Summary view for database schema.
	/// </summary>
	internal class SqlSchemaSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlSchema item = (SqlSchema)c;
			// A schema has no schema cell of its own. The fourth cell is the principal name, shown
			// under the Principal heading.
			return new ArrayList()
				{
					item,
					GetImage(item),
					item.Name,
					item.PrincipalName
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100)
				};
		}
	}
}
