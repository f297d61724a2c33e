/*
 * Defines the display format for text classified as "breakpoint-foreground": white text, shown as
 * "Breakpoint" in the user-visible color settings, and ordered after the "High Priority" format.
 */
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Classification
{
	[Name("breakpoint-foreground"), ClassificationType(ClassificationTypeNames = "breakpoint-foreground"), UserVisible(true), Microsoft.VisualStudio.Utilities.Order(After = "High Priority")]
	public class BreakpointClassificationFormatDefinition : ClassificationFormatDefinition
	{
		public const string Name = "breakpoint-foreground";

		public BreakpointClassificationFormatDefinition()
		{
			base.DisplayName = "Breakpoint";
			base.ForegroundColor = Colors.White;
		}
	}
}
