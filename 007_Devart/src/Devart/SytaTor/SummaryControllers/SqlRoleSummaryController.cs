/*
 * Shows SQL Server database roles in the summary view and places each role under the right parent.
 * GetDataRow and GetPropertySchema pair the name, principal and default schema by position.
 * GetParent picks either the application-role collection or the ordinary role collection of the
 * role's database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Devart.Common;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.Security.Sql;
using Devart.SytaTor.SqlServer;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// Summary view for database role.
	/// </summary>
	internal class SqlRoleSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlRole role = (SqlRole)c;
			return new ArrayList()
				{
					role,
					GetImage(role),
					role.Name,
					role.PrincipalName,
					role.DefaultSchema,
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			// Five columns for the five row values, in the same order.
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(Devart.Shell.GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.DefaultSchemaName, typeof(string), 100)
				};
		}

		public override ISummaryObject GetParent(ISummaryObject c)
		{
			// The role's database is cast to SqlDatabase. IsApplicationRole then decides which of
			// its two collections is returned as the parent.
			SqlRole role = (SqlRole)c;
			SqlDatabase database = role.Database as SqlDatabase;
			return role.IsApplicationRole ? database.ApplicationRoles : database.Roles;
		}
	}
}
