/*
 * Defines the outlining tag used for regions and a tagger provider creating a RegionTagger for
 * buffers of content type "code".
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Devart.SytaTor.SqlComplete.Integration.Text.Tagging
{
    public class RegionTag : OutliningRegionTag
    {
        /// <summary>
        /// Regions start expanded and are marked as implementation; the first argument becomes the
        /// collapsed form, the second the hover hint.
        /// </summary>
        public RegionTag(string name, string hoverText) : base(false, true, name, hoverText)
        {
            
        }
    }

    [TagType(typeof(RegionTag))]
    [ContentType("code")]
    public class RegionTaggerProvider : ITaggerProvider
    {
        public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
        {
            return new Devart.SytaTor.Integration.Internal.RegionTagger(buffer) as ITagger<T>;
        }
    }
}
