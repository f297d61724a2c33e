/*
 * Marks a class for MEF export under the IAnalyticsEventSource contract type.
 */
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	public sealed class AnalyticsEventSourceAttribute : ExportAttribute
	{
		public AnalyticsEventSourceAttribute() : base(typeof(IAnalyticsEventSource))
		{
		}
	}
}
