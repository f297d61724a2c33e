/*
 * Provides the summary row and columns for a SQL Server partition function. GetDataRow lists the
 * function, its image, name, section count, right-boundary flag, input type name and collation in
 * the same order that GetPropertySchema declares the columns.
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
	/// Summary view for partition function.
	/// </summary>
	internal class SqlPartitionFunctionSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlPartitionFunction function = (SqlPartitionFunction)c;
			// The input type adds only its Name, which is why its column is declared as string.
			return new ArrayList(13)
				{
					function,
					GetImage(function),
					function.Name,
					function.SectionsCount,
					function.IsRightBoundary,
					function.InputType.Name,
					function.Collation
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// Seven columns match the seven row values by position. Reordering one list without
			// the other would put values under the wrong headings.
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.SectionsCount, typeof(int), 10),
					new SummaryPropertyColumn(MsSqlSR.IsRightBoundary, typeof(bool), 10),
					new SummaryPropertyColumn(MsSqlSR.InputType, typeof(string), 100),
					new SummaryPropertyColumn(SR.Collation, typeof(string), 100),
				};
		}
	}
}
