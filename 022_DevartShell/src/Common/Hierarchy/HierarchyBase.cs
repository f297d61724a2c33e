/*
 * Builds a tree of nodes lazily from the objects that CreateChildren returns for each parent, and
 * keeps that tree in step with those objects on refresh. Child lists are loaded or refreshed
 * either inline or through two reusable background operations. Synchronize and RestoreSyncState
 * make an asynchronous hierarchy work inline for the span between them. Each node built for an
 * object is registered in nodeSites under that object's id, so ModifyObject, DeleteObject and
 * RemoveNode can reach every node that shows one object. Notifications raised while a refresh runs
 * are queued and sent by OnRefreshed, and loaded parents are stacked for children-invalidated
 * events.
 */
#region Import
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Threading;
using System.Runtime.InteropServices;

using Devart.Shell;
using Devart.Shell.Common.AsyncOperation;
#endregion

namespace Devart.Shell.Common.Hierarchy
{
  public abstract class HierarchyBase : CommandTargetHelper, IHierarchy, IPropertyProvider
  {		
    #region Fields

		private INode rootNode;
		private IHierarchyWindow hierarchyWindow;
		private IImageCollection images;

		/// <summary>
		/// Set by OnRefreshStarted and cleared by OnRefreshed or by a failed background operation;
		/// DeleteNodes passes it to RemoveNode as the delay flag.
		/// </summary>
		protected bool isRefreshing;

		/// <summary>
		/// True only while OnRefreshed replays queued notifications; GetProperty reports
		/// AllowRefresh as false during that span.
		/// </summary>
		private bool isRefreshCompleted;
		/// <summary>
		/// OnAsyncError sets this for any exception except OperationCanceledException, unless the
		/// error handler chose to continue. The next outermost Synchronize consumes it by throwing
		/// OperationCanceledException.
		/// </summary>
		private bool refreshCanceled;

		/// <summary>
		/// Node events are marshalled through this dispatcher when InvokeRequired is true, and
		/// called directly otherwise.
		/// </summary>
		protected IDispatcher syncInvoke;

		/// <summary>
		/// Maps the id from GetObjectId either to a single INode or, for nodes with HasReferences,
		/// to a NodeSite that lists every node showing that object.
		/// </summary>
		protected Hashtable nodeSites = new Hashtable();

		private bool isAsynchronous;
		/// <summary>
		/// Nesting depth of Synchronize calls that made an asynchronous hierarchy work inline;
		/// isAsynchronous becomes true again when the depth falls back to zero.
		/// </summary>
		private int syncLockCount = 0;

		/// <summary>
		/// Created on first use and then reused; a second request for another node while one run is
		/// active throws "Hierarchy is busy".
		/// </summary>
		protected CreateChildrenOperation createChildrenOperation;
		protected RefreshOperation refreshOperation;

		/// <summary>
		/// Cached so that one delegate instance is attached to both Completed and Canceled of both
		/// operations.
		/// </summary>
		private EventHandler<AsyncOperationEventArgs> onAsyncOperationCompleted;
		private EventHandler<AsyncExceptionEventArgs> onAsyncOperationFailed;

		/// <summary>
		/// Parents whose child lists were loaded, each pushed after its descendants;
		/// NotifyNodesChanged pops them and raises NodeChildrenInvalidated for each one.
		/// </summary>
		private System.Collections.Stack changedNodes = new Stack();

		/// <summary>
		/// Default lock behind SyncRoot; loads, refreshes and ClearHierarchy hold it.
		/// </summary>
		private object syncRoot = new object();

		/// <summary>
		/// Notifications raised with the delay flag wait here in raise order; the field is null
		/// when nothing is pending, and OnRefreshed flushes the list and resets it to null.
		/// </summary>
		private ArrayList delayedOperations;
		/// <summary>
		/// Passed to INode.OnDelete on every delete, and exposed as CanDeleteNodeObject.
		/// </summary>
		private bool deleteNodeObject = true;

		/// <summary>
		/// Set by StopRefresh, cleared by OnRefreshStarted, and handed to AsyncError handlers in
		/// the event arguments.
		/// </summary>
		protected bool abortedByUser;
    /// <summary>
    /// Menu flags read and written through GetProperty and SetProperty.
    /// </summary>
    protected bool allowRefreshMenu = true;
    protected bool allowDeleteMenu = true;
    protected bool allowRenameMenu = true;
    protected bool allowPropertiesMenu = true;

		#region Event handlers 

		private EventHandler<NodeAddedEventArgs> nodeMoved;
		private EventHandler<NodeAddedEventArgs> nodeAdded;
		private EventHandler<NodeEventArgs> nodeChanged;
		private EventHandler<NodeEventArgs> nodeChildrenInvalidated;
		private EventHandler<NodeEventArgs> nodeDeleted;
		private EventHandler<HierarchyAsyncErrorEventArgs> asyncError;
		private EventHandler<NodeEventArgs> nodeChildrenRemoved;
		private EventHandler<NodeEventArgs> refreshStarted;
		private EventHandler refreshed;
		private EventHandler canceled;

		#endregion 

		#endregion

		#region Nested types

		/// <summary>
		/// Remove takes a node out of its parent's list and the registry and disposes it; Revert
		/// keeps the node, gives it a new object and raises NodeChanged.
		/// </summary>
		private enum RemoveNodeMode
		{
			Remove,
			Revert
		}

		#endregion

		#region Constructor

		protected HierarchyBase(IImageCollection images, bool isAsynchronous)
		{
			this.images = images;
			this.isAsynchronous = isAsynchronous;
			// The dispatcher is read once here, so a later change in ServiceManager does not
			// affect this hierarchy.
			this.syncInvoke = ServiceManager.SyncInvoke;
			onAsyncOperationCompleted = new EventHandler<AsyncOperationEventArgs>(OnAsyncOperationCompleted);
			onAsyncOperationFailed = new EventHandler<AsyncExceptionEventArgs>(OnAsyncOperationFailed);
      deleteNodeObject = true;
		} 

		#endregion

		#region Properties

		/// <summary>
		/// Picks ordinal or ordinal-ignore-case comparison of DisplayText against path segments in
		/// ExpandPath.
		/// </summary>
		protected virtual bool CaseSensitiveNodeText
		{
			get
			{
				return true;
			}
		}

		protected virtual object SyncRoot
		{
			get
			{
				return this.syncRoot;
			}
		}

		/// <summary>
		/// When true, ExpandPath may skip one path segment that matches no node.
		/// </summary>
		protected virtual bool CanIgnoreStep
		{
			get
			{
				return false; 
			}
		}

		protected bool CanDeleteNodeObject
		{
			get
			{
				return deleteNodeObject;
			}
			set
			{
				deleteNodeObject = value;
			}
		}

		/// <summary>
		/// Read only when RefreshOperation is first created; later overrides of the value have no
		/// effect on the reused operation.
		/// </summary>
		protected virtual string RefreshOperationName
		{
			get
			{
				return null;
			}
		}

		#endregion 

		#region Public methods

		public virtual INode AddObject(object instance)
		{
			return null;
		}

		/// <summary>
		/// Wrapped in OnRefreshStarted and OnRefreshed, so isRefreshing is true inside the loop.
		/// RemoveNode therefore gets delay true: it removes only the given node and not the other
		/// nodes sharing its object, and it queues each NodeDeleted until OnRefreshed sends them
		/// together.
		/// </summary>
		protected internal virtual void DeleteNodes(IList<INode> nodes)
		{
			OnRefreshStarted(null);
			try
			{
				if (delayedOperations == null)
					delayedOperations = new ArrayList();
			  
        foreach (INode node in nodes)
				{
          node.OnDelete(deleteNodeObject);
					RemoveNode(isRefreshing, RemoveNodeMode.Remove, node, null);
				}
			}
			finally
			{
				OnRefreshed();
			}			
		}

		/// <summary>
		/// Gives the new object to every node registered under its id and raises NodeChanged for
		/// each node at once. The whole call runs under Synchronize, so an asynchronous hierarchy
		/// refreshes inline here. An object with no registered node is ignored.
		/// </summary>
		public virtual void ModifyObject(object instance)
		{
			this.Synchronize();
			try
			{
				object id = GetObjectId(instance);
				object node = nodeSites[id];

				INode nodeValue = node as INode;
				if (nodeValue != null)
				{
					ChangeNodeObject(nodeValue, instance);

					// A non-leaf node keeps refresh false and is always refreshed. A leaf is
					// marked Current and is refreshed only when a window shows it selected.
					// Example: a leaf with no window gets refresh = true, so StartRefresh is
					// skipped.
					bool refresh = false;
					if (nodeValue.IsAlwaysLeaf)
					{
						SetObjectState(instance, NodeObjectState.Current);
						refresh = hierarchyWindow == null || !hierarchyWindow.IsNodeSelected(nodeValue);
					}
					if (!refresh)
						StartRefresh(nodeValue, false);

					OnNodeChanged(false, nodeValue);
				}
				else
				{
					// Nodes held in a NodeSite use a simpler rule: each leaf is only marked
					// Current, and each other node is refreshed, whatever the selection.
					NodeSite site = node as NodeSite;
					if (site != null)
					{
						for (int i = 0; i < site.NodeCount; i++)
						{
							nodeValue = site[i];
							ChangeNodeObject(nodeValue, instance);
							if (nodeValue.IsAlwaysLeaf)
								SetObjectState(instance, NodeObjectState.Current);
							else
								StartRefresh(nodeValue, false);

							OnNodeChanged(false, nodeValue);
						}
					}
				}
			}
			finally
			{
				RestoreSyncState();
			}
		}

		/// <summary>
		/// In synchronous mode this runs DoRefresh inline between RefreshStarted and Refreshed;
		/// exceptions go to OnError and are rethrown. In asynchronous mode it starts the shared
		/// RefreshOperation and returns at once, and OnAsyncOperationCompleted raises Refreshed
		/// later.
		/// </summary>
		public void StartRefresh(INode node, bool force)
		{
			if (!isAsynchronous)
			{
				OnRefreshStarted(node);
				try
				{
					DoRefresh(node, force);
				}
				catch (Exception ex)
				{
					OnError(ex);
					throw; 
				}
				finally
				{
					OnRefreshed();
				}
			}
			else
			{
				if (this.refreshOperation == null)
				{
					refreshOperation = new RefreshOperation(new RefreshDelegate(this.DoRefresh), RefreshOperationName);
					refreshOperation.Completed += onAsyncOperationCompleted;
					refreshOperation.Canceled += onAsyncOperationCompleted;
					refreshOperation.Failed += onAsyncOperationFailed;
				}
				else
				{
					// A repeat request for the node already being refreshed is dropped silently; a
					// request for another node throws.
					if (ServiceManager.AsyncOperations.IsRunning(refreshOperation.Name))
					{
						if (refreshOperation.WorkingNode != node)
							throw new System.InvalidOperationException("Hierarchy is busy");
						return;
					}
				}
				OnRefreshStarted(node);

				// The working node and force flag are set on the reused operation before each
				// Start.
				refreshOperation.WorkingNode = node;
				refreshOperation.Force = force;
				refreshOperation.Start(false);
			}
		}

		/// <summary>
		/// Returns the cached list when every non-leaf descendant already has a cached list.
		/// Otherwise it loads the whole subtree, reusing cached levels and creating only the
		/// missing ones. In asynchronous mode that load runs in the background, and null is
		/// returned.
		/// </summary>
		public IList GetChildrenRecursive(INode parentNode)
		{
			IList res = LoadNodesRecursive(parentNode);
			if (res == null)
				res = LoadNodes(parentNode, true);
			return res;
		}

		public INode ExpandPath(String path, bool expand, bool exactPath, bool forceExpand)
		{
			return ExpandPath(GetNodes(null), path, expand, CanIgnoreStep, exactPath, forceExpand);
		}

		/// <summary>
		/// Only the outermost call on an asynchronous hierarchy does work. It waits for a running
		/// load or refresh, processes pending window messages if it waited, and turns asynchronous
		/// mode off. Nested calls only raise the count. A synchronous hierarchy outside such a span
		/// is left as it is, so the matching RestoreSyncState does nothing. Example: two nested
		/// calls move the count 0→1→2, and two restores bring it back 2→1→0 and restore
		/// asynchronous mode.
		/// </summary>
		public void Synchronize()
		{
			if (isAsynchronous || syncLockCount > 0)
			{
				if (syncLockCount == 0)
				{
					bool operationFinished = false;
					if (createChildrenOperation != null && ServiceManager.AsyncOperations.IsRunning(createChildrenOperation.Name))
					{
						operationFinished = true;
						createChildrenOperation.WaitUntilDone();
					}
					if (refreshOperation != null && ServiceManager.AsyncOperations.IsRunning(refreshOperation.Name))
					{
						operationFinished = true;
						refreshOperation.WaitUntilDone();
					}
					if (operationFinished)
						System.Windows.Forms.Application.DoEvents();

					isAsynchronous = false;
					// A pending cancel is reported as OperationCanceledException. Asynchronous
					// mode is restored and the count is not raised, so no RestoreSyncState may
					// follow this throw; the callers shown call Synchronize before the try block
					// whose finally restores.
					if (refreshCanceled)
					{
						refreshCanceled = false;
						isAsynchronous = true;
						throw new System.OperationCanceledException();
					}
				}
				syncLockCount++;
			}
		}

		/// <summary>
		/// Every successful Synchronize must be paired with one call here; a surplus call at depth
		/// zero does nothing.
		/// </summary>
		public void RestoreSyncState()
		{
			if (syncLockCount > 0)
			{
				syncLockCount--;
				if (syncLockCount == 0)
					isAsynchronous = true;
			}
		}
        
		#endregion

		#region Protected functions

		/// <summary>
		/// When this returns false, RefreshNode drops the cached children of a collapsed node
		/// instead of reloading them.
		/// </summary>
		protected virtual bool AllowRefreshNotExpandedNode(INode node)
		{
			return false;
		}

		protected virtual INode ExpandPath(IList nodes, string path, bool expand, 
			bool canIgnoreStep, bool exactPath, bool forceExpand)
		{
			if (String.IsNullOrEmpty(path))
				return null;

			Synchronize();
			INode res = null;
			try
			{
				if (nodes != null)
				{
					// Each pass of the outer loop consumes one segment, either matched or skipped,
					// and ind points at the segment being looked for.
					String[] parts = path.Split('\u0001');
					int index;
					int ind = 0;
					bool nodeFound;
					bool ignored = false;
					do
					{
						nodeFound = false;
						if (nodes == null)
							break;
						for (index = 0; index < nodes.Count; index++)
						{
							INode node = nodes[index] as INode;
							if (0 == string.Compare(node.DisplayText, parts[ind], CaseSensitiveNodeText ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
							{
								// A matched node that is collapsed ends the search with null
								// unless expand or forceExpand allows opening it.
								if (!forceExpand && !expand && !node.IsExpanded)
									return null;

								res = node;
								if ((ind + 1) == parts.Length)
								{
									if (expand && !node.IsExpanded)
										ExpandNode(node);
									return node;
								}

								nodeFound = true;
								ExpandNode(node);

								nodes = GetNodes(node);
								ind++;
								break;
							}
						}
						if (!nodeFound)
						{
							// Only one segment in a row may be skipped: ignored is reset only
							// after a real match. The search continues among the children of the
							// last match, or in the same list when nothing has matched yet.
							if (!ignored & canIgnoreStep)
							{
								ignored = true;
								nodeFound = true;
								if (res != null)
								{
									if (!forceExpand && !expand && !res.IsExpanded)
										return null;

									if (!res.IsExpanded)
										ExpandNode(res);
									nodes = GetNodes(res);
								}
								ind++;
							}							
						}
						else
							ignored = false;
					}
					while (nodeFound && ind < parts.Length);
				}
			}
			finally
			{
				RestoreSyncState();
			}

			return !exactPath ? res : null;
		}

		/// <summary>
		/// Lets StartRefresh(INode) swap the requested node before a forced refresh.
		/// </summary>
		protected virtual INode BeforeStartRefresh(INode node)
		{
			return node;
		}

		/// <summary>
		/// A null parent stands for the root. The root node is created on first use and the list is
		/// passed on for it; storage for non-null nodes is left to overrides.
		/// </summary>
		protected virtual void SetNodes(INode node, IList list, bool clearEmpty = true)
		{
			if (node == null)
			{
				if (rootNode == null)
					rootNode = InternalCreateNode(null, null);
				SetNodes(rootNode, list, true);
			}
		}

		/// <summary>
		/// Null means the list is not loaded; GetChildren and LoadNodes treat null as the cue to
		/// call CreateChildren.
		/// </summary>
		protected virtual IList GetNodes(INode node)
		{
			if (node == null && rootNode != null)
				return GetNodes(rootNode);
			return null;
		}

		/// <summary>
		/// By default the id is the runtime type, so all instances of one type share a single
		/// nodeSites entry unless an override gives finer ids.
		/// </summary>
		protected virtual object GetObjectId(object instance)
		{
			return instance.GetType();
		}

		/// <summary>
		/// Unknown by default, which makes RefreshNode match objects with IsSameObject and compare
		/// them with Equals.
		/// </summary>
		protected virtual NodeObjectState GetObjectState(object instance)
		{
			return NodeObjectState.Unknown;
		}

		protected virtual void SetObjectState(object instance, NodeObjectState state)
		{}

		protected abstract IList CreateChildren(object instance, bool force, IAsyncOperation asyncOperation);

		protected abstract INode CreateNode(INode parentNode, object instance);

		protected virtual void BringToConformity(object newNodeObject, object oldNodeObject)
		{}

		protected abstract bool IsSameObject(object newObject, object oldObject);

		protected abstract void ChangeNodeObject(INode node, object newObject);

		/// <summary>
		/// Every node gets this hierarchy as owner, and its parent is set unless CreateNode already
		/// set one. A node built for a null instance, as the root is, is not registered.
		/// </summary>
		protected virtual INode InternalCreateNode(INode parentNode, object instance)
		{
			INode node = CreateNode(parentNode, instance);

			node.ParentHierarchy = this;
			if (node.ParentNode == null)
				node.ParentNode = parentNode;

			if (instance != null)
			{
				object objectId = GetObjectId(instance);
				// Nodes with HasReferences gather in one NodeSite per id; any other node replaces
				// whatever entry the id had before.
				if (node.HasReferences)
				{
					NodeSite nodeSite = nodeSites[objectId] as NodeSite;
					if (nodeSite == null)
					{
						nodeSite = new NodeSite(instance, node);
						nodeSites[objectId] = nodeSite;
					}
					else
						nodeSite.AddNode(node);
				}
				else
					nodeSites[objectId] = node;
			}

			return node;
		} 

		#endregion

		#region Overridden members

		/// <summary>
		/// With no window attached, GetChildCount forces the child list to load now.
		/// UpdateNodeStatus then reapplies the node's own object and raises NodeChanged.
		/// </summary>
		private void ExpandNode(INode node)
		{
			node.IsExpanded = true;
			if (hierarchyWindow == null)
				GetChildCount(node);

			UpdateNodeStatus(node);
		}

		/// <summary>
		/// Cancellation counts only in asynchronous mode, so inline work ignores a cancel request
		/// left on an operation object.
		/// </summary>
		bool IsAborted(IAsyncOperation asyncOperation)
		{
			return isAsynchronous && asyncOperation != null && asyncOperation.CancelRequested;
		}

    /// <summary>
    /// Core loader. It reuses a cached list when recursive, otherwise builds nodes from
    /// CreateChildren, stores the list with SetNodes, and with recursive descends into each
    /// non-leaf child. It returns null whenever the running load is canceled, leaving work partly
    /// done.
    /// </summary>
    private IList LoadNodes(INode parentNode, bool recursive, bool canUseLock, ref HierarchyErrorAction errorAction)
    {
		bool lockTaked = false;
		try
		{
			// SyncRoot is tried in 500 ms slices, with a cancellation check between tries, so a
			// canceled load stops waiting even if a refresh holds the lock.
			if (canUseLock)
			{
				while (!lockTaked)
				{
					if (IsAborted(createChildrenOperation))
						return null;
					lockTaked = Monitor.TryEnter(SyncRoot, 500);
				}
			}
			
			if((null != parentNode) && parentNode.IsAlwaysLeaf)
			  throw new ArgumentException("Invalid parent node.", "parentNode");
      
			if (IsAborted(createChildrenOperation))
				return null;

			IList res = null;
			// childrenLoaded marks a list that holds raw objects from CreateChildren, which must
			// be wrapped into nodes; a reused cached list already holds nodes.
			if (recursive)
				res = GetNodes(parentNode);

			bool childrenLoaded = (res == null);
			if (childrenLoaded)
			{
				try
				{
					res = CreateChildren(parentNode != null ? parentNode.NodeObject : null, false, isAsynchronous ? createChildrenOperation : null);
				}
				catch (DbException ex)
				{
					if (recursive)
					{
						// Once errorAction is IgnoreAll, later database errors in the same walk are
						// skipped without asking again. The handler's answer Abort stops the walk;
						// any other answer leaves an empty branch and continues.
						if (errorAction != HierarchyErrorAction.IgnoreAll)
							errorAction = OnAsyncError(createChildrenOperation, ex, true, parentNode);

						if (errorAction == HierarchyErrorAction.Abort)
						  throw new System.OperationCanceledException();

						res = new ArrayList();
					}
					else
						throw;
				}
			}
			if (IsAborted(createChildrenOperation))
				return null;
			if (res != null)
			{
				INode node;
				for (int i = 0; i < res.Count; i++)
				{
					if (childrenLoaded)
					{
						// Each object is replaced in place by its newly registered node, so res
						// becomes the node list handed to SetNodes.
						node = InternalCreateNode(parentNode, res[i]);
						res[i] = node;
					}
					else
						node = res[i] as INode;
					
					if (IsAborted(createChildrenOperation))
						return null;
				}
			}

			if (IsAborted(createChildrenOperation))
				return null;

			SetNodes(parentNode, res);
                // Children load after the parent's list is stored. canUseLock is false because
                // this thread already holds SyncRoot, and errorAction is shared by ref across the
                // whole walk.
                if ((false == (null == res)) && recursive)
                {
					foreach (INode node in res)
					{
						if (recursive && !node.IsAlwaysLeaf)
							LoadNodes(node, recursive, false, ref errorAction);
						if (IsAborted(createChildrenOperation))
							break;
                    }
                }
			// A parent is pushed after all its descendants, so popping reports each parent before
			// its children. Example: a root with children A and B pushes A, B, then root, and
			// invalidation fires for root, B, A.
			if (!IsAborted(createChildrenOperation))
				changedNodes.Push(parentNode);
			return res;
		}
		finally
		{
			if (canUseLock && lockTaked) 
				Monitor.Exit(SyncRoot);
		}
    }

		/// <summary>
		/// Sync mode loads inline between RefreshStarted and Refreshed and returns the list; async
		/// mode starts the shared CreateChildrenOperation and returns null, and the nodes appear
		/// later.
		/// </summary>
		private IList LoadNodes(INode parentNode, bool recursive)
		{
			if (!isAsynchronous)
			{
				OnRefreshStarted(parentNode);
				
				IList res = null;
				try
				{
					// Any starting value other than IgnoreAll makes the first database error ask
					// the handler.
					HierarchyErrorAction errorAction = HierarchyErrorAction.Abort;
					res = LoadNodes(parentNode, recursive, true, ref errorAction);
				}
				catch (Exception ex)
				{
					OnError(ex);
					throw;
				}
				finally
				{
					// Invalidation events are sent even when the load failed, and Refreshed
					// follows in every case.
					try
					{
						NotifyNodesChanged();
					}
					catch (Exception ex)
					{
						OnError(ex);
						throw;
					}
					finally
					{
						OnRefreshed();
					}
				}
				return res;
			}
			else
			{
				if (createChildrenOperation == null)
				{
					createChildrenOperation = new CreateChildrenOperation(LoadNodes);
					// A fresh GUID suffix makes this operation's name, which IsRunning checks,
					// differ from that of every other instance's operation.
					createChildrenOperation.Name += "_" + Guid.NewGuid().ToString();
					createChildrenOperation.Completed += onAsyncOperationCompleted;
					createChildrenOperation.Canceled += onAsyncOperationCompleted;
					createChildrenOperation.Failed += onAsyncOperationFailed;
				}
				else
				{
					// A repeat request for the node already loading returns null; a request for
					// another node throws.
					if (ServiceManager.AsyncOperations.IsRunning(createChildrenOperation.Name))
					{
						if (createChildrenOperation.WorkingNode != parentNode)
							throw new System.InvalidOperationException("Hierarchy is busy");
						return null;
					}
				}
				OnRefreshStarted(parentNode);

				createChildrenOperation.WorkingNode = parentNode;
				createChildrenOperation.Recursive = recursive;
				createChildrenOperation.Start(false);

				return null;
			}
		}

		/// <summary>
		/// Walks cached lists only, and returns null as soon as any non-leaf node below has no
		/// list, which tells the caller to load.
		/// </summary>
		private IList LoadNodesRecursive(INode parentNode)
		{
			IList res = GetNodes(parentNode);
			if (res != null)
			{
				foreach (INode node in res)
				{
					if (!node.IsAlwaysLeaf && LoadNodesRecursive(node) == null)
						return null;
				}
			}
			return res;
		}

		/// <summary>
		/// Takes SyncRoot in 500 ms slices like LoadNodes and returns quietly if the refresh is
		/// canceled while waiting; the lock covers the whole recursive RefreshNode.
		/// </summary>
		protected virtual void DoRefresh(INode node, bool force)
		{
			bool lockTaked = false;
			try
			{
				while (!lockTaked)
				{
					if (IsAborted(refreshOperation))
						return;
					lockTaked = Monitor.TryEnter(SyncRoot, 500);
				}
				if (delayedOperations == null)
					delayedOperations = new ArrayList();
				
        this.RefreshNode(node, force);
			}
			finally
			{
				if (lockTaked)
					Monitor.Exit(SyncRoot);
			}
		}

		/// <summary>
		/// Merges a fresh CreateChildren result into the cached child list in place. Matched nodes
		/// are updated and refreshed in turn, new objects get new nodes, and unmatched old nodes
		/// are removed. Every add, change and delete is queued for OnRefreshed.
		/// </summary>
		private void RefreshNode(INode parentNode, bool force)
    {
	if (parentNode != null)
	{
		if(parentNode.IsAlwaysLeaf)
			return;

		// A collapsed node that may not be refreshed loses its cached children, so they load again
		// on next access.
		if (!AllowRefreshNotExpandedNode(parentNode) && !parentNode.IsExpanded)
		{
			if (GetNodes(parentNode) != null)
			{
				RemoveAllNodesWithReferences(parentNode, false);
				SetNodes(parentNode, null);
				OnNodeChildrenRemoved(parentNode);
			}
			return;
		}
	}

      if (IsAborted(refreshOperation))
        return;      

	  object parentObject = (parentNode != null) ? parentNode.NodeObject : null;

	  IList children = CreateChildren(parentObject, force, isAsynchronous ? refreshOperation : null);
	
	  if (IsAborted(refreshOperation))
		return;      

	  // A null result clears all children of this node.
	  if (children == null)
	  {
		RemoveAllNodesWithReferences(parentNode, false);
		SetNodes(parentNode, null, false);
		OnNodeChildrenRemoved(parentNode);
		return;
	  }

	  if (IsAborted(refreshOperation))
		return;      

	  INode refreshedNode = null;
      object refreshedInstance, nodeInstance;
      int index, checkIndex;
      bool isNodeFound;
      IList nodes = GetNodes(parentNode);

      for(index = 0; index < children.Count; index++)
      {
        isNodeFound = false;
		refreshedInstance = children[index];        
			  
		NodeObjectState instanceState = GetObjectState(refreshedInstance);

		// The search starts at index, since nodes before it are already matched and kept in order.
		checkIndex = index;
		if (nodes != null)
		{
			for (; checkIndex < nodes.Count; checkIndex++)
			{
				INode node = (INode)(nodes[checkIndex]);
				nodeInstance = node.NodeObject;

				// Objects in Unknown or Changed state match through IsSameObject; an object in any
				// state matches a node that holds the very same instance.
				if ((((instanceState == NodeObjectState.Unknown) || (instanceState == NodeObjectState.Changed))
						&& IsSameObject(refreshedInstance, nodeInstance)) || (nodeInstance == refreshedInstance))
				{
					// Changed objects, and Unknown ones that are not Equals to the old object, are
					// first brought into line with the old one; the node then takes the new
					// object, which is marked Current. An Unknown object that is Equals still
					// replaces the node's object.
					if ((instanceState == NodeObjectState.Changed) ||
					    ((instanceState == NodeObjectState.Unknown) && (!refreshedInstance.Equals(nodeInstance))))
					{
						if (nodeInstance != refreshedInstance)
							BringToConformity(refreshedInstance, nodeInstance);
						RemoveNode(true, RemoveNodeMode.Revert, node, refreshedInstance);
						SetObjectState(refreshedInstance, NodeObjectState.Current);
					}
					else if (instanceState == NodeObjectState.Unknown)
						RemoveNode(true, RemoveNodeMode.Revert, node, refreshedInstance);

					if (!node.IsAlwaysLeaf)
						RefreshNode(node, force);
					
					refreshedNode = node;
					isNodeFound = true;
					break;
				}
			}
		}
          
        if (isNodeFound)
		{
			// Nodes skipped before the match are removed from slot index one by one; this relies
			// on RemoveNode taking them out of this same list. Example: nodes [A,B,C] and children
			// [C] find C at 2, so two removals at 0 drop A then B, leaving [C].
			for (; checkIndex > index; checkIndex--)
				RemoveNode(true, RemoveNodeMode.Remove, (INode)(nodes[index]), null);
		}
		else
		{
			// With no cached list, children itself is turned into the node list by replacing each
			// object with its node.
			INode node = InternalCreateNode(parentNode, refreshedInstance);
			if(nodes == null)
			  children[index] = node;
			else
			  nodes.Insert(index, node);
			
			// The previous sibling is the node handled just before this one, or null at the first
			// position.
			OnNodeAdded(true, parentNode, refreshedNode, node);

			refreshedNode = node;
      }

	  if (IsAborted(refreshOperation))
		return;      
	}
      
      if (nodes != null)
      {
        // Old nodes beyond the new count match no object and are removed from the end.
        while (nodes.Count > children.Count)
          RemoveNode(true, RemoveNodeMode.Remove, (INode)(nodes[children.Count]), null);
      }

	  if (IsAborted(refreshOperation))
		return;      
           
			if (nodes == null)
				nodes = children;
			SetNodes(parentNode, nodes);
	}

  /// <summary>
  /// With a NodeSite, delayed Remove handles only the given node, while immediate Remove takes
  /// every node sharing the object out of its parent's list. Revert always updates every sharing
  /// node to refreshedObject. Remove then disposes the given node if it is IDisposable.
  /// </summary>
  private void RemoveNode(bool isDelayed, RemoveNodeMode mode, INode node, object refreshedObject)
    {
		NodeSite nodeSite = null;
		if (node.HasReferences)
			nodeSite = (NodeSite)nodeSites[GetObjectId(node.NodeObject)];

		if (nodeSite != null)
		{
			int index = 0;
			INode deletedNode = node;
			// On removal the index is not advanced, because RemoveNode shifts the next node into
			// the current slot.
			while (index < nodeSite.NodeCount)
			{
				deletedNode = nodeSite[index];
				switch (mode)
				{
				  case RemoveNodeMode.Remove:
						{
							if (!isDelayed || deletedNode == node)
							{
								IList nodeList = GetNodes(deletedNode.ParentNode);
								if ((deletedNode != null) && (nodeList != null))
								{
									if (nodeList.Contains(deletedNode))
										nodeList.Remove(deletedNode);
								}

								nodeSite.RemoveNode(deletedNode);
								OnNodeDeleted(isDelayed, deletedNode);
							}
							else
								index++;
							break;
						}
				  case RemoveNodeMode.Revert:
						{
							ChangeNodeObject(deletedNode, refreshedObject);
							OnNodeChanged(isDelayed, deletedNode);
							index++;
						}
						break;
				}
			}
			// The given node is unregistered again after the loop, which drops the id entry once
			// the site is empty.
			if (mode == RemoveNodeMode.Remove)
				RemoveNodeWithReferences(node); 
		}
		else
		{
			switch (mode)
			{
				case RemoveNodeMode.Remove:
					{
						IList nodeList = GetNodes(node.ParentNode);
						if ((node != null) && (nodeList != null))
						{
							if (nodeList.Contains(node))
								nodeList.Remove(node);
						}

						RemoveNodeWithReferences(node);
						OnNodeDeleted(isDelayed, node);
					}
					break;
				case RemoveNodeMode.Revert:
					{
						ChangeNodeObject(node, refreshedObject);
						OnNodeChanged(isDelayed, node);
						break;
					}
			}
		}

		if (mode == RemoveNodeMode.Remove && node is IDisposable)
			((IDisposable)node).Dispose();
    }

		/// <summary>
		/// Drops a single-node entry outright; for a NodeSite it removes this node and drops the
		/// entry only when no node is left.
		/// </summary>
		private void RemoveNodeWithReferences(INode node)
		{
			object objectId = GetObjectId(node.NodeObject);
			if (nodeSites.ContainsKey(objectId))
			{
				NodeSite nodeSite = nodeSites[objectId] as NodeSite;
				if (nodeSite == null)
					nodeSites.Remove(objectId);
				else
				{
					nodeSite.RemoveNode(node);
					if (nodeSite.NodeCount == 0)
						nodeSites.Remove(objectId);
				}
			}
		}

		/// <summary>
		/// Unregisters the cached descendants of node, depth first. includeChildren decides only
		/// whether node itself is unregistered too; a null node stands for the root list.
		/// </summary>
		private void RemoveAllNodesWithReferences(INode node, bool includeChildren)
		{
			if (node == null || !node.IsAlwaysLeaf)
			{
				IList children = GetNodes(node);
				if (children != null)
				{
					foreach (INode n in children)
					{
						RemoveAllNodesWithReferences(n, true);
					}
				}
			}
			if (node != null && includeChildren)
			{
				object objectId = GetObjectId(node.NodeObject);
				object objectValue = nodeSites[objectId];
				NodeSite nodeSite = objectValue as NodeSite;
				if (nodeSite != null)
					nodeSite.RemoveNode(node);

				if (objectValue != null)
					RemoveNodeWithReferences(node);
			}
		}

		/// <summary>
		/// Handles both Completed and Canceled. A canceled run raises Canceled; a finished load
		/// sends the stacked invalidations. Refreshed, with its queued notifications, follows in
		/// either case.
		/// </summary>
		private void OnAsyncOperationCompleted(object sender, AsyncOperationEventArgs e)
		{
			bool canceled = IsAborted(e.AsyncOperation);
			try
			{
				if (canceled)
				{ 
					if (this.canceled != null)
						this.canceled(this, System.EventArgs.Empty);
				}
				else
				{
					if (e.AsyncOperation == createChildrenOperation)
						NotifyNodesChanged();
				}
			}
			finally
			{
				this.OnRefreshed();
			}
		}

		/// <summary>
		/// Resets isRefreshing itself, since OnRefreshed is not called on this path, then reports
		/// the error to AsyncError with canContinue false.
		/// </summary>
		private void OnAsyncOperationFailed(object sender, AsyncExceptionEventArgs e)
		{
			this.isRefreshing = false;
			try
			{
				if (!IsAborted(e.AsyncOperation))
				{
					if (e.AsyncOperation == createChildrenOperation)
						NotifyNodesChanged();
				}
			}
			finally
			{
				OnAsyncError(e.AsyncOperation, e.Exception, false, null);
			}
		}
    #endregion

    #region Implementation of IHierarchy

    public IImageCollection Images
		{
			get { return images; }
    }

    public IHierarchyWindow HierarchyWindow
		{
			get { return this.hierarchyWindow; }
			set
			{
				this.hierarchyWindow = value;
			}
		}

		public bool IsRefreshing
		{
			get { return isRefreshing; }
		}

		/// <summary>
		/// Returns the cached list or loads one level; null for an always-leaf node, and in
		/// asynchronous mode while the load runs.
		/// </summary>
		public IList GetChildren(INode parentNode)
		{
			IList res = null;
			if (parentNode == null || !parentNode.IsAlwaysLeaf)
			{
				res = GetNodes(parentNode);
				if (res == null)
					res = LoadNodes(parentNode, false);
			}
			return res;			
		}

		public INode GetChild(INode parentNode, int childIndex)
		{
			IList nodes = GetChildren(parentNode);
			if (nodes != null && childIndex >= 0 && childIndex < nodes.Count)
				return (INode)nodes[childIndex];
			return null;
		}
		
		/// <summary>
		/// Returns -1 when no list is available yet, which tells "not loaded" apart from zero
		/// children.
		/// </summary>
		public int GetChildCount(INode parentNode)
		{
			IList nodes = GetChildren(parentNode);
			if (nodes == null)
				return -1;
			return nodes.Count;
		}

		public virtual void StartRefresh(INode node)
		{
			node = BeforeStartRefresh(node);
			StartRefresh(node, true);
		}

		/// <summary>
		/// Cancels both operations and sets abortedByUser, which OnRefreshStarted clears again.
		/// </summary>
		public virtual void StopRefresh()
		{
			if (refreshOperation != null)
			  refreshOperation.Cancel();
			if (createChildrenOperation != null)
			  createChildrenOperation.Cancel();
			abortedByUser = true;
		}

		public void ClearHierarchy()
		{
			IList list = GetNodes(null);
			if (list != null)
			{
			  // SyncRoot keeps this from interleaving with a load or refresh that holds the lock.
			  lock(SyncRoot)
			  {
				  //Очищаем nodeSites перед очисткой списка, т.к. в противном случае возникнет ошибка при обращении
				  //к удаленному объекту при перемещении курсора в Hierarchy
				  RemoveAllNodesWithReferences(null, true);
				  list.Clear();
				  SetNodes(null, null);
				  OnNodeChildrenRemoved(null);
			  }  
			}
		}

		/// <summary>
		/// Not delayed: every node sharing this node's object is removed, and NodeDeleted is raised
		/// at once for each one.
		/// </summary>
		public virtual void DeleteNode(INode node)
		{
      node.OnDelete(this.deleteNodeObject);
			RemoveNode(false, RemoveNodeMode.Remove, node, null);
		}

      /// <summary>
      /// With no registry entry, a root-level node is built for the instance, which also registers
      /// it, and that node is deleted; otherwise the registered node, or the first node of its
      /// NodeSite, is used. Returns false only when confirmation is requested and refused.
      /// </summary>
      public bool DeleteObject(object instance, bool confirm)
      {
        object objectId = GetObjectId(instance);
        object objectValue = nodeSites[objectId];
        INode node = null;
        if (objectValue == null)
          node = InternalCreateNode(null, instance);
        if (node == null)
        {
          node = objectValue as INode;
          if (node == null)
            node = (objectValue as NodeSite)[0];
        }
        if (confirm)
        if (!node.ConfirmDeleteNode()) 
          return false;
        this.DeleteNode(node);
        return true;
      }

		/// <summary>
		/// Reapplies each node's current object and raises NodeChanged at once for every node
		/// sharing it.
		/// </summary>
		public virtual void UpdateNodeStatus(INode node)
		{
			RemoveNode(false, RemoveNodeMode.Revert, node, node.NodeObject);			
		}

		#region Public events

		public event EventHandler<NodeAddedEventArgs> NodeMoved
		{
			// Lock-free subscribe: combine with the current list and publish with CompareExchange,
			// retrying when another thread changed the field in between. All the events below use
			// this same pattern.
			add
            {
				EventHandler<NodeAddedEventArgs> handler1;
				EventHandler<NodeAddedEventArgs> handler2 = this.nodeMoved;
				do
                {
					handler1 = handler2;
					EventHandler<NodeAddedEventArgs> value2 = (EventHandler<NodeAddedEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeMoved, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<NodeAddedEventArgs> handler1;
				EventHandler<NodeAddedEventArgs> handler2 = this.nodeMoved;
				do
				{
					handler1 = handler2;
					EventHandler<NodeAddedEventArgs> value2 = (EventHandler<NodeAddedEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeMoved, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler<NodeAddedEventArgs> NodeAdded
		{
			add
            {
				EventHandler<NodeAddedEventArgs> handler1;
				EventHandler<NodeAddedEventArgs> handler2 = this.nodeAdded;
				do
                {
					handler1 = handler2;
					EventHandler<NodeAddedEventArgs> value2 = (EventHandler<NodeAddedEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeAdded, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<NodeAddedEventArgs> handler1;
				EventHandler<NodeAddedEventArgs> handler2 = this.nodeAdded;
				do
				{
					handler1 = handler2;
					EventHandler<NodeAddedEventArgs> value2 = (EventHandler<NodeAddedEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeAdded, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler<NodeEventArgs> NodeChanged
		{
			add
            {
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeChanged;
				do
                {
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeChanged, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeChanged;
				do
				{
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeChanged, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler<NodeEventArgs> NodeChildrenInvalidated
		{
			add
            {
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeChildrenInvalidated;
				do
                {
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeChildrenInvalidated, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeChildrenInvalidated;
				do
				{
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeChildrenInvalidated, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler<NodeEventArgs> NodeDeleted
		{
			add
            {
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeDeleted;
				do
                {
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeDeleted, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeDeleted;
				do
				{
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeDeleted, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler<HierarchyAsyncErrorEventArgs>  AsyncError
		{
			add
            {
				EventHandler<HierarchyAsyncErrorEventArgs> handler1;
				EventHandler<HierarchyAsyncErrorEventArgs> handler2 = this.asyncError;
				do
                {
					handler1 = handler2;
					EventHandler<HierarchyAsyncErrorEventArgs> value2 = (EventHandler<HierarchyAsyncErrorEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.asyncError, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<HierarchyAsyncErrorEventArgs> handler1;
				EventHandler<HierarchyAsyncErrorEventArgs> handler2 = this.asyncError;
				do
				{
					handler1 = handler2;
					EventHandler<HierarchyAsyncErrorEventArgs> value2 = (EventHandler<HierarchyAsyncErrorEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.asyncError, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler<NodeEventArgs>  NodeChildrenRemoved
		{
			add
            {
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeChildrenRemoved;
				do
                {
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeChildrenRemoved, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.nodeChildrenRemoved;
				do
				{
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.nodeChildrenRemoved, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler<NodeEventArgs> RefreshStarted
		{
			add
            {
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.refreshStarted;
				do
                {
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.refreshStarted, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler<NodeEventArgs> handler1;
				EventHandler<NodeEventArgs> handler2 = this.refreshStarted;
				do
				{
					handler1 = handler2;
					EventHandler<NodeEventArgs> value2 = (EventHandler<NodeEventArgs>) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.refreshStarted, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler Refreshed
		{
			add
            {
				EventHandler handler1;
				EventHandler handler2 = this.refreshed;
				do
                {
					handler1 = handler2;
					EventHandler value2 = (EventHandler) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.refreshed, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler handler1;
				EventHandler handler2 = this.refreshed;
				do
				{
					handler1 = handler2;
					EventHandler value2 = (EventHandler) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.refreshed, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}
		
		public event EventHandler Canceled
		{
			add
            {
				EventHandler handler1;
				EventHandler handler2 = this.canceled;
				do
                {
					handler1 = handler2;
					EventHandler value2 = (EventHandler) System.Delegate.Combine(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.canceled, value2, handler1);
				} 
				while (handler2 != handler1);
            }
			remove
			{
				EventHandler handler1;
				EventHandler handler2 = this.canceled;
				do
				{
					handler1 = handler2;
					EventHandler value2 = (EventHandler) System.Delegate.Remove(handler1, value);
					handler2 = Interlocked.CompareExchange(ref this.canceled, value2, handler1);
				} 
				while (handler2 != handler1);
			}
		}

		#region Event raising functions

    /// <summary>
    /// Marshalled calls use BeginInvoke and are not awaited, so handlers may run after this method
    /// returns; this applies to all the node events below.
    /// </summary>
    public virtual void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node)
    {
		if (nodeMoved != null)
		{
			NodeAddedEventArgs args = new NodeAddedEventArgs(this, parentNode, prevSiblingNode, node);
			if (syncInvoke.InvokeRequired)
				syncInvoke.BeginInvoke(nodeMoved, new Object[] { this, args });
			else
				this.nodeMoved(this, args);
		}
    }

		protected virtual void OnNodeAdded(NodeAddedEventArgs e)
		{
			if (nodeAdded != null)
			{
				if (syncInvoke.InvokeRequired)
					syncInvoke.BeginInvoke(nodeAdded, new Object[] {this, e});
				else
					this.nodeAdded(this, e);
			}
		}

		/// <summary>
		/// Delayed notifications are queued only if a handler is attached at raise time, and are
		/// replayed by OnRefreshed.
		/// </summary>
		private void OnNodeAdded(bool isDelayed, INode parentNode, 	INode prevSiblingNode, INode node)
		{
			if (nodeAdded != null)
			{
				NodeAddedEventArgs args = new NodeAddedEventArgs(this, parentNode, prevSiblingNode, node);
				if (isDelayed)
				{
					if (delayedOperations == null)
						delayedOperations = new ArrayList();
					delayedOperations.Add(new InternalOperation("NodeAdded", args));
				}
				else
					OnNodeAdded(args);
			}
		}

		protected virtual void OnNodeChanged(NodeEventArgs e)
		{		         
			if (nodeChanged != null)
			{
				if (syncInvoke.InvokeRequired)
					syncInvoke.BeginInvoke(nodeChanged, new Object[] {this, e});
				else
					this.nodeChanged(this, e);
			}
		}

		/// <summary>
		/// Обновление состояния узла по событию 
		/// </summary>
		private void OnNodeChanged(bool isDelayed, INode node)
		{
			// An event raised while no handler is attached is dropped, not queued.
			if (nodeChanged != null)
			{
				NodeEventArgs args = new NodeEventArgs(this, node);
				if (isDelayed)
				{
					if (delayedOperations == null)
						delayedOperations = new ArrayList();
					delayedOperations.Add(new InternalOperation("NodeChanged", args));
				}
				else
					OnNodeChanged(args);
			}
		}

		protected virtual void OnNodeChildrenInvalidated(INode node)
		{
			if (nodeChildrenInvalidated != null)
			{
				NodeEventArgs args = new NodeEventArgs(this, node);
				if (syncInvoke.InvokeRequired)
					syncInvoke.BeginInvoke(nodeChildrenInvalidated, new Object[] {this, args});
				else
					this.nodeChildrenInvalidated(this, args);
			}
		}

		protected virtual void OnNodeDeleted(NodeEventArgs  e)
		{
			if (nodeDeleted != null)
			{
				if (syncInvoke.InvokeRequired)
					syncInvoke.BeginInvoke(nodeDeleted, new Object[] {this, e});
				else
					this.nodeDeleted(this, e);
			}
		}

		private void OnNodeDeleted(bool isDelayed, INode node)
		{
			if (nodeDeleted != null)
			{
				NodeEventArgs args = new NodeEventArgs(this, node);
				if (isDelayed)
				{
					if (delayedOperations == null)
						delayedOperations = new ArrayList();
					delayedOperations.Add(new InternalOperation("NodeDeleted", args));
				}
				else
					OnNodeDeleted(args);
			}
		}

		/// <summary>
		/// Returns the handler's ErrorAction, or Abort when no handler is attached. refreshCanceled
		/// stays set unless the handler may continue and chose something other than Abort.
		/// </summary>
		protected virtual HierarchyErrorAction OnAsyncError(IAsyncOperation asyncOperation, 
			System.Exception exception, bool canContinue, INode node)
		{
			refreshCanceled = !(exception is System.OperationCanceledException);

			if (asyncError != null)
			{
				HierarchyAsyncErrorEventArgs e = new HierarchyAsyncErrorEventArgs(asyncOperation,
					exception, canContinue, abortedByUser, node);
				if (syncInvoke.InvokeRequired)
				{
					// EndInvoke waits for the handler, so ErrorAction and CanContinue are read
					// only after it has run.
					System.IAsyncResult asResult = syncInvoke.BeginInvoke(asyncError, new Object[] {this, e});
					syncInvoke.EndInvoke(asResult);
				}
				else
					this.asyncError(this, e);

				if (e.CanContinue && e.ErrorAction != HierarchyErrorAction.Abort)
					refreshCanceled = false;

				return e.ErrorAction;
			}

			return HierarchyErrorAction.Abort;
		}

		protected virtual void OnError(Exception e)
		{
		}

		/// <summary>
		/// The node's descendants are unregistered before handlers run.
		/// </summary>
		protected virtual void OnNodeChildrenRemoved(INode node)
		{
			RemoveAllNodesWithReferences(node, false);

			if (nodeChildrenRemoved != null)
			{
				NodeEventArgs args = new NodeEventArgs(this, node);
				if (syncInvoke.InvokeRequired)
					syncInvoke.BeginInvoke(nodeChildrenRemoved, new Object[] {this, args});
				else
					this.nodeChildrenRemoved(this, args);
			}
		}

		/// <summary>
		/// RefreshStarted is raised on the calling thread, without marshalling through syncInvoke.
		/// </summary>
		protected virtual void OnRefreshStarted(INode node)
		{
			this.abortedByUser = false;
			this.isRefreshing = true;
			this.refreshCanceled = false;
			if (refreshStarted != null)
				this.refreshStarted(this, new NodeEventArgs(this, node));
		}

		/// <summary>
		/// Replays the queued notifications in raise order, then drops the queue.
		/// isRefreshCompleted is true only during the replay, and Refreshed is raised afterwards
		/// even if a replayed handler throws.
		/// </summary>
		protected virtual void OnRefreshed()
		{
			this.isRefreshing = false;
			try
			{
				isRefreshCompleted = true;
				if (delayedOperations != null)
				{
					foreach (InternalOperation internalOperation in delayedOperations)
					{
						switch (internalOperation.Name)
						{
							case "NodeAdded":
								OnNodeAdded((NodeAddedEventArgs)internalOperation.Args);
								break;
							case "NodeDeleted":
								OnNodeDeleted((NodeEventArgs)internalOperation.Args);
								break;
							case "NodeChanged":
								OnNodeChanged((NodeEventArgs)internalOperation.Args);
								break;
						}
					}
					delayedOperations.Clear();
					delayedOperations = null;
				}
			}
			finally
			{
				isRefreshCompleted = false;
				if (refreshed != null)
					this.refreshed(this, System.EventArgs.Empty);
			}
		}

    /// <summary>
    /// The stack is cleared even if a handler throws, so a failure does not leave stale parents for
    /// the next load.
    /// </summary>
    private void NotifyNodesChanged()
		{
			try
			{
				while (changedNodes.Count > 0)
					OnNodeChildrenInvalidated(changedNodes.Pop() as INode);
			}
			finally
			{
				changedNodes.Clear();
			}
		}
		#endregion

    #endregion

		/// <summary>
		/// Names are compared exactly, case included.
		/// </summary>
		public bool IsPropertySupported(String propertyName)
		{
			return (propertyName == "AllowRename") || (propertyName == "AllowDelete")
				|| (propertyName == "AllowRefresh") || (propertyName == "AllowProperties");
		}

		public virtual object GetProperty(String propertyName)
		{
			switch (propertyName)
			{
				case "AllowRename":
					return allowRenameMenu;
				case "AllowDelete":
					return allowDeleteMenu;
				case "AllowRefresh":
					// AllowRefresh also reads false while OnRefreshed replays queued
					// notifications.
					return allowRefreshMenu && !isRefreshCompleted;
				case "AllowProperties":
					return allowPropertiesMenu;
				default:
					return null;
			}
		}

		/// <summary>
		/// Unknown names are ignored. The value must be a boxed bool: any other type throws
		/// InvalidCastException, and null throws NullReferenceException.
		/// </summary>
		public virtual void SetProperty(String propertyName, object value)
		{
			switch (propertyName)
			{
				case "AllowRename":
					allowRenameMenu = (bool)value;
					break;
				case "AllowDelete":
					allowDeleteMenu = (bool)value;
					break;
				case "AllowRefresh":
					allowRefreshMenu = (bool)value;
					break;
				case "AllowProperties":
					allowPropertiesMenu = (bool)value;
					break;
			}			
		}

		#endregion
  }
} 
