/*
 * Defines the light green marker for the selected call-stack frame when it is not the top frame.
 * Its z-order of 5 is above the breakpoint markers' 4, so it is drawn over them.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Classification
{
	[Name("MarkerFormatDefinition/CurrentStackFrame"), UserVisible(true)]
	public class CurrentStackFrameMarkerFormatDefinition : MarkerFormatDefinition
	{
		public const string Name = "MarkerFormatDefinition/CurrentStackFrame";

		public CurrentStackFrameMarkerFormatDefinition()
		{
			base.BackgroundColor = Colors.LightGreen;
			base.DisplayName = "Current Stack Frame";
			base.ZOrder = 5;
		}
	}
}
