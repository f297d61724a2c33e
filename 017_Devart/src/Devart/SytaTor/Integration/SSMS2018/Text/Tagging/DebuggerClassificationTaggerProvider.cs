/*
 * Creates a DebuggerClassificationTagger for views showing "sql" content, as declared by the
 * content-type and tag-type attributes.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
    [ContentType("sql")]
    [TagType(typeof(DebuggerClassificationTag))]
    public class DebuggerClassificationTaggerProvider : IViewTaggerProvider
    {
        public ITagger<T> CreateTagger<T>(ITextView textView, ITextBuffer buffer) where T : ITag
        {
            // Only the view's own top-level buffer is tagged; any other buffer in the view gets
            // null.
            if (textView.TextBuffer != buffer)
            {
                return null;
            }

            return new DebuggerClassificationTagger(textView, buffer) as ITagger<T>;
        }
    }
}
