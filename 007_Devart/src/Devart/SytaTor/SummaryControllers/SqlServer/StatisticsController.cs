/*
 * Supplies the summary grid for SQL Server statistics. GetDataRow returns the statistics object,
 * its image, its name and the NORECOMPUTE flag, matching by position the four columns from
 * GetPropertySchema.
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
	internal class StatisticsController : DbObjectSummaryController
	{
		public StatisticsController() 
		{
		}
        
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlStatistics statistics = (SqlStatistics)summaryObject;
			ArrayList list = new ArrayList();
			list.Add(statistics);
			list.Add(GetImage(statistics));
			list.Add(statistics.Name);
			list.Add(statistics.IsNorecompute);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// Unlike the other headers here, the NORECOMPUTE column title is a literal, not a
			// resource string, so it shows the same text whatever the UI language.
			return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn(SummaryPropertyNames.SummaryObject, typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name ,typeof(string), 100),
				new SummaryPropertyColumn("NORECOMPUTE" ,typeof(bool), 70)
			};
		}
	}
}
