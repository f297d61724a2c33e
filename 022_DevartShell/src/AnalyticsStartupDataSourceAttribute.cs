/*
 * Marks a class for MEF export under the IAnalyticsDataSource contract type.
 */
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	public sealed class AnalyticsStartupDataSourceAttribute : ExportAttribute
	{
		public AnalyticsStartupDataSourceAttribute() : base(typeof(IAnalyticsDataSource))
		{
		}
	}
}
