/*
 * Creates a DebuggerGlyphTagger for any "sql" buffer. There is no buffer check, and the result is
 * null when T does not match the tag type.
 */
using Devart.SytaTor.Integration.SSMS2018.Text.Editor;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
    [ContentType("sql")]
    [TagType(typeof(DebuggerGlyphTag))]
    public class DebuggerGlyphTaggerProvider : ITaggerProvider
    {
        public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
        {
            return new DebuggerGlyphTagger(buffer) as ITagger<T>;
        }
    }
}
