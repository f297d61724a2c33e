/*
 * Supplies the outlining tag type and the tagger factory that creates AdornmentBaseTagger for
 * buffers with "code" content.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Shell;
using Devart.Shell;
using QWhale.Syntax;
using Devart.SytaTor.Integration.Text.Tagging;
using Devart.SytaTor.Integration.SSMS2018;

namespace Devart.SytaTor.SqlComplete.Integration.Text.Tagging {
#pragma warning disable 618
    /// <summary>
    /// Tags are expanded by default and marked as implementation. The first argument becomes the
    /// collapsed text and the second becomes the tooltip.
    /// </summary>
    public class RegionTag : OutliningRegionTag {
        public RegionTag(string name, string hoverText) :
            base(false, true, name, hoverText) { }
    }
#pragma warning restore 618

    [TagType(typeof(RegionTag))]
    [ContentType("code")]
    public class RegionTaggerProvider : ITaggerProvider {
        /// <summary>
        /// Covariance of ITagger lets the cast succeed for outlining tag types; for other T it
        /// yields null.
        /// </summary>
        public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag {
            return new AdornmentBaseTagger(buffer) as ITagger<T>;
        }
    }
#pragma warning restore 612
}
