/*
 * Supplies the SQL Server debugger with its GUID, the target session and the
 * SqlServerDebugSession. It refuses any non-scalar function or function that cannot launch
 * debugging, procedures that CanDebug rejects, servers below the version threshold and SQL Azure
 * servers, giving the reason in errorMessage. All other cases go to the base check.
 */
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.SqlServer;
using Devart.Shell;
using Devart.Shell.Debugger;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer.Debugging
{
	[Guid("7713B88A-DB8E-48b3-B3D1-B88E68C3AD7F")]
	[Debugger("7713B88A-DB8E-48b3-B3D1-B88E68C3AD7F", CanBreak = true)]
	internal class SqlServerDebugger : Devart.SytaTor.Debugger.Debugger
	{
		protected override ITargetSession CreateTargetSession(DebugContext context)
		{
			return new SqlDebugging.SqlDebugSession(context, base.Utils);
		}

		protected override IDebugSession CreateDebugSession(DebugContext context)
		{
			return new SqlServerDebugSession(context, base.Utils);
		}

		protected override bool IsDebugSupported(DebugContext context, out string errorMessage)
		{
			if (context.DbObject is SqlFunction sqlFunction && (!SqlObjectExtensions.IsScalar(sqlFunction) || !SqlObjectExtensions.CanLaunchDebug(sqlFunction)))
			{
				errorMessage = string.Format(CultureInfo.CurrentCulture, DebuggerSR.DebuggerError_WrongObject, sqlFunction.FullName);
				return false;
			}
			if (context.DbObject is SqlProcedure sqlProcedure && !SqlObjectExtensions.CanDebug(sqlProcedure))
			{
				errorMessage = string.Format(CultureInfo.CurrentCulture, DebuggerSR.DebuggerError_WrongObject, sqlProcedure.FullName);
				return false;
			}
			IServerInformation serverInformation = context.ConnectionSupport.ServerInformation;
			// The Azure property is read only when the server reports support for it, so servers
			// without that property pass this test.
			if (serverInformation.ServerVersionNumber < 9000000L || (serverInformation.IsPropertySupported("IsSqlAzure") && (bool)serverInformation.GetProperty("IsSqlAzure")))
			{
				errorMessage = MsSqlSR.DebuggerError_ServerVersionNotSupported;
				return false;
			}
			return base.IsDebugSupported(context, out errorMessage);
		}
	}
}
