/*
 * Persisted settings for the data window feature: paging, cached updates, card view, auto search
 * and observer mode. PageLength starts at 1000; every flag defaults to false.
 */
using System.ComponentModel;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor
{
	[OptionGroup(Name = "DataWindow", Feature = "DataWindow")]
	internal sealed class DataWindowOptionGroup : OptionGroup
	{
		[DefaultValue(false), Persistent]
		public bool PaginalMode;

		[Persistent, DefaultValue(1000)]
		public int PageLength = 1000;

		[Persistent, DefaultValue(false)]
		public bool CachedUpdates;

		[DefaultValue(false), Persistent]
		public bool CardViewMode;

		[Persistent, DefaultValue(false)]
		public bool AutoSearchMode;

		[DefaultValue(false), Persistent]
		public bool ObserverMode;
	}
}
