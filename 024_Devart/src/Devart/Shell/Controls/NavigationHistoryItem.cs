/*
 * A navigation history entry that pairs a path with an IHierarchy. Empty has an empty path and a
 * null hierarchy.
 */
namespace Devart.Shell.Controls
{
	using System;

  internal struct NavigationHistoryItem
  {
    public static readonly NavigationHistoryItem Empty;

    public string path;
    public IHierarchy hierarchy;

    /// <summary>
    /// Sets Empty once, before the type's first use.
    /// </summary>
    static NavigationHistoryItem()
    {
      Empty = new NavigationHistoryItem(String.Empty, null);
    }

    public NavigationHistoryItem(string path, IHierarchy hierarchy)
    {
      this.path = path;
      this.hierarchy = hierarchy;
    }
  }
}
