/*
 * Defines the "MarkerFormatDefinition/Breakpoint" marker, which DebuggerHighlightMarkerTag uses
 * for enabled, warning and error breakpoints, with a maroon background at z-order 4.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Classification
{
	[Name("MarkerFormatDefinition/Breakpoint"), UserVisible(true)]
	public class BreakpointMarkerFormatDefinition : MarkerFormatDefinition
	{
		/// <summary>
		/// Must match the Name attribute, because marker tags look the format up by this string.
		/// </summary>
		public const string Name = "MarkerFormatDefinition/Breakpoint";

		public BreakpointMarkerFormatDefinition()
		{
			base.BackgroundColor = Colors.Maroon;
			base.DisplayName = "Breakpoint";
			base.ZOrder = 4;
		}
	}
}
