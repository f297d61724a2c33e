/*
 * Adds no members to ClassificationTag; only its own type sets its instances apart from other
 * classification tags.
 */
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Tagging;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Tagging
{
    public class DebuggerClassificationTag : ClassificationTag
    {
        public DebuggerClassificationTag(IClassificationType type) : base(type)
        {
        }
    }
}
