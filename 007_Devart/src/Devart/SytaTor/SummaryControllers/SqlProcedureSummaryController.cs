/*
 * Builds the SQL Server stored procedure row for the summary view. It holds the procedure, its
 * image, name, schema, principal, modification date and encrypted flag, each matching by position
 * a column declared in GetPropertySchema.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using Devart.Common;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// Summary view for stored procedure.
	/// </summary>
	internal class SqlProcedureSummaryController : DbStoredProcedureSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlProcedure sproc = (SqlProcedure)c;
			// Unlike the function summary, this row has no creation date or type cell, so it has
			// seven cells.
			return new ArrayList()
				{
					sproc,
					GetImage(sproc),
					sproc.Name,
					sproc.SchemaName,
					sproc.PrincipalName,
					sproc.ModifyDate,
					sproc.IsEncrypted
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// The modification date uses a DateTime column and the encrypted flag a bool column.
			// These match the raw values GetDataRow adds, which are not formatted.
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Schema, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 70),
					new SummaryPropertyColumn(MsSqlSR.Encrypted, typeof(bool), 70)
				};
		}
	}
}
