/*
 * Defines the yellow marker for the statement of the first, top frame in the call stack, at
 * z-order 5 so it is drawn above the breakpoint markers.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Classification
{
	[Name("MarkerFormatDefinition/TopStackFrame"), UserVisible(true)]
	public class TopStackFrameMarkerFormatDefinition : MarkerFormatDefinition
	{
		public const string Name = "MarkerFormatDefinition/TopStackFrame";

		public TopStackFrameMarkerFormatDefinition()
		{
			base.BackgroundColor = Colors.Yellow;
			base.DisplayName = "Top Stack Frame";
			base.ZOrder = 5;
		}
	}
}
