/*
 * Gives a SQL Server search property list a minimal summary row of the object, its image and name,
 * with three columns declared in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Devart.Common;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// Summary controller for search property list.
	/// </summary>
	internal class SqlSearchPropertyListSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlSearchPropertyList propertyList = (SqlSearchPropertyList)c;
			// Only the name is shown. No schema or principal is read from the list, so the row
			// stops at three cells.
			return new ArrayList()
				{
					propertyList,
					GetImage(propertyList),
					propertyList.Name
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// The trailing comma after the last column is allowed by C# and adds no entry, so the
			// schema still has three columns.
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
				};
		}
	}
}
