/*
 * Binds the shared parameter summary controller of the same name to the SQL Server provider
 * identifier.
 */
using System;
using Devart.Shell;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.SummaryControllers;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class DbParameterSummaryController: Devart.SytaTor.SummaryControllers.DbParameterSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}
	}
}
