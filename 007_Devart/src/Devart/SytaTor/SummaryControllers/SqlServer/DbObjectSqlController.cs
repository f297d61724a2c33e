/*
 * Base for SQL Server object controllers. GetGeneralProperties builds the object, image and name
 * values, and GetPropertySchema appends matching image and name columns after the base columns.
 * Subclasses extend both lists in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal abstract class DbObjectSqlController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get
			{
				return Constants.SqlProviderId;
			}
		}

		/// <summary>
		/// Calls the virtual GetGeneralProperties, so an override such as
		/// AuthorizableObjectController's also shapes this default row.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject c)
		{
			return GetGeneralProperties((DbObject)c).ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> list = base.GetPropertySchema(c);
			list.Add(new SummaryPropertyColumn(null, typeof(Image), 16));
			list.Add(new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200));
			return list;
		}

		protected virtual ArrayList GetGeneralProperties(DbObject dbObj)
		{
			ArrayList list = new ArrayList();
			list.Add(dbObj);
			list.Add(GetImage(dbObj));
			list.Add(dbObj.Name);
			return list;
		}
	}
}
