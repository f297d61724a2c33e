/*
 * Defines the marker for disabled breakpoints. It sets a maroon foreground and no background, so
 * unlike the enabled breakpoint marker it does not fill the span.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Classification
{
	[Name("MarkerFormatDefinition/DisabledBreakpoint"), UserVisible(true)]
	public class DisabledBreakpointMarkerFormatDefinition : MarkerFormatDefinition
	{
		public const string Name = "MarkerFormatDefinition/DisabledBreakpoint";

		public DisabledBreakpointMarkerFormatDefinition()
		{
			base.ForegroundColor = Colors.Maroon;
			base.DisplayName = "Breakpoint";
			base.ZOrder = 4;
		}
	}
}
