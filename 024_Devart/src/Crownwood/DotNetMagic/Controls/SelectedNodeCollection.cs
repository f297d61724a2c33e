using System;
using System.Collections;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
    /// Collection of selected nodes.
    /// </summary>
    public class SelectedNodeCollection : Crownwood.DotNetMagic.Common.CollectionWithEvents
    {
		/// <summary>
		/// This holds a snapshot of the hashtable's keys. Their order follows hashtable
		/// enumeration, not the order in which nodes were selected.
		/// </summary>
		internal SelectedNodeCollection(Hashtable selected) 
		{
			foreach(Node node in selected.Keys) 
			{
				List.Add(node);
			}
		}

		/// <summary>
		/// Determines whether a node is in the collection.
		/// </summary>
		/// <param name="value">Node to locate in the collection.</param>
		/// <returns>true is found; otherwise false.</returns>
		public bool Contains(Node value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Gets a specified node in the collection.
		/// </summary>
		public Node this[int index]
		{
			get
			{
				// A non-Node entry yields null. An index outside 0 to Count-1 throws.
				return (List[index] as Node);
			}
		}

		/// <summary>
		/// Gets index of particular node in collection.
		/// </summary>
		/// <param name="value">Node instance to check for.</param>
		/// <returns>Index of node; otherwise -1.</returns>
		public int IndexOf(Node value) 
		{
			// Returns -1 when the node is not selected.
			return List.IndexOf(value);
		}
	}
}
