/*
 * Binds the shared constraint summary controller to the SQL Server provider identifier.
 */
using System;
using Devart.Shell;
using Devart.SytaTor.SummaryControllers;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class ConstraintController : DbConstraintSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}
	}
}
