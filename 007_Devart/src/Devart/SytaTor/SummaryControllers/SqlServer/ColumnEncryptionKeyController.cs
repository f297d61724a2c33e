/*
 * Supplies the summary grid for SQL Server column encryption keys. GetDataRow returns the key
 * object, its image, name, creation date and modification date, in the same order as the five
 * columns GetPropertySchema declares.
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
	internal class ColumnEncryptionKeyController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			// The cast needs a SqlColumnEncryptionKey. Any other summary object throws
			// InvalidCastException.
			SqlColumnEncryptionKey columnEncryptionKey = (SqlColumnEncryptionKey)summaryObject;
			ArrayList list = new ArrayList();
			list.Add(columnEncryptionKey);
			list.Add(GetImage(columnEncryptionKey));
			list.Add(columnEncryptionKey.Name);
			list.Add(columnEncryptionKey.CreateDate);
			list.Add(columnEncryptionKey.ModifyDate);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// Both date columns use a width of 20, narrower than the 70 that several other
			// controllers here give their date columns.
			return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn(SummaryPropertyNames.SummaryObject, typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
				new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof(DateTime), 20),
				new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 20),
			};
		}
	}
}
