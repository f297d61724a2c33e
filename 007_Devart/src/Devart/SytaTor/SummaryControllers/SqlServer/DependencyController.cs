/*
 * Binds the shared dependency summary controller to the SQL Server provider identifier.
 */
using System;
using Devart.Shell;
using Devart.SytaTor.SummaryControllers;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class DependencyController : DbDependencySummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}
	}
}
