/*
 * A glyph tag that carries only the TextMarkerType, which DebuggerGlyphFactory uses to choose an
 * image.
 */
using Devart.Shell;
using Microsoft.VisualStudio.Text.Editor;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Editor
{
	public class DebuggerGlyphTag : IGlyphTag
	{
		public readonly TextMarkerType Type;

		public DebuggerGlyphTag(TextMarkerType type)
		{
			Type = type;
		}
	}
}
