/*
 * Defines a tree source that answers child queries for a parent node: a direct list, a recursive
 * list, a single child by index or a count. It can be refreshed from a node, cleared, and changed
 * node by node. It reports node additions, moves, changes, deletions and asynchronous errors
 * through events, and it links back to the IHierarchyWindow that shows it. IsRefreshing,
 * StartRefresh, StopRefresh and the RefreshStarted, Refreshed and Canceled events make up its
 * refresh cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell
{
    public interface IHierarchy
    {
        IImageCollection Images { get; }
        IHierarchyWindow HierarchyWindow { get; set; }
        bool IsRefreshing { get; }

        /// <summary>
        /// The child lists are non-generic IList values, so their items come back as object and
        /// callers must cast them.
        /// </summary>
        IList GetChildren(INode parentNode);
        IList GetChildrenRecursive(INode parentNode);
        INode GetChild(INode parentNode, int childIndex);
        int GetChildCount(INode parentNode);

        void StartRefresh(INode node);
        void StopRefresh();
        void ClearHierarchy();
        void DeleteNode(INode node);
        /// <summary>
        /// DeleteObject works on the underlying instance rather than on a node, takes a confirm
        /// flag and returns a bool.
        /// </summary>
        bool DeleteObject(object instance, bool confirm);
        void UpdateNodeStatus(INode node);
        /// <summary>
        /// ExpandPath resolves a path string to a node, with three flags for expanding it, matching
        /// the path exactly and forcing expansion.
        /// </summary>
        INode ExpandPath(string path, bool expand, bool exactPath, bool forceExpand);

        /// <summary>
        /// NodeMoved uses the same NodeAddedEventArgs as NodeAdded.
        /// </summary>
        event EventHandler<NodeAddedEventArgs> NodeMoved;
        event EventHandler<NodeAddedEventArgs> NodeAdded;
        event EventHandler<NodeEventArgs> NodeChanged;
        event EventHandler<NodeEventArgs> NodeChildrenInvalidated;
        event EventHandler<NodeEventArgs> NodeChildrenRemoved;
        event EventHandler<NodeEventArgs> NodeDeleted;
        event EventHandler<HierarchyAsyncErrorEventArgs> AsyncError;
        event EventHandler<NodeEventArgs> RefreshStarted;
        event EventHandler Refreshed;
        event EventHandler Canceled;
    }
}
