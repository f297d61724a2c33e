/*
 * Supplies a new DebuggerGlyphFactory for the glyph margin of each SQL text view, for
 * DebuggerGlyphTag tags, ordered after the "VsTextMarker" provider.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Editor
{
	[Name("DebuggerGlyph"), ContentType("sql"), Order(After = "VsTextMarker"), TagType(typeof(DebuggerGlyphTag))]
	public class DebuggerGlyphFactoryProvider : IGlyphFactoryProvider
	{
		public IGlyphFactory GetGlyphFactory(IWpfTextView view, IWpfTextViewMargin margin)
		{
			return new DebuggerGlyphFactory();
		}
	}
}
