using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text.Tagging;

namespace Devart.SytaTor.SqlComplete.Integration.Text.Tagging
{
	/// <summary>
	/// Outlining region tag.
	/// </summary>
	public class RegionTag: OutliningRegionTag
    {
        /// <summary>
        /// Creates the <see cref="RegionTag"/>.
        /// </summary>
        /// <param name="name">The hint text.</param>
        /// <param name="hoverText">The text content of the outlined region.</param>
        public RegionTag(string name, string hoverText) : base(false, true, name, hoverText)
        {
        }
    }

	/// <summary>
	/// Outlining region tagger provider.
	/// </summary>
    [ContentType("code")]
	[TagType(typeof(RegionTag))]
	public class RegionTaggerProvider : ITaggerProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RegionTaggerProvider"/> class.
		/// </summary>
		public RegionTaggerProvider()
		{
		}

		/// <summary>
		/// Creates an instance of the Tagger.
		/// The goal of this method is to provide tags from the given source document.
		/// It is possible that this method will be called on a non-UI thread.
		/// </summary>
		/// <typeparam name="T">The tag type the Tagger should provide.</typeparam>
		/// <param name="buffer">The document to generate tags from.</param>
		/// <returns>A new instance of the Tagger.</returns>
		public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
		{
			// The cast yields null when T is not assignable from IOutliningRegionTag, so callers
			// asking for another tag type get no tagger.
			return new RegionTagger(buffer) as ITagger<T>;
		}
	}
}
