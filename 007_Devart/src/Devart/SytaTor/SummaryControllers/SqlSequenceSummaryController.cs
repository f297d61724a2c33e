/*
 * Produces the summary row and columns for a SQL Server sequence. The row starts with identity
 * data (name, schema, principal) and then gives the current value, start, increment, bounds, cycle
 * and cache settings. GetDataRow and GetPropertySchema each list thirteen entries in the same
 * order, so a new property must be added at the same position in both.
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
	/// Summary view for sequence.
	/// </summary>
	internal class SqlSequenceSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlSequence sequence = (SqlSequence)c;
			// Values are added as read from the sequence, with no conversion. The column types
			// declared below describe them.
			return new ArrayList()
				{
					sequence,
					GetImage(sequence),
					sequence.Name,
					sequence.SchemaName,
					sequence.PrincipalName,
					sequence.CurrentValue,
					sequence.StartWith,
					sequence.IncrementBy,
					sequence.MinValue,
					sequence.MaxValue,
					sequence.IsCycle,
					sequence.IsCached,
					sequence.Cache,
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// The current, start and increment columns are long, while minimum and maximum are
			// decimal. IsCached fills a bool column and Cache, the cache size, an int column.
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Schema, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.SequenceCurrentValue, typeof(long), 200),
					new SummaryPropertyColumn(DbStringsRes.InitialValue, typeof(long), 200),
					new SummaryPropertyColumn(DbStringsRes.Increment, typeof(long), 200),
					new SummaryPropertyColumn(DbStringsRes.MinValue, typeof(decimal), 200),
					new SummaryPropertyColumn(DbStringsRes.MaxValue, typeof(decimal), 200),
					new SummaryPropertyColumn(DbStringsRes.Cycle, typeof(bool), 70),
					new SummaryPropertyColumn(DbStringsRes.Cache, typeof(bool), 70),
					new SummaryPropertyColumn(DbStringsRes.CacheSize, typeof(int), 200)
				};
		}
	}
}
