/*
 * Describes a SQL Server partition scheme in the summary view. The row holds the scheme, its
 * image, name, partition function name, all-partitions value, user-filegroup flag and default
 * flag, and GetPropertySchema declares a column schema of the same length and order.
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
	/// Summary view for partition scheme.
	/// </summary>
	internal class SqlPartitionSchemeSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlPartitionScheme scheme = (SqlPartitionScheme)c;
			// The row refers to the partition function only by name. The all-partitions value is
			// shown in a string-typed column.
			return new ArrayList(9)
				{
					scheme,
					GetImage(scheme),
					scheme.Name,
					scheme.PartitionFunctionName,
					scheme.AllPartitions,
					scheme.HasUserFileGroup,
					scheme.IsDefault
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// Seven column entries match the seven row values by position, so a change to one list
			// needs the same change in the other.
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.PartitionFunctionName, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.AllPartitions, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.HasUserFileGroup, typeof(bool), 10),
					new SummaryPropertyColumn(SR.IsDefault, typeof(bool), 10),
				};
		}
	}
}
