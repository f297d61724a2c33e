/*
 * Builds one grid row and its matching column schema for a SQL Server function in the summary
 * view. GetDataRow and GetPropertySchema must stay in step, because the nth value of a row fills
 * the nth column. Both therefore start with the object itself and its image, then the name,
 * schema, principal, function type, the two dates and the encrypted flag.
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
	/// Summary view for function.
	/// </summary>
	internal class SqlFunctionSummaryController : DbStoredProcedureSummaryController
	{
		/// <summary>
		/// Names the SQL Server provider as the one this controller serves.
		/// </summary>
		protected override System.Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlFunction function = (SqlFunction)c;
			ArrayList result = new ArrayList();
			result.Add(function);
			result.Add(GetImage(function));
			result.Add(function.Name);
			result.Add(function.SchemaName);
			result.Add(function.PrincipalName);
			// The two-letter function type code is turned into a localized label. A code not
			// listed below leaves type null, so the cell stays empty rather than showing the raw
			// code, and the row keeps its length.
			string type = null;
			switch (function.FunctionType)
			{
				case "AF":
					type = Devart.Shell.GlossaryRes.AggregateFunctionAF;
					break;
				case "FN":
					type = Devart.Shell.GlossaryRes.ScalarFunctionFN;
					break;
				case "FS":
					type = Devart.Shell.GlossaryRes.AssemblyScalarFunctionFS;
					break;
				case "FT":
					type = Devart.Shell.GlossaryRes.AssemblyTableValuedFunctionFT;
					break;
				case "IF":
					type = Devart.Shell.GlossaryRes.InlineTableValuedFunctionIF;
					break;
				case "TF":
					type = Devart.Shell.GlossaryRes.TableValuedFunctionTF;
					break;
			}
			result.Add(type);
			result.Add(function.CreateDate);
			result.Add(function.ModifyDate);
			result.Add(function.IsEncrypted);
			return result.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// Nine columns, one for each value GetDataRow adds. The first column holds the summary
			// object and is declared without a width. The image column has no caption.
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Schema, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.FunctionType, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof(DateTime), 70),
					new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 70),
					new SummaryPropertyColumn(MsSqlSR.Encrypted, typeof(bool), 70)
				};
		}
	}
}
