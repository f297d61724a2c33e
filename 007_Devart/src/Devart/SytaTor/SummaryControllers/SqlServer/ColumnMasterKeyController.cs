/*
 * Supplies the summary grid for SQL Server column master keys. GetDataRow returns seven values:
 * the key object, its image, name, creation and modification dates, key store provider name and
 * key path. They match, position by position, the seven columns from GetPropertySchema.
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
	internal class ColumnMasterKeyController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlColumnMasterKey columnMasterkey = (SqlColumnMasterKey)summaryObject;
			ArrayList list = new ArrayList();
			list.Add(columnMasterkey);
			list.Add(GetImage(columnMasterkey));
			list.Add(columnMasterkey.Name);
			list.Add(columnMasterkey.CreateDate);
			list.Add(columnMasterkey.ModifyDate);
			// The key store provider and key path come last, after the dates, so they land in the
			// KeyStoreProvider and KeyPath columns. Reordering either list breaks that pairing.
			list.Add(columnMasterkey.KeyStoreProviderName);
			list.Add(columnMasterkey.KeyPath);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn(SummaryPropertyNames.SummaryObject, typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
				new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof(DateTime), 20),
				new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 20),
				new SummaryPropertyColumn(MsSqlSR.KeyStoreProvider, typeof(string), 20),
				new SummaryPropertyColumn(MsSqlSR.KeyPath, typeof(string), 20)
			};
		}
	}
}
