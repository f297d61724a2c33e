/*
 * Tracks which database objects the user has checked in a hierarchy tree and keeps the selection
 * in ht_objs, keyed by collection item type; an empty list stands for the whole collection. Check
 * events flow through treeObjects_NodeStateChanged into UpdateNodeInDictionary,
 * RemoveNodeFromDictionary and CheckNeedToEmpty, which add names, rebuild lists or collapse a list
 * to empty. CheckNodes works the other way, expanding and checking tree nodes from a saved
 * selection, and treeObjects_AfterExpand re-checks loaded children whose names are stored.
 * InitializeTree supplies the hierarchy that CheckNodes, StopRefresh and the path helpers act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.UI;
using Devart.Shell;
using Devart.Shell.Common.Hierarchy;
using Devart.Shell.Common.Hierarchy.External;
using Devart.Shell.Controls;

using CheckState = System.Windows.Forms.CheckState;
using NodeEventArgs = Crownwood.DotNetMagic.Controls.NodeEventArgs;

namespace Devart.SytaTor.SchemaTools
{
	public partial class ObjectSelectHierarchyControl : ScalableControl
	{
		/// <summary>
		/// Raised after every change to ht_objs made by this class, including clears and each tree
		/// check-state change.
		/// </summary>
		public event EventHandler SelectedObjectsChanged;
		/// <summary>
		/// Lock and Unlock are raised as a pair around CheckAllNodes, CheckNodes and each handled
		/// node state change.
		/// </summary>
		public event EventHandler Lock;
		public event EventHandler Unlock;
		private IContainer components;
		private ToolTip toolTip1;
		private Panel panel;
		private HierarchyControl treeObjects;
		/// <summary>
		/// Set by InitializeTree; CheckNodes casts it to DataConnectionHierarchy, so a hierarchy of
		/// another kind makes that method throw.
		/// </summary>
		private IHierarchy _hierarchy;
		/// <summary>
		/// Nesting depth of BeginUpdate/EndUpdate; only the outermost pair starts and stops the
		/// wait indicator and tree updating, e.g. Begin, Begin, End, End gives 0→1→2→1→0 with one
		/// start at 0 and one stop at 1.
		/// </summary>
		private int _lockCount;
		/// <summary>
		/// First segment of every path that CheckNodes builds.
		/// </summary>
		private string _databaseName;
		/// <summary>
		/// Maps a collection's item type to the names (from GetNodeName) of checked objects in it;
		/// an empty list means the whole collection is selected, as written by
		/// UpdateCollectionInDictionary and read by CheckNodes.
		/// </summary>
		private Dictionary<string, List<string>> ht_objs = new Dictionary<string, List<string>>();
		/// <summary>
		/// Quote-object-names option passed to GetNameWithSchema when no GetObjectNameFunc is set.
		/// </summary>
		private GenericOptions _options = new GenericOptions(new KeyValuePair<string, object>("QuoteObjectNames", true));
		/// <summary>
		/// Optional override for how GetNodeName turns a DbObject into its stored name.
		/// </summary>
		private Func<IDbObject, string> _getObjectNameFunc;

		public ObjectSelectHierarchyControl()
		{
			InitializeComponent();
			// Registering the tooltip in components makes Dispose release it along with the
			// container.
			components.Add(toolTip1);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		public bool HasNodes
		{
			get { return treeObjects.Nodes.Count > 0; }
		}

		/// <summary>
		/// Returnes the dictionary that contains arrays of selected objects by type
		/// </summary>
		public IDictionary<string, List<string>> SelectedObjects
		{
			get
			{
				// Lists are sorted in place on every read, and the inner dictionary itself is
				// returned, so changes a caller makes to it change this control's selection.
				foreach (string key in ht_objs.Keys)
					ht_objs[key].Sort();
				return ht_objs;
			}
		}
		
		public bool HasSelectedObjects
		{
			// True as soon as any type key exists, including one with an empty list that means the
			// whole collection.
			get { return ht_objs.Count > 0; }
		}

		/// <summary>
		/// Gets or sets currently selected database name
		/// </summary>
		public string DatabaseName
		{
			get { return _databaseName; }
			set { _databaseName = value; }
		}

		/// <summary>
		/// Checks if all objects in hierarchy are selected
		/// </summary>
		public bool AllObjectsSelected
		{
			get
			{
				// Only root nodes whose tag holds a collection are tested; an empty tree counts as
				// all selected, and the first such root that is unchecked or indeterminate gives
				// false.
				bool b = true;
				Node node = treeObjects.GetFirstNode();
				if (node == null)
					return b;
				do
				{
					INode nd = ((INode)(node.Tag));
					if (nd != null && node.Parent == null && nd.NodeObject is IDbObjectCollection)
					{
						if (node.CheckState != Crownwood.DotNetMagic.Controls.CheckState.Checked)
						{
							b = false;
							break;
						}
					}
					node = node.NextNode;
				} while (node != null);
				return b;
			}
		}

		public Func<IDbObject, string> GetObjectNameFunc
		{
			get
			{
				return _getObjectNameFunc;
			}
			set
			{
				_getObjectNameFunc = value;
			}
		}

		/// <summary>
		/// Protected event invocator
		/// </summary>
		/// <param name="e"></param>
		protected void OnSelectedObjectsChanged(EventArgs e)
		{
			if (SelectedObjectsChanged != null)
				SelectedObjectsChanged(this, e);
		}

		public void CheckAllNodes()
		{
			// Unlike UncheckAllNodes, ht_objs is not changed here; the selection is updated only
			// if the tree raises NodeStateChanged for the new check states.
			InvokeLock();
			try
			{
				treeObjects.SetNodeChecked(null, CheckState.Checked);
			}
			finally
			{
				InvokeUnlock();
			}
		}

		public void UncheckAllNodes()
		{
			ServiceManager.Wait.Start();
			try
			{
				treeObjects.SetTreeNodesChecked(null, CheckState.Unchecked);
				// The dictionary is cleared directly and the change event raised, and the wait
				// indicator is stopped in finally even if unchecking throws.
				ht_objs.Clear();
				OnSelectedObjectsChanged(EventArgs.Empty);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		public void BeginUpdate()
		{
			// Calls must be balanced; each EndUpdate undoes one BeginUpdate.
			if (_lockCount == 0)
			{
				ServiceManager.Wait.Start();
				treeObjects.BeginUpdate();
			}
			++_lockCount;
		}

		public void EndUpdate()
		{
			if (_lockCount == 1)
			{
				treeObjects.EndUpdate();
				ServiceManager.Wait.Stop();
			}
			--_lockCount;
		}

		public virtual void Clear()
		{
			// Removes the tree's hierarchies, then empties the selection and raises
			// SelectedObjectsChanged.
			treeObjects.ClearHierarchies();
			ClearObjects();
		}

		public void ClearObjects()
		{
			ht_objs.Clear();
			OnSelectedObjectsChanged(EventArgs.Empty);
		}

		public virtual void InitializeTree(IHierarchy hierarchy)
		{
			// The tree and selection are cleared only for a non-null hierarchy; a null one still
			// replaces _hierarchy and is passed to AddHierarchy.
			if (hierarchy != null)
				Clear();
			_hierarchy = hierarchy;
			treeObjects.AddHierarchy(hierarchy);
		}

		public void CheckNodes(IDictionary<string, IList<string>> selectedItems)
		{
			// Takes a dictionary of the same shape as SelectedObjects; the current selection is
			// dropped first, then each item is expanded in the tree and checked.
			ClearObjects();
			ServiceManager.Wait.Start();

			InvokeLock();
			try
			{
				var connectionSupport = ((DataConnectionHierarchy)_hierarchy).ConnectionSupport;
				var nameResolver = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();
				// The database name is length-checked, trimmed and quoted if reserved before it
				// becomes the path prefix.
				var name = nameResolver.Validate(DatabaseName, ValidateOptions.ValidateLength | ValidateOptions.AutoQuoteReserved | ValidateOptions.Trim);

				foreach (string type in selectedItems.Keys)
				{
					// An empty list selects the whole collection: a throwaway object is created
					// under the database with dummy name "A", or "A.B" when the server supports
					// the SchemaType property and so has an extra level, and its path minus the
					// last segment is the collection node to check.
					if (selectedItems[type].Count == 0)
					{
						var path = connectionSupport.ServerInformation.IsPropertySupported("SchemaType")
							? name + ".A.B"
							: name + ".A";

						var dbObject = connectionSupport.CreateObjectByType(path, false, false, false, string.Empty, type);
						var objectPath = dbObject.GetPath();
						// Path segments are separated by '\x1', so "X\x1Y\x1Z" becomes "X\x1Y";
						// the path must contain at least one separator, because LastIndexOf
						// returns -1 otherwise and Remove throws.
						objectPath = objectPath.Remove(objectPath.LastIndexOf('\x1'));
						var item = _hierarchy.ExpandPath(objectPath, false, true, true);
						if (item != null)
							treeObjects.SetNodeChecked(item, CheckState.Checked);
					}
					else
					{
						foreach (string item in selectedItems[type])
						{
							// Each item is validated like the database name and appended after it
							// to form the object path.
							string path = name + "." + nameResolver.Validate(item, ValidateOptions.ValidateLength | ValidateOptions.AutoQuoteReserved | ValidateOptions.Trim);
							var dbObject = connectionSupport.CreateObjectByType(path, false, false, false, string.Empty, type);
							// ExpandPath is asked not to create missing nodes; items it cannot
							// find give null and are skipped.
							var node = _hierarchy.ExpandPath(dbObject.GetPath(), false, true, true);
							if (node != null)
								treeObjects.SetNodeChecked(node, CheckState.Checked);
						}
					}
				}
			}
			finally
			{
				// Unlock and stopping the wait indicator run even when building a path throws.
				InvokeUnlock();
				ServiceManager.Wait.Stop();
			}
		}

		#region Cancellation

		/// <summary>
		/// With wait true, messages are pumped through DoEvents until the refresh ends, so other UI
		/// code can run meanwhile; with wait false, a running refresh is asked to stop and the
		/// method returns without waiting.
		/// </summary>
		public void StopRefresh(bool wait)
		{
			if (_hierarchy == null)
				return;
			Cursor = Cursors.WaitCursor;
			try
			{
				if (wait)
				{
					while (_hierarchy.IsRefreshing)
					{
						Application.DoEvents();
					}
				}
				else
				{
					if (_hierarchy.IsRefreshing)
					{
						_hierarchy.StopRefresh();
					}
				}
			}
			finally
			{
				// The wait cursor set above is restored however the method exits.
				Cursor = Cursors.Arrow;
			}
		}

		#endregion

		/// <summary>
		/// Selects the first available node
		/// </summary>
		public void SelectFirstNode()
		{
			Node node = treeObjects.GetFirstNode();
			if (node != null)
			{
				treeObjects.SelectNode(node);
				// The first node is both selected and scrolled to the top of the view.
				treeObjects.SetTopNode(node);
			}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			try
			{
				base.SetBoundsCore(x, y, width, height, specified);
			}
			catch (NotSupportedException)
			{
				// AdjustControls runs before the exception is rethrown, so the caller still sees
				// the failure.
				AdjustControls();
				throw;
			}
		}


		/// <summary>
		/// Updates a specific node in inner dictionary
		/// </summary>
		/// <param name="node"></param>
		/// <param name="check"></param>
		protected void UpdateNodeInDictionary(INode node, bool check)
		{
			// An object node with a parent is recorded by name under its parent collection's type,
			// and the parent must be a collection or NotSupportedException is thrown. A root node
			// or a collection node instead updates its whole collection. Unchecking here removes
			// nothing for object nodes; removals go through RemoveNodeFromDictionary.
			if (node.ParentNode != null && !(node.NodeObject is IDbObjectCollection))
			{
				IDbObjectCollection collection = node.ParentNode.NodeObject as IDbObjectCollection;
				string type = null;
				if (collection != null)
					type = collection.ItemType;
				else
					throw new NotSupportedException();

				DbObjectExtendedCollection dbObjCollection = collection as DbObjectExtendedCollection;
				string name = GetNodeName(node.NodeObject);
				bool existsInSubCollection = false;
				// When the name equals a subcollection's item type, the node stands for that
				// subcollection, which is updated as a whole instead of being stored as a name.
				if (dbObjCollection != null && dbObjCollection.SubCollections != null)
					foreach (IDbObjectCollection subCollection in dbObjCollection.SubCollections)
						if (subCollection.ItemType == name)
						{
							existsInSubCollection = true;
							UpdateCollectionInDictionary(subCollection, check);
							break;
						}

				if (check)
				{
					if (!ht_objs.ContainsKey(type))
						ht_objs.Add(type, new List<string>());
					if (!existsInSubCollection)
					{
						var objs = ht_objs[type];
						// A name is added only once, so repeated check events do not create
						// duplicates.
						if (objs.IndexOf(name) == -1)
							objs.Add(name);
					}
				}
			}
			else
			{
				IDbObjectCollection c = node.NodeObject as IDbObjectCollection;
				UpdateCollectionInDictionary(c, check);
			}
		}

		#region Private methods

		/// <summary>
		/// Finds a Hierarchy node for the corresponding collection
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private Node FindCollectionNodeByType(string type)
		{
			// Scans root nodes and returns the first whose collection ItemType equals type, or
			// null if none matches or the tree is empty.
			Node node = treeObjects.GetFirstNode();
			if (node == null)
				return null;
			do
			{
				INode nd = ((INode)(node.Tag));
				if (nd != null && node.Parent == null && nd.NodeObject is IDbObjectCollection)
				{
					string nodeType = ((IDbObjectCollection)nd.NodeObject).ItemType;
					if (nodeType == type)
						return node;
				}
				node = node.NextNode;
			} while (node != null);
			return null;
		}

		/// <summary>
		/// Updates the node's collection in inner dictionary
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="check"></param>
		private void UpdateCollectionInDictionary(IDbObjectCollection collection, bool check)
		{
			string name = collection.ItemType;
			// Unchecking drops the type key whenever it is present, whatever the list holds.
			if (!check)
			{
				if (ht_objs.ContainsKey(name))
				{
					if (ht_objs[name].Count >= 0)
						ht_objs.Remove(name);
				}
			}
			else
			{
				// Checking leaves an empty list, the marker for the whole collection, discarding
				// any individual names.
				if (!ht_objs.ContainsKey(name))
					ht_objs.Add(name, new List<string>());
				else
					ht_objs[name].Clear();
			}

			DbObjectExtendedCollection eCollection = collection as DbObjectExtendedCollection;
			// Subcollections get the same check flag recursively, so checking a collection also
			// marks each of its subcollections as fully selected.
			if (eCollection != null && eCollection.SubCollections != null)
				foreach (IDbObjectCollection subCollection in eCollection.SubCollections)
				{
					UpdateCollectionInDictionary(subCollection, check);
				}
		}

		/// <summary>
		/// Checks if we need to empty selected root nodes
		/// </summary>
		private void CheckNeedToEmpty()
		{
			// Finds the first checked root collection that has a dictionary entry, clears its list
			// so it reads as the whole collection, and stops there. For example, if checking the
			// last unchecked table makes the root Checked, a list ["a", "b"] becomes [].
			Node node = treeObjects.GetFirstNode();
			if (node == null)
				return;
			do
			{
				INode nd = ((INode)(node.Tag));
				if (nd != null && node.Parent == null && nd.NodeObject is IDbObjectCollection)
				{
					string nodeType = ((IDbObjectCollection)nd.NodeObject).ItemType;
					if (node.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Checked && ht_objs.ContainsKey(nodeType))
					{
                        ht_objs[nodeType].Clear();
						break;
					}
				}
				node = node.NextNode;
			} while (node != null);
		}

		/// <summary>
		/// Deletes the node by its type from dictionary. Selects all the object in that node if they are not selected before. Update the dictionary
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="parentNode"></param>
		private void RemoveNodeFromDictionary(IList<INode> nodes, INode parentNode)
		{
			// Handles unchecking a non-root node: parentNode is that node and its parent must be a
			// collection, or NotSupportedException is thrown. A subcollection is dropped as a
			// whole; otherwise the name is removed and the list is rebuilt from nodes of the same
			// type, so a whole-collection entry becomes explicit. For example, an empty Tables
			// list with nodes t1 and t3 becomes [t1, t3].
			IDbObjectCollection c = parentNode.ParentNode.NodeObject as IDbObjectCollection;
			string type = null;
			if (c != null)
				type = c.ItemType;
			else
				throw new NotSupportedException();

			DbObjectExtendedCollection dbObjCollection = c as DbObjectExtendedCollection;
			string name = GetNodeName(parentNode.NodeObject);
			bool innerNodeExists = false;
			if (dbObjCollection != null && dbObjCollection.SubCollections != null)
				foreach (IDbObjectCollection subCollection in dbObjCollection.SubCollections)
					if (subCollection.ItemType == name)
					{
						innerNodeExists = true;
						UpdateCollectionInDictionary(subCollection, false);
						break;
					}

			if (!innerNodeExists)
			{
				if (ht_objs.ContainsKey(type))
                    ht_objs[type].Remove(name);
				foreach (INode nd in nodes)
					// check for root node - skip it
					if (nd.ParentNode != null)
					{
						IDbObjectCollection parentCollection = nd.ParentNode.NodeObject as IDbObjectCollection;
						string parentCollType = null;
						if (parentCollection != null)
							parentCollType = parentCollection.ItemType;
						else
							throw new NotSupportedException();

						if (parentCollType == type)
							UpdateNodeInDictionary(nd, true);
					}
			}

			// no items selected in this collection, delete the collection
			if (ht_objs.ContainsKey(type) && ht_objs[type].Count == 0)
				ht_objs.Remove(type);
		}

		/// <summary>
		/// Gets the name of the AxNode, considering the object is a databaseObject or something else
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private string GetNodeName(object node)
		{
			// Collections are named by ItemType; other objects use GetObjectNameFunc when set,
			// else GetNameWithSchema with quoting.
			DbObjectCollection dbObjCol = node as DbObjectCollection;
			if (dbObjCol != null)
				return dbObjCol.ItemType;

			DbObject dbObj = node as DbObject;
			if (GetObjectNameFunc == null)
				return dbObj.GetNameWithSchema(_options);
			else
				return GetObjectNameFunc(dbObj);
		}

		/// <summary>
		/// Returns the AxNode with specific Path. Creates the path if it does not exist in the tree
		/// </summary>
		/// <param name="node"></param>
		/// <param name="createPath"></param>
		/// <returns></returns>
		private INode GetNodeByPath(INode node, bool createPath)
		{
			// DbObjects get their schema path; other nodes join their own and their ancestors'
			// DisplayText with '\x1', root first. For example, C under B under A gives "B\x1C",
			// then "A\x1B\x1C".
			string path = string.Empty;
			if (node.NodeObject is DbObject)
				path = GetDbObjectPath((DbObject)node.NodeObject);
			else
			{
				path = node.DisplayText;
				// build full path
				for (INode n = node.ParentNode; n != null; n = n.ParentNode)
				{
					path = string.IsNullOrEmpty(path) == false
						? string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", n.DisplayText, '\x1', path)
						: n.DisplayText;
				}
			}
			return GetHierarchyNodeByPath(path, createPath);
		}

		/// <summary>
		/// Returns the hierarchy node of the DbObject considering the dependencies shifting
		/// </summary>
		/// <param name="o"></param>
		/// <param name="createPath"></param>
		/// <returns></returns>
		private INode GetDbObjectNode(DbObject o, bool createPath)
		{
			return GetHierarchyNodeByPath(GetDbObjectPath(o), createPath);
		}

		/// <summary>
		/// Returns hierarchy node by path using all Expands/Locks. The node is expanded and returned
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private INode GetHierarchyNodeByPath(string path, bool createpath)
		{
			// Pending messages are processed before expanding. Only HierarchyBase hierarchies can
			// be searched; any other gives null, and exceptions are reported through
			// ServiceManager and give null.
			Application.DoEvents();
			try
			{
				return _hierarchy is HierarchyBase
					? ((HierarchyBase)_hierarchy).ExpandPath(path, createpath, true, true)
					: null;
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(this, exc);
				return null;
			}
		}

		private string GetDbObjectPath(DbObject o)
		{
			// When the Dependencies feature is on, a dependency resolves to the object it
			// references, so its path points at that object.
			if (ServiceManager.Features.IsAvailable("Dependencies"))
			{
				DbDependency dep = o as DbDependency;
				if (dep != null)
					o = dep.ReferencedObject;
			}
			IDataConnectionHierarchy hierarchy = _hierarchy as IDataConnectionHierarchy;
			if (hierarchy != null)
			{
				SchemaType schemaType = hierarchy.SchemaType;
				DbTrigger trigger = o as DbTrigger;
				// Triggers use their alternative path for the hierarchy's schema type; without a
				// data-connection hierarchy the path is empty.
				if (trigger != null)
					return trigger.GetAlternativePath(schemaType);
				else
					return o.GetPath(schemaType);
			}
			return string.Empty;
		}

		void InvokeLock()
		{
			if (Lock != null)
				Lock(this, EventArgs.Empty);
		}

		void InvokeUnlock()
		{
			if (Unlock != null)
				Unlock(this, EventArgs.Empty);
		}

		#endregion

		#region Event handlers

		private void treeObjects_NodeStateChanged(object sender, NodeStateChangeEventArgs e)
		{
			InvokeLock();
			// Unchecking a non-root node rebuilds its collection's list from e.CheckedNode. A node
			// with a state otherwise updates the dictionary, except an indeterminate root, which
			// is ignored. With no node, every node in e.CheckedNode is added.
			if (e.CheckState != CheckState.Checked && e.Node != null && e.Node.ParentNode != null)
				RemoveNodeFromDictionary(e.CheckedNode, e.Node);
			else if (e.Node != null)
			{
				if (e.Node.ParentNode != null || e.CheckState != CheckState.Indeterminate)
					UpdateNodeInDictionary(e.Node, e.CheckState == CheckState.Checked);
			}
			else
			{
				foreach (INode nd in e.CheckedNode)
					UpdateNodeInDictionary(nd, true);
			}

			// Checking a non-root node may complete a collection, so CheckNeedToEmpty can turn its
			// name list into the whole-collection marker.
			if (e.CheckState == CheckState.Checked && e.Node != null && e.Node.ParentNode != null)
				CheckNeedToEmpty();

			OnSelectedObjectsChanged(EventArgs.Empty);
			InvokeUnlock();
		}

		private void treeObjects_AfterExpand(TreeControl tc, NodeEventArgs e)
		{
			INode nd = e.Node.Tag as INode;
			if (nd == null)
				return;

			// The expanded node's object is cast to IDbObjectCollection, so expanding any other
			// kind of node throws here.
			string type = ((IDbObjectCollection)nd.NodeObject).ItemType;
			if (!ht_objs.ContainsKey(type))
				return;

			IDataConnectionHierarchy hierarchy = _hierarchy as IDataConnectionHierarchy;
			ISchemaObjectNameConverter nameResolver = null;
			if (hierarchy != null)
				nameResolver = ServiceManager.GetContainer(hierarchy.ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();

			// A copy is iterated so the loop is not broken if checking a child changes
			// ht_objs[type] through NodeStateChanged.
			List<string> names = new List<string>(ht_objs[type]);
			foreach (string name in names)
			{
				foreach (Node child in e.Node.Nodes)
				{
					// A child matches by exact text, or, when a data-connection hierarchy exists,
					// by the provider's case-insensitive name comparison; an empty list checks no
					// child here.
					if (child.Text == name || hierarchy != null && nameResolver.Compare(child.Text, name, ValidateOptions.IgnoreCase) == 0)
					{
						child.CheckState = Crownwood.DotNetMagic.Controls.CheckState.Checked;
						break;
					}
				}
			}
		}

		private void treeObjects_Lock(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
		}

		private void treeObjects_Unlock(object sender, UnlockEventArgs e)
		{
			// After an unlock with nothing selected, the first node gets selected so the tree
			// always shows a current node.
			if (treeObjects.SelectedNodes.Count == 0 && treeObjects.GetFirstNode() != null)
				treeObjects.SelectNode((INode)treeObjects.GetFirstNode().Tag, true);
			Cursor = Cursors.Arrow;
		}

		private void treeObjects_HierarchyError(object sender, HierarchyAsyncErrorEventArgs e)
		{
			// Yes continues loading, Ignore All suppresses further errors, and No or any other
			// result stops the hierarchy operation.
			string message = string.Format(CultureInfo.CurrentCulture, ProviderSR.HierarchyAsyncError, e.Exception.Message);
			string[] buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.IgnoreAllErrors };
			switch (ServiceManager.Messages.ShowMessage(this, message, ServiceManager.Messages.DefaultCaption, buttons, 0, 1, MessageIcon.Warning))
			{
				case 0:
					e.ErrorAction = HierarchyErrorAction.Continue;
					break;
				case 2:
					e.ErrorAction = HierarchyErrorAction.IgnoreAll;
					break;
				default:
					e.ErrorAction = HierarchyErrorAction.Stop;
					break;
			}
		}

		#endregion
	}
}
