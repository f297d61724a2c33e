/*
 * Supplies the summary grid for SQL Server security policies. GetDataRow returns the policy
 * object, its image, its name and three flags (enabled, not for replication, schema bound),
 * matching by position the six columns from GetPropertySchema.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class SecurityPolicyController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlSecurityPolicy securityPolicy = (SqlSecurityPolicy)summaryObject;
			ArrayList list = new ArrayList();
			list.Add(securityPolicy);
			list.Add(GetImage(securityPolicy));
			list.Add(securityPolicy.Name);
			// The three flags go in as raw booleans in the order enabled, not for replication,
			// schema bound, which is the order of their bool columns. Swapping two would show each
			// under the other's header.
			list.Add(securityPolicy.IsEnabled);
			list.Add(securityPolicy.IsNotForReplication);
			list.Add(securityPolicy.IsSchemaBound);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn(SummaryPropertyNames.SummaryObject, typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name ,typeof(string), 200),
				new SummaryPropertyColumn(GlossaryRes.Enabled, typeof(bool), 20),
				new SummaryPropertyColumn(MsSqlSR.NotForReplication, typeof(bool), 20),
				new SummaryPropertyColumn(MsSqlSR.SchemaBound, typeof(bool), 20),
			};
		}
	}
}
