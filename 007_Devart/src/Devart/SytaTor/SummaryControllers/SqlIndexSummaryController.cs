/*
 * Supplies the SQL Server index summary view. GetDataRow fills a row whose cells follow the column
 * order in GetPropertySchema, and GetIconIndex picks an icon from the index's object type. GetText
 * returns DDL for relational indexes. An index that is not relational gets fixed values for the
 * clustered, system-named and filegroup cells, so its row still lines up with the columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Devart.Common;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Utils;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// Summary view for index.
	/// </summary>
	internal class SqlIndexSummaryController : DbIndexSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlIndex index = (SqlIndex)c;
			ArrayList result = new ArrayList();
			result.Add(index);
			result.Add(GetImage(index));
			result.Add(index.Name);
			result.Add(index.Unique);
			// Relational-only properties are read through the interfaces. A relational index that
			// is also a SqlRelationalIndex adds its system-named flag and filegroup as well.
			IRelationalIndex relational = c as IRelationalIndex;
			if (relational != null)
			{
				result.Add(relational.Clustered);
				{
					SqlRelationalIndex item = c as SqlRelationalIndex;
					if (item != null)
					{
						result.Add(item.IsSystemNamed);
						result.Add(item.Filegroup);
					}
				}
			}
			else
			{
				// These are the values for clustered, system-named and filegroup, in column order.
				result.Add(false);
				result.Add(false);
				result.Add(string.Empty);
			}
			result.Add(index.Fillfactor);
			return result.ToArray();
		}

		public override int GetIconIndex(ISummaryObject c)
		{
			IDbIndex index = (IDbIndex)c;
			// Specialized index kinds map to fixed icon indexes. Any other object type falls
			// through to the base icon.
			switch (index.ObjectType)
			{
				case "PrimaryXmlIndex":
				case "SecondaryXmlIndex":
				case "XmlIndex":
					return 2434;
				case "SpatialIndex":
					return 2433;
				case "ClusteredColumnstoreIndex":
				case "NonClusteredColumnstoreIndex":
				case "ColumnstoreIndex":
					return 2431;
				case "HashIndex":
					// A hash index is cast to IRelationalIndex here, and its primary flag chooses
					// between two icons.
					if (((IRelationalIndex)index).IsPrimary)
						return 1016;
					else
						return 2436;
			}
			return base.GetIconIndex(c);
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
				{new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 100),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Unique, typeof(bool), 70),
					new SummaryPropertyColumn(Devart.SytaTor.SqlServer.MsSqlSR.SummaryClustered, typeof(bool), 70),
					new SummaryPropertyColumn(Devart.SytaTor.SqlServer.MsSqlSR.SummarySystemNamed, typeof(bool), 70),
					new SummaryPropertyColumn(Devart.SytaTor.SqlServer.MsSqlSR.SummaryFileGroup, typeof(string), 100),
					new SummaryPropertyColumn(Devart.SytaTor.SqlServer.MsSqlSR.SummaryFillFactor, typeof(int), 70)
				};
		}

		protected override string GetText(ISummaryObject c, bool useDefault, IAsyncOperation asyncOperation, OnStartInternalOperationHandler startOperationHandler)
		{
			// A SqlRelationalIndex is first described with the caller's async operation and start
			// handler, and then its DDL is generated from its own server information. Other
			// indexes use the base text.
			SqlRelationalIndex index = c as SqlRelationalIndex;
			if (index != null)
			{
				DescribeDbObject(index, useDefault, asyncOperation, startOperationHandler);
				return index.GetIndexDdl(null, index.ServerInformation, false);
			}
			return base.GetText(c, useDefault, asyncOperation, startOperationHandler);
		}
	}
}
