/*
 * A text marker tag for debugger highlighting. The constructor turns a TextMarkerType into the
 * name of one of the MarkerFormatDefinition formats, and the editor uses that format to style the
 * tagged span.
 */
using System;
using Devart.Shell;
using Microsoft.VisualStudio.Text;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Microsoft.VisualStudio.Text.Tagging;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
	public class DebuggerHighlightMarkerTag : TextMarkerTag
	{
		public DebuggerHighlightMarkerTag(TextMarkerType type)
			: base(GetMarkerFormatName(type))
		{
		}

		private static string GetMarkerFormatName(TextMarkerType type)
		{
			string result;
			// The names must equal the formats' Name attributes. Warning and error breakpoints
			// share the plain breakpoint format, and only their glyphs differ. Any other type
			// throws ArgumentOutOfRangeException.
			switch (type)
			{
				case TextMarkerType.TopStackFrame:
					result = "MarkerFormatDefinition/TopStackFrame";
					break;
				case TextMarkerType.CurrentStackFrame:
					result = "MarkerFormatDefinition/CurrentStackFrame";
					break;
				case TextMarkerType.Breakpoint:
				case TextMarkerType.WarningBreakpoint:
				case TextMarkerType.ErrorBreakpoint:
					result = "MarkerFormatDefinition/Breakpoint";
					break;
				case TextMarkerType.DisabledBreakpoint:
					result = "MarkerFormatDefinition/DisabledBreakpoint";
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
			return result;
		}
	}
}
