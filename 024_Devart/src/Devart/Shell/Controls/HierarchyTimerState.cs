/*
 * A plain value pairing a string key with a hierarchy reference; Empty has an empty key and no
 * hierarchy.
 */
namespace Devart.Shell.Controls
{
	internal struct HierarchyTimerState
	{
		public static readonly HierarchyTimerState Empty = new HierarchyTimerState(string.Empty, null);

		public string Key;
		public Devart.Shell.IHierarchy Hierarchy;

		public HierarchyTimerState(string key, Devart.Shell.IHierarchy hierarchy)
		{
			Key = key;
			Hierarchy = hierarchy;
		}
	}
}
