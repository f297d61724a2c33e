/*
 * Creates a DebuggerGlyphMouseProcessor bound to the text view of each SQL view host's glyph
 * margin. It is registered under the same name, content type and tag type as the glyph factory
 * provider.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Editor
{
	[Name("DebuggerGlyph"), ContentType("sql"), Order(After = "VsTextMarker"), TagType(typeof(DebuggerGlyphTag))]
	public class DebuggerGlyphMouseProcessorProvider : IGlyphMouseProcessorProvider
	{
		public IMouseProcessor GetAssociatedMouseProcessor(IWpfTextViewHost wpfTextViewHost, IWpfTextViewMargin margin)
		{
			return new DebuggerGlyphMouseProcessor(wpfTextViewHost.TextView);
		}
	}
}
