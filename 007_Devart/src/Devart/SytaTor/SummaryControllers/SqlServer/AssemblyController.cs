/*
 * Supplies the summary grid for SQL Server assemblies. GetPropertySchema declares seven columns,
 * and GetDataRow fills a row whose values line up with them by position, starting with the
 * assembly object itself and its image. The two methods work as a pair, so adding, removing or
 * reordering a value in one needs the matching change in the other.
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
	internal class AssemblyController : DbObjectSummaryController
	{
		public AssemblyController () : base() { }

		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlAssembly assembly = (SqlAssembly)summaryObject;
			ArrayList list = new ArrayList();
			list.Add(assembly);
			list.Add(GetImage(assembly));
			list.Add(assembly.Name);
			list.Add(assembly.PrincipalName);
			list.Add(assembly.Visible);
			string permissionSet = string.Empty;
			// Maps the permission enum to its display text. A value that matches none of the three
			// cases leaves the column as an empty string instead of throwing.
			switch (assembly.Permission)
			{
				case SytaTor.AssemblyPermission.External_Access:
				permissionSet = "EXTERNAL_ACCESS";
				break;
				case SytaTor.AssemblyPermission.Safe_Access:
					permissionSet = "SAFE_ACCESS";
					break;
				case SytaTor.AssemblyPermission.Unsafe_Access:
					permissionSet = "UNSAFE_ACCESS ";
					break;
			}
			list.Add(permissionSet);
			list.Add(assembly.ModifyDate);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn(SummaryPropertyNames.SummaryObject, typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
				new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
				new SummaryPropertyColumn(MsSqlSR.AssemblyVisible, typeof(bool), 70),
				new SummaryPropertyColumn(MsSqlSR.AssemblyPermission, typeof(string), 100),    
				new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof(DateTime), 70)
			};
		}
	}
}
