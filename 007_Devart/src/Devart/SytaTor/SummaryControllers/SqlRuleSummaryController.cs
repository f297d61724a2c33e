/*
 * Supplies the summary view for a SQL Server rule. The row has four cells, the rule, its image,
 * name and schema, matched by position to the four columns declared in GetPropertySchema.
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
	/// Summary view for rule.
	/// </summary>
	internal class SqlRuleSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlRule rule = (SqlRule)c;
			// The first cell carries the rule object itself, typed as ISummaryObject in the
			// schema. It comes ahead of the icon, name and schema cells.
			return new ArrayList()
				{
					rule,
					GetImage(rule),
					rule.Name,
					rule.SchemaName
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Schema, typeof(string), 200)
				};
		}
	}
}
