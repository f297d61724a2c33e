/*
 * Creates a DebuggerHighlightMarkerTagger for each SQL view and buffer. If T does not match the
 * tagger, the as cast gives null and no tagger is supplied.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
	[TagType(typeof(DebuggerHighlightMarkerTag)), ContentType("sql")]
	public class DebuggerHighlightMarkerTaggerProvider : IViewTaggerProvider
	{
		public ITagger<T> CreateTagger<T>(ITextView textView, ITextBuffer buffer) where T : ITag
		{
			return new DebuggerHighlightMarkerTagger(textView, buffer) as ITagger<T>;
		}
	}
}
