/*
 * Supplies the summary grid for SQL Server remote service bindings. It extends
 * AuthorizableObjectController's values and columns, ending with the principal, with the anonymous
 * flag, certificate owner name and remote service.
 */
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class SqlRemoteServiceBindingController : AuthorizableObjectController
	{
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			SqlRemoteServiceBinding binding = (SqlRemoteServiceBinding)summaryObject;
			// The three binding values are appended after the principal that the overridden
			// GetGeneralProperties adds, matching the column order below.
			ArrayList list = GetGeneralProperties(binding);
			list.Add(binding.Anonymous);
			list.Add(binding.CertificateOwnerName);
			list.Add(binding.RemoteService);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> list = base.GetPropertySchema (c);
			list.Add(new SummaryPropertyColumn(MsSqlSR.Anonymous, typeof(bool), 50));
			list.Add(new SummaryPropertyColumn(MsSqlSR.CertificateOwnerName, typeof(string), 150));
			list.Add(new SummaryPropertyColumn(MsSqlSR.RemoteService, typeof(string), 150));
			return list;
		}
	}
}
