/*
 * Two-pane selector for database objects: a check-box tree of hierarchy nodes on the left and a
 * sorted list of the checked leaf objects on the right. The tree is the source of truth. The Add,
 * Remove, Delete-key and double-click actions only check or uncheck tree nodes, and the
 * NodeStateChanged handler then calls UpdateSelectedList and SelectNodeToList to bring
 * selectedItems and the list box into line. StoreTree snapshots the checked objects and the
 * current path so that a later RestoreTree can re-check them and reselect the path after a
 * refresh. BeginCustom/EndCustom lock the tree and raise Lock/Unlock, while BeginUpdate/EndUpdate
 * nest through a counter that also holds off button updates.
 */
namespace Devart.SytaTor
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Resources;
	using System.Threading;
	using System.Windows.Forms;

	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Repository;

	using Wintellect.PowerCollections;

	using Devart.Common;

	using Devart.SytaTor.Data;
	using Devart.SytaTor.DbObjects;

	using Devart.Shell;
	using Devart.Shell.Common;
	using Devart.Shell.Common.Hierarchy;
	using Devart.Shell.Controls;

	/// <summary>
	/// Control for the selection of database objects.
	/// </summary>
	[DesignerCategory("")]
	public class ObjectSelectControl : ScalableControl
	{
		private IContainer components;

		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Snapshot of checked nodes, filled by StoreTree from every type list in selectedItems;
		/// RestoreTree consumes it and always clears it afterwards.
		/// </summary>
		private IList selectedNodes = new ArrayList();
		/// <summary>
		/// Maps an item type string to a SortedList of nodes. Within each list the key is either a
		/// Pair of the node's position among its parent's children and its owner, or its display
		/// text. SelectNodeToList keeps these entries in step with the list box items.
		/// </summary>
		private Hashtable selectedItems = new Hashtable();

		private PanelControl pnHeader;
		private PanelControl pnSelect;
		private LabelControl lbLeftText;
		private LabelControl lbRightText;
		private ImageList imageList2;
		protected HierarchyControl hcObjects;
		protected ImageListBox lbxDbObjects;
		protected DevExpress.XtraEditors.SimpleButton btRemove;
		protected DevExpress.XtraEditors.SimpleButton btAdd;
		protected DevExpress.XtraEditors.SimpleButton btRemoveAll;
		protected DevExpress.XtraEditors.SimpleButton btAddAll;
		/// <summary>
		/// Path saved by StoreTree. Null means RestoreTree does no reselection, and an empty string
		/// means it selects the first tree node.
		/// </summary>
		private string expandPath;
		private IHierarchy hierarchy;
		private bool showHeader = false;
		/// <summary>
		/// Only SelectRootObjects sets this; SelectNodeToList reads it to decide whether a change
		/// counts as a user modification.
		/// </summary>
		private bool customSelecting = false;
		private bool modified = false;
		/// <summary>
		/// Nesting depth of BeginUpdate calls; UpdateButtons does nothing while it is above zero.
		/// </summary>
		private int updateCounter;
		private EventHandler selectedObjectsChanged;
		private EventHandler onLock;
		private EventHandler onUnlock;
		private bool useFullName = true;
		private ImageList imageList1;

		/// <summary>
		/// Initializes an instance of <see cref="ObjectSelectControl"/> class.
		/// </summary>
		public ObjectSelectControl()
		{
			InitializeComponent();

			var images = ServiceManager.Images;
			// Without an image service the buttons keep no image and the list box gets no image
			// list; the tooltips below are set either way.
			if (images != null)
			{
				btAdd.Image = ServiceManager.Images.GetImage(53);
				btRemove.Image = ServiceManager.Images.GetImage(52);
				btAddAll.Image = ServiceManager.Images.GetImage(57);
				btRemoveAll.Image = ServiceManager.Images.GetImage(56);
				lbxDbObjects.ImageList = images.ImageList;
			}

			toolTip1.SetToolTip(btAdd, ProviderSR.ObjectSelectControl_AddButtonToolTip);
			toolTip1.SetToolTip(btRemove, ProviderSR.ObjectSelectControl_RemoveButtonToolTip);
			toolTip1.SetToolTip(btAddAll, ProviderSR.ObjectSelectControl_AddAllButtonToolTip);
			toolTip1.SetToolTip(btRemoveAll, ProviderSR.ObjectSelectControl_RemoveAllButtonToolTip);

			// Adding the tooltip to the container means it is released when Dispose disposes
			// components.
			components.Add(toolTip1);
		}

		/// <summary>
		/// Releases the resources used by the <see cref="ObjectSelectControl"/>.
		/// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhooks the five tree handlers that InitializeComponent subscribed, before the
				// container is disposed.
				hcObjects.SelectionChanged -= new EventHandler(HierarchyTree_SelectionChanged);
				hcObjects.Lock -= new EventHandler(hcObjects_Lock);
				hcObjects.Unlock -= new EventHandler<UnlockEventArgs>(hcObjects_Unlock);
				hcObjects.HierarchyError -= new EventHandler<HierarchyAsyncErrorEventArgs>(hcObjects_HierarchyError);
				hcObjects.NodeStateChanged -= new EventHandler<NodeStateChangeEventArgs>(HierarchyTree_NodeStateChanged);

				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Properties

		/// <summary>
		/// Gets a value indicating if HierarchyControl object has root nodes.
		/// </summary>
		public bool HasNodes
		{
			get { return hcObjects.Nodes.Count > 0; }
		}

		/// <summary>
		/// Gets selected hashtable of database objects.
		/// </summary>
		public Hashtable SelectedObjects
		{
			get { return selectedItems; }
		}

		/// <summary>
		/// Show or hide header panel in this component
		/// </summary>
		public bool ShowHeader
		{
			get { return showHeader; }
			set
			{
				showHeader = value;
				// The header panel is docked to the top, so a height of 0 hides it and the
				// fill-docked select panel takes the space.
				this.pnHeader.Height = showHeader ? 24 : 0;
			}
		}

		/// <summary>
		/// Gets or sets text in header above available objects
		/// </summary>
		public string LeftText
		{
			get { return lbLeftText.Text; }
			set { lbLeftText.Text = value; }
		}

		/// <summary>
		/// Gets or sets text in header above selected objects
		/// </summary>
		public string RightText
		{
			get { return lbRightText.Text; }
			set { lbRightText.Text = value; }
		}

		/// <summary>
		/// Gets number of selected database objects.
		/// </summary>
		public int SelectedObjectsCount
		{
			get
			{
				int result = 0;
				// SelectNodeToList only ever stores SortedList values, so the cast holds. Types
				// whose lists became empty still sit in the table and add 0 to the sum.
				foreach (DictionaryEntry type in selectedItems)
				{
					SortedList objects = type.Value as SortedList;
					result += objects.Count;
				}
				return result;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the full names of the objects should be used in the dialog box.
		/// </summary>
		/// <value>true if the full names of the objects should be used in the dialog box; otherwise, false.</value>
		public bool UseFullName
		{
			get { return useFullName; }
			set { useFullName = value; }
		}

		/// <summary>
		/// Gets a value that indicates whether the user modified the collection of selected objects using the selection UI. Is set to true if selection changes do not come from software (i.e. using API).
		/// </summary>
		/// <value>true if the user modified the collection of selected objects using the selection UI; otherwise, false.</value>
		public bool Modified
		{
			get { return modified; }
		}

		#endregion

		/// <summary>
		/// Suspends visual changing of control.
		/// </summary>
		public void BeginUpdate()
		{
			// Only the outermost call starts the wait indicator and suspends drawing. With two
			// nested BeginUpdate calls the counter reaches 2, and only the second EndUpdate
			// resumes drawing.
			if (updateCounter == 0)
			{
				ServiceManager.Wait.Start();

				hcObjects.BeginUpdate();
				lbxDbObjects.BeginUpdate();
			}
			updateCounter++;
		}

		/// <summary>
		/// Resume layout logic.
		/// </summary>
		public void EndUpdate()
		{
			// The counter is decremented before UpdateButtons is called, because UpdateButtons
			// returns at once while the counter is above zero.
			if (updateCounter == 1)
			{
				hcObjects.EndUpdate();
				lbxDbObjects.EndUpdate();

				ServiceManager.Wait.Stop();
				updateCounter--;

				this.UpdateButtons();
			}
			else
			{
				updateCounter--;
			}
		}

		/// <summary>
		/// Clears hierarchy control.
		/// </summary>
		public virtual void Clear()
		{
			hcObjects.ClearHierarchies();
			this.ClearObjects();
		}

		/// <summary>
		/// Clear selected objects
		/// </summary>
		public void ClearObjects()
		{
			this.lbxDbObjects.Items.Clear();
			this.selectedItems.Clear();
			// Raises SelectedObjectsChanged even when nothing was selected before.
			this.OnSelectedObjectsChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Initializes hierarchy control.
		/// </summary>
		/// <param name="hierarchy">A root node to initialize with.</param>
		public virtual void InitializeTree(IHierarchy hierarchy)
		{
			// Clearing happens only for a non-null hierarchy, but a null one is still stored and
			// handed to AddHierarchy.
			if (hierarchy != null)
			{
				this.Clear();
			}
			this.hierarchy = hierarchy;
			hcObjects.AddHierarchy(hierarchy);
		}

		/// <summary>
		/// Selects root node if it has name from <paramref name="objectNames"/> parameter.
		/// </summary>
		/// <param name="objectNames">Names of root nodes that must be selected.</param>
		public void SelectRootObjects(ICollection<string> objectNames)
		{
			// While this flag is set, SelectNodeToList sets Modified to false. The finally block
			// resets the flag even if a path lookup throws.
			customSelecting = true;
			try
			{
				// Unchecks everything first, so afterwards exactly the root objects that were
				// found are checked. Names whose path is not found are skipped silently.
				CheckAllNodes();
				foreach (string expand_path in objectNames)
				{
					INode hierarchyNode = hierarchy.ExpandPath(expand_path, false, true, true);
					if (hierarchyNode != null)
					{
						hcObjects.SetNodeChecked(hierarchyNode, CheckState.Checked);
					}
				}
			}
			finally
			{
				customSelecting = false;
			}
		}

		/// <summary>
		/// Saves tree settings (selection, opened nodes) and return expand path.
		/// </summary>
		/// <returns></returns>
		public string StoreTree()
		{
			// Only the first selected tree node is considered, and only an IDbObjectNode yields a
			// path. Anything else stores an empty string, which RestoreTree turns into selecting
			// the first node.
			var infos = hcObjects.SelectedNodes;

			var dbObjectNode = infos.Count > 0 ? infos[0] : null;
			this.expandPath = dbObjectNode is IDbObjectNode ? ((DbObject)dbObjectNode.NodeObject).GetPath() : string.Empty;

			// Collects nodes from every type list, so RestoreTree re-checks objects of all types
			// together.
			this.selectedNodes.Clear();

			foreach (DictionaryEntry hierarhyList in this.SelectedObjects)
			{
				foreach (DictionaryEntry pair in (SortedList)hierarhyList.Value)
				{
					this.selectedNodes.Add(pair.Value);
				}
			}

			return this.expandPath;
		}

		/// <summary>
		/// Restores control state before refresh, using <see cref="ObjectSelectControl.StoreTree"/> caching method, with ability to replace expand path by other value.
		/// </summary>
		/// <param name="expandPath">Path that will be used for restore.</param>
		/// <remarks>If <paramref name="expandPath"/> is null, <see cref="ObjectSelectControl.StoreTree"/>method result will be used. Otherwise, result of
		/// <see cref="ObjectSelectControl.StoreTree"/> method will be used, but expand path will be replaced by given value.</remarks>
		public void RestoreTree(string expandPath)
		{
			RestoreTree(expandPath, true);
		}

		internal void RestoreTree(string expandPath, bool collapseAll)
		{
			// A null or empty argument keeps the path that StoreTree saved; any other value
			// replaces it.
			if (!string.IsNullOrEmpty(expandPath))
			{
				this.expandPath = expandPath;
			}
			try
			{
				// Re-checks the saved nodes before reselection, so the list is rebuilt even if no
				// path is restored.
				CheckNodes(selectedNodes);

				if (this.expandPath != null)
				{
					INode node = null;
					// An empty path selects the first tree node. For a real path, the node is
					// resolved by expansion before the optional CollapseAll, and that same node is
					// then passed to SelectNode.
					if (string.IsNullOrEmpty(this.expandPath))
					{
						if (collapseAll)
						{
							hcObjects.CollapseAll();
						}
						if (hcObjects.GetFirstNode() != null)
							node = (INode)hcObjects.GetFirstNode().Tag;
					}
					else
					{
						node = hierarchy.ExpandPath(this.expandPath, false, true, true);
						if (collapseAll)
						{
							hcObjects.CollapseAll();
						}
					}
					if (node != null)
					{
						hcObjects.SelectNode(node, true);
					}
				}
			}
			finally
			{
				// Clearing both snapshots means each StoreTree result can be restored only once.
				selectedNodes.Clear();
				this.expandPath = null;
			}
		}

		/// <summary>
		/// Selects nodes in hierarchy using <paramref name="selectedItem"/> parameter.
		/// </summary>
		/// <param name="selectedItem">Node(s) that will be checked.</param>
		/// <returns>True if a node was found and checked, otherwise False.</returns>
		public bool CheckNode(object selectedItem)
		{
			// DbObjectCollection is tested before IList, so such a collection is always resolved
			// as a single node even if it is also a list.
			ServiceManager.Wait.Start();
			this.BeginCustom();
			try
			{
				if (selectedItem is DbObjectCollection)
				{
					return this.CheckNode(selectedItem, true);
				}

				IList list = selectedItem as IList;
				if (list != null)
				{
					bool result = false;
					// Only the first list item is checked with updateView true, so only it is
					// selected and scrolled into view. The result is true if any item was found.
					// For example, with [tableA, tableB], both are checked but only tableA is
					// selected.
					for (int index = 0; index < list.Count; index++)
					{
						result |= this.CheckNode(list[index], index == 0);
					}
					return result;
				}

				return this.CheckNode(selectedItem, true);
			}
			finally
			{
				this.EndCustom();
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Expand tree node by it's path.
		/// </summary>
		/// <param name="path"></param>
		public void ExpandNodeByPath(string path)
		{
			// Any exception from ExpandPath is swallowed and leaves the tree unchanged; a null
			// result does the same.
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			INode node = null;
			try
			{
				node = this.hierarchy.ExpandPath(path, true, true, true);
			}
			catch
			{
				return;
			}

			if (node != null)
			{
				this.hcObjects.SelectNode(node, false);
				this.hcObjects.SetTopNode(node);
			}
		}

		/// <summary>
		/// Selects the database's node (the tree's first node for an empty name), opening it when asked.
		/// </summary>
		public void SelectDatabase(string database, bool expand)
		{
			// An empty name, or a name that resolves to no node, falls back to selecting the first
			// tree node.
			INode node = string.IsNullOrEmpty(database) ? null : GetNode(database, expand);
			if (node == null)
			{
				SelectFirstNode();
				return;
			}
			this.hcObjects.SelectNode(node, true);
			this.hcObjects.SetTopNode(node);
		}

		/// <summary>
		/// Stops refreshing operation.
		/// </summary>
		/// <param name="wait">If true then method will wait until all incomplete threads will be finished.</param>
		public void StopRefresh(bool wait)
		{
			if (this.hierarchy == null)
			{
				return;
			}

			// The cursor is reset to Arrow in the finally block, whatever it was before.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				if (wait)
				{
					// Asks the refresh to stop, then pumps messages until it finishes.
					if (this.hierarchy.IsRefreshing)
					{
						this.hierarchy.StopRefresh();
					}
					while (this.hierarchy.IsRefreshing)
					{
						// Pumps the message loop until the hierarchy reports that it is no longer
						// refreshing. This keeps the UI thread processing messages while it waits;
						// there is no timeout.
						Application.DoEvents();
					}
				}
				else
				{
					if (this.hierarchy.IsRefreshing)
					{
						this.hierarchy.StopRefresh();
					}
				}
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// Select first node in hierarchy.
		/// </summary>
		public void SelectFirstNode()
		{
			Crownwood.DotNetMagic.Controls.Node selectNode = this.hcObjects.GetFirstNode();
			if (selectNode != null)
			{
				this.hcObjects.SelectNode(selectNode);
				this.hcObjects.SetTopNode(selectNode);
			}
		}

		/// <summary>
		/// On NotSupportedException, AdjustControls runs before the exception is rethrown to the
		/// caller.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			try
			{
				base.SetBoundsCore(x, y, width, height, specified);
			}
			catch (NotSupportedException)
			{
				AdjustControls();
				throw;
			}
		}

		private bool CheckNode(object info, bool updateView)
		{
			if (info is IDataConnection && updateView)
			{
				this.CheckAll();
				return true;
			}
			else
			{

				INode infoNode = null;
				DbObject infoDbObject = info as DbObject;

				if (infoDbObject != null)
				{
					infoNode = GetNode(infoDbObject, false);
				}
				else
				{
					INode infoINode = info as INode;

					if (infoINode != null)
					{
						infoNode = GetNode(infoINode, false);
					}
					else
					{
						IDbObjectCollection infoCollection = info as IDbObjectCollection;

						if (infoCollection != null)
						{
							string name;
							if (infoCollection.OwnerObject == null)
							{
								name = infoCollection.Name;
							}
							else
							{
								name = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}",
									infoCollection.OwnerObject.Name, '\u0001', infoCollection.Name);
							}

							infoNode = GetNode(name, false);
						}
					}
				}

				if (infoNode != null)
				{
					// The node is always checked; it is selected and scrolled to the top only when
					// updateView is true.
					this.SetSelectedNode(infoNode, updateView);
				}

				return infoNode != null;
			}
		}

		/// <summary>
		/// True while CheckNodes re-checks saved nodes; UpdateButtons disables every button while
		/// it is set.
		/// </summary>
		private bool isPopulating;
		private void CheckNodes(IList nodeArray)
		{
			if (nodeArray.Count == 0)
			{
				return;
			}

			// The finally block clears isPopulating before EndUpdate, so the UpdateButtons call
			// that EndUpdate makes sees it false and can enable the buttons again. An empty list
			// returns before any locking.
			this.BeginCustom();
			this.isPopulating = true;
			this.BeginUpdate();
			try
			{
				foreach (object item in nodeArray)
				{
					INode node = item as INode;

					INode foundNode = GetNode(node, false);

					if (foundNode != null)
					{
						this.hcObjects.SetNodeChecked(foundNode, CheckState.Checked);
					}
				}
			}
			finally
			{
				this.isPopulating = false;
				this.EndUpdate();
				this.EndCustom();
			}
		}

		/// <summary>
		/// Despite its name this unchecks every tree node (a null target means all of them). It
		/// also empties selectedItems and the list directly, rather than waiting for state-change
		/// events, and refreshes the buttons in the finally block.
		/// </summary>
		private void CheckAllNodes()
		{
			ServiceManager.Wait.Start();

			try
			{
				hcObjects.SetTreeNodesChecked(null, CheckState.Unchecked);
				selectedItems.Clear();
				lbxDbObjects.Items.Clear();
				this.OnSelectedObjectsChanged(EventArgs.Empty);
			}
			finally
			{
				UpdateButtons();
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Linear scan for the first existing item whose node DisplayText sorts after the new name,
		/// compared case-insensitively with the invariant culture. With "alpha" and "delta"
		/// present, inserting "Beta" stops at "delta" and goes in at index 1. Equal names go after
		/// the existing ones.
		/// </summary>
		private void InsertListViewTreeItem(INode node, string name)
		{
			int i = 0;
			for (; i < lbxDbObjects.Items.Count; i++)
			{
				string itemName = ((INode)((ImageListBoxItem)lbxDbObjects.Items[i]).Value).DisplayText;
				if (string.Compare(name, itemName, StringComparison.InvariantCultureIgnoreCase) < 0)
					break;
			}

			this.lbxDbObjects.Items.Insert(i, new ImageListBoxItem(name, ServiceManager.Images.GetImageIndex(node.IconIndex, SkinColors.Blue), node));
		}

		/// <summary>
		/// Matches by reference to the node stored as the item value; returns -1 for null or for a
		/// node not in the list.
		/// </summary>
		private int GetListViewTreeItemIndex(INode node)
		{
			if (node == null)
			{
				return -1;
			}

			int index = 0;
			foreach (ImageListBoxItem item in lbxDbObjects.Items)
			{
				if (item.Value == node)
					return index;
				index++;
			}

			return -1;
		}

		/// <summary>
		/// Adds the node to or removes it from the list of selected objects.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="check"></param>
		protected void SelectNodeToList(INode node, bool check)
		{
			// Set on every call, so the last call wins: a programmatic change made after a user
			// change resets Modified to false.
			modified = !customSelecting;
			bool isString = node.NodeObject is string;

			// Only leaves without a nested hierarchy enter the list; checking any other node
			// leaves selectedItems unchanged here.
			if (node.IsAlwaysLeaf && !node.HasNestedHierarchy)
			{
				// The default type is "Code" for string node objects and "Table" otherwise. A
				// parent that is an IDbObjectCollection replaces it with the collection's
				// ItemType.
				string listItemType = (isString ? "Code" : "Table");
				string nameOfOwner = string.Empty;

				object key = null;

				if (node.ParentNode != null && node.ParentNode.NodeObject != null)
				{
					var parent = node.ParentNode.NodeObject as IDbObjectCollection;

					if (parent != null)
					{
						listItemType = parent.ItemType;

						SchemaType schemaType = SchemaType.None;
						var dataConnectionHierarchy = this.hierarchy as IDataConnectionHierarchy;

						if (dataConnectionHierarchy != null)
						{
							schemaType = dataConnectionHierarchy.SchemaType;
						}

						// Keys the object by its position among its siblings together with its
						// owner, so same-named objects of different owners get separate entries.
						key = new Pair<int, string>(((Devart.Shell.Common.Node)node.ParentNode).Nodes.IndexOf(node), ((IDbObject)node.NodeObject).Owner);

						// With a schema in use, the list text becomes the name the provider's
						// converter builds from owner and display text; otherwise the display text
						// is shown.
						if (schemaType != SchemaType.None)
						{
							nameOfOwner = ServiceManager.GetContainer(dataConnectionHierarchy.ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>().Build(new[]
							{
								((IDbObject)node.NodeObject).Owner,
								node.DisplayText
							});
						}
					}
				}

				// String node objects, and nodes without a collection parent, are keyed by display
				// text alone.
				if (isString || key == null)
				{
					key = node.DisplayText;
				}

				if (check)
				{
					if (!this.selectedItems.ContainsKey(listItemType))
					{
						this.selectedItems.Add(listItemType, new SortedList());
					}

					SortedList sortedList = (SortedList)this.selectedItems[listItemType];
					// A key that is already present is ignored, so the list never shows the same
					// object twice.
					if (!sortedList.ContainsKey(key))
					{
						sortedList[key] = node;

						this.InsertListViewTreeItem(node, !string.IsNullOrEmpty(nameOfOwner) ? nameOfOwner : node.DisplayText);
					}
				}
				else
				{
					if (this.selectedItems.ContainsKey(listItemType))
					{
						SortedList sortedList = (SortedList)this.selectedItems[listItemType];
						if (sortedList.ContainsKey(key))
						{
							// Keeps the list selection on the same item. If the removed item is
							// above the selection, the index moves up by one, clamped at 0; for
							// example, selection 3 with item 1 removed becomes 2. Otherwise
							// selectedItemIndex stays -1 and the selection is not reassigned.
							int selectedItemIndex = -1;
							INode sortedNode = (INode)sortedList[key];

							int itemIndex = GetListViewTreeItemIndex(sortedNode);

							if (itemIndex < lbxDbObjects.SelectedIndex)
							{
								selectedItemIndex = lbxDbObjects.SelectedIndex - 1;
								if (selectedItemIndex < 0)
									selectedItemIndex = 0;
							}

							sortedList.Remove(key);

							this.lbxDbObjects.Items.RemoveAt(itemIndex);

							if (lbxDbObjects.Items.Count > 0 && selectedItemIndex != -1)
								this.lbxDbObjects.SelectedIndex = selectedItemIndex;
						}
					}
				}
			}
		}

		/// <summary>
		/// Works in two passes: first it adds checked nodes that are missing from the list, then it
		/// removes list entries whose node is no longer checked.
		/// </summary>
		private void UpdateSelectedList(IList<INode> checkedNodes)
		{
			try
			{
				foreach (INode node in checkedNodes)
				{
					if (this.GetListViewTreeItemIndex(node) == -1)
					{
						SelectNodeToList(node, true);
					}
				}

				for (int i = 0; i < this.lbxDbObjects.Items.Count; i++)
				{
					INode listViewNode = (INode)((ImageListBoxItem)lbxDbObjects.Items[i]).Value;
					if (checkedNodes.Contains(listViewNode))
						continue;
					SelectNodeToList(listViewNode, false);
					// The removal shifts the next item into slot i, so the index steps back to
					// examine it.
					i--;
				}
			}
			finally
			{
				UpdateButtons();
			}
		}

		private void CheckAll()
		{
			this.BeginCustom();
			try
			{
				// A null target applies the check to the whole tree, all under the tree lock.
				hcObjects.SetNodeChecked(null, CheckState.Checked);
			}
			finally
			{
				this.EndCustom();
			}
		}

		private void SetSelectedNode(INode node, bool callDelegate)
		{
			hcObjects.SetNodeChecked(node, CheckState.Checked);

			if (callDelegate)
			{
				hcObjects.SelectNode(node, false);
				hcObjects.SetTopNode(node);
			}
		}

		private INode GetNode(INode node, bool onExpand)
		{
			string expand_path = string.Empty;

			DbObject nodeDbObject = node.NodeObject as DbObject;
			if (nodeDbObject != null)
			{
				expand_path = this.GetDbObjectPath(nodeDbObject);
			}
			else
			{
				expand_path = node.DisplayText;

				INode aNode = node.ParentNode;
				while (aNode != null)
				{
					expand_path = !string.IsNullOrEmpty(expand_path) ? string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", aNode.DisplayText, '\u0001', expand_path) : aNode.DisplayText;
					aNode = aNode.ParentNode;
				}
			}

			node = GetNode(expand_path, onExpand);
			// A found DbObject whose Owner differs from the original's is rejected, so a
			// same-named object under another owner is not matched.
			if (node != null && nodeDbObject != null)
			{
				DbObject foundDbObject = node.NodeObject as DbObject;
				if (foundDbObject != null && foundDbObject.Owner != nodeDbObject.Owner)
				{
					node = null;
				}
			}

			return node;
		}

		private INode GetNode(DbObject dbObject, bool onExpand)
		{
			return GetNode(this.GetDbObjectPath(dbObject), onExpand);
		}

		private INode GetNode(string expandPath, bool onExpand)
		{
			// Processes pending messages before expanding. Any hierarchy that is not a
			// HierarchyBase yields null, and exceptions are reported through HandleException and
			// also yield null.
			Application.DoEvents();
			try
			{
				if (hierarchy is HierarchyBase)
					return ((HierarchyBase)hierarchy).ExpandPath(expandPath, onExpand, true, true);
				else
					return null;
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(this, exc);
				return null;
			}
		}

		private string GetDbObjectPath(DbObject dbObject)
		{
			// When the Dependencies feature is on, a dependency is replaced by the object it
			// references, so the path leads to that object. Triggers use their alternative path.
			// Hierarchies that are not data-connection hierarchies give an empty path.
			if (ServiceManager.Features.IsAvailable("Dependencies"))
			{
				DbDependency dbDependency = dbObject as DbDependency;

				if (dbDependency != null)
					dbObject = dbDependency.ReferencedObject;
			}

			IDataConnectionHierarchy h1 = this.hierarchy as IDataConnectionHierarchy;
			if (h1 != null)
			{
				var h = h1.SchemaType;
				var trigger = dbObject as DbTrigger;
				if (trigger != null)
				{
					return trigger.GetAlternativePath(h);
				}
				return dbObject.GetPath(h);
			}
			return string.Empty;
		}

		/// <summary>
		/// Must be paired with EndCustom, which every caller here does in a finally block;
		/// subscribers to Lock and Unlock see matching notifications.
		/// </summary>
		private void BeginCustom()
		{
			this.hcObjects.BeginLock();
			if (this.onLock != null)
			{
				this.onLock(this, EventArgs.Empty);
			}
		}

		private void EndCustom()
		{
			this.hcObjects.EndLock();
			if (this.onUnlock != null)
			{
				this.onUnlock(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Unchecks the tree node behind the selected list item. The list entry itself is removed
		/// by the NodeStateChanged path. With no selection, nothing happens.
		/// </summary>
		private void DeleteSelectedObjects()
		{
			if (lbxDbObjects.SelectedIndex != -1)
			{
				var listViewTreeItem = (INode)((ImageListBoxItem)lbxDbObjects.Items[lbxDbObjects.SelectedIndex]).Value;
				hcObjects.SetNodeChecked(listViewTreeItem, CheckState.Unchecked);
			}
		}

		///<summary>
		///</summary>
		/// <param name="e"></param>
		protected void OnSelectedObjectsChanged(EventArgs e)
		{
			if (this.selectedObjectsChanged != null)
			{
				this.selectedObjectsChanged(this, e);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Skips layout until InitializeComponent has created the container and child controls.
			if (components == null)
			{
				return;
			}

			// Enforces a minimum of 250 pixels wide and 150 pixels for the select panel, with the
			// header height added on top.
			if (this.Width < 250)
			{
				this.Width = 250;
			}
			if (pnSelect.Height < 150)
			{
				this.Height = 150 + pnHeader.Height;
			}

			int spacing = 6;
			// Splits the width between the two panes around the button column. For example, 488
			// wide with 24-pixel buttons gives (488 − 24) / 2 − 6 = 226 per pane.
			int listWidth = (this.Width - btAdd.Width) / 2 - spacing;
			hcObjects.Width = lbxDbObjects.Width = listWidth;
			lbRightText.Left = lbxDbObjects.Left;

			int buttonsLeft;
			btRemove.Left = buttonsLeft = btRemoveAll.Left = hcObjects.Right + spacing;
			btAdd.Left = btAddAll.Left = buttonsLeft;

			int middle = pnSelect.Height / 2;
			// Tries a 14-pixel gap first and falls back to 7 if the last button would extend below
			// the list box.
			ArrangeButtons(middle, 14);
			if (btRemoveAll.Bottom > lbxDbObjects.Bottom)
			{
				ArrangeButtons(middle, 7);
			}
		}

		/// <summary>
		/// Stacks the Add buttons above the middle and the Remove buttons below it. For example,
		/// with middle 172, height 24 and gap 14, the tops are AddAll 96, Add 134, Remove 186 and
		/// RemoveAll 224.
		/// </summary>
		private void ArrangeButtons(int middle, byte gap)
		{
			btAdd.Top = middle - btAdd.Height - gap;
			btAddAll.Top = btAdd.Top - (btAdd.Height + gap);
			btRemove.Top = middle + gap;
			btRemoveAll.Top = btRemove.Top + btAdd.Height + gap;
		}

		/// <summary>
		/// Subscribing and unsubscribing use a compare-exchange retry loop: if another thread
		/// changes the delegate in between, CompareExchange returns a different value and the loop
		/// retries with it.
		/// </summary>
		public event EventHandler SelectedObjectsChanged
		{
			add
			{
				EventHandler handler = this.selectedObjectsChanged;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this.selectedObjectsChanged, value2, comparand);
				}
				while (handler != comparand);
			}

			remove
			{
				EventHandler handler = this.selectedObjectsChanged;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this.selectedObjectsChanged, value2, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Raised by BeginCustom whenever the tree is locked for a programmatic change.
		/// </summary>
		public event EventHandler Lock
		{
			add
			{
				EventHandler handler = this.onLock;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this.onLock, value2, comparand);
				}
				while (handler != comparand);
			}

			remove
			{
				EventHandler handler = this.onLock;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this.onLock, value2, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Raised by EndCustom once the tree lock is released.
		/// </summary>
		public event EventHandler Unlock
		{
			add
			{
				EventHandler handler = this.onUnlock;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this.onUnlock, value2, comparand);
				}
				while (handler != comparand);
			}

			remove
			{
				EventHandler handler = this.onUnlock;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this.onUnlock, value2, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Builds the panes and subscribes the tree and list handlers that Dispose later removes.
		/// Every button except AddAll starts disabled until UpdateButtons runs, and setting
		/// ShowHeader to false at the end collapses the header to zero height.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip();
			this.hcObjects = new HierarchyControl();
			this.lbLeftText = new LabelControl();
			this.lbRightText = new LabelControl();
			this.pnHeader = new PanelControl();
			this.pnSelect = new PanelControl();
			this.lbxDbObjects = new ImageListBox();
			this.btRemove = new DevExpress.XtraEditors.SimpleButton();
			this.btAdd = new DevExpress.XtraEditors.SimpleButton();
			this.btRemoveAll = new DevExpress.XtraEditors.SimpleButton();
			this.btAddAll = new DevExpress.XtraEditors.SimpleButton();
			this.imageList2 = new ImageList(this.components);
			this.imageList1 = new ImageList(this.components);
			this.pnHeader.SuspendLayout();
			this.pnSelect.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbLeftText
			// 
			this.lbLeftText.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.lbLeftText.Location = new Point(0, 8);
			this.lbLeftText.Name = "lbLeftText";
			// 
			// lbRightText
			// 
			this.lbRightText.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.lbRightText.Location = new Point(263, 8);
			this.lbRightText.Name = "lbRightText";
			// 
			// pnHeader
			// 
			this.pnHeader.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.pnHeader.Controls.Add(this.lbLeftText);
			this.pnHeader.Controls.Add(this.lbRightText);
			this.pnHeader.Dock = DockStyle.Top;
			this.pnHeader.Location = new Point(0, 0);
			this.pnHeader.Name = "pnHeader";
			this.pnHeader.Size = new Size(488, 32);
			// 
			// pnSelect
			// 
			this.pnSelect.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.pnSelect.Controls.Add(this.lbxDbObjects);
			this.pnSelect.Controls.Add(this.btRemove);
			this.pnSelect.Controls.Add(this.btAdd);
			this.pnSelect.Controls.Add(this.btRemoveAll);
			this.pnSelect.Controls.Add(this.btAddAll);
			this.pnSelect.Controls.Add(this.hcObjects);
			this.pnSelect.Dock = DockStyle.Fill;
			this.pnSelect.Location = new Point(0, 32);
			this.pnSelect.Name = "pnSelect";
			this.pnSelect.Size = new Size(488, 344);
			// 
			// hcObjects
			// 
			this.hcObjects.NodeCheckMode = NodeCheckMode.SingleCheck;
			this.hcObjects.AllowPopupMenu = false;
			this.hcObjects.Dock = DockStyle.Left;
			this.hcObjects.LabelEdit = false;
			this.hcObjects.Location = new Point(0, 0);
			this.hcObjects.MultipleSelect = false;
			this.hcObjects.Name = "hcObjects";
			this.hcObjects.Size = new Size(222, 251);
			this.hcObjects.ReadOnly = true;
			this.hcObjects.TabIndex = 0;
			this.hcObjects.NodeStateChanged += new EventHandler<NodeStateChangeEventArgs>(this.HierarchyTree_NodeStateChanged);
			this.hcObjects.SelectionChanged += new EventHandler(this.HierarchyTree_SelectionChanged);
			this.hcObjects.Lock += new EventHandler(this.hcObjects_Lock);
			this.hcObjects.Unlock += new EventHandler<UnlockEventArgs>(this.hcObjects_Unlock);
			this.hcObjects.HierarchyError += new EventHandler<HierarchyAsyncErrorEventArgs>(this.hcObjects_HierarchyError);
			// 
			// lbxDbObjects
			// 
			this.lbxDbObjects.Dock = DockStyle.Right;
			this.lbxDbObjects.Location = new Point(263, 0);
			this.lbxDbObjects.Name = "lbxDbObjects";
			this.lbxDbObjects.Size = new Size(222, 252);
			this.lbxDbObjects.TabIndex = 5;
			this.lbxDbObjects.KeyDown += new KeyEventHandler(this.lsTablesSelected_KeyDown);
			this.lbxDbObjects.DoubleClick += new EventHandler(this.lsTablesSelected_DoubleClick);
			this.lbxDbObjects.SelectedIndexChanged += new EventHandler(this.CBSelectedObjectsLB_SelectedIndexChanged);
			this.lbxDbObjects.MouseMove += new MouseEventHandler(this.lsTablesSelected_MouseMove);
			// 
			// btRemove
			// 
			this.btRemove.Enabled = false;
			this.btRemove.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.btRemove.Location = new Point(236, 153);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new Size(24, 24);
			this.btRemove.TabIndex = 3;
			this.btRemove.Click += new EventHandler(this.btRemove_Click);
			// 
			// btAdd
			// 
			this.btAdd.Enabled = false;
			this.btAdd.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.btAdd.Location = new Point(236, 115);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new Size(24, 24);
			this.btAdd.TabIndex = 2;
			this.btAdd.Click += new EventHandler(this.btAdd_Click);
			// 
			// btRemoveAll
			// 
			this.btRemoveAll.Enabled = false;
			this.btRemoveAll.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.btRemoveAll.Location = new Point(236, 191);
			this.btRemoveAll.Name = "btRemoveAll";
			this.btRemoveAll.Size = new Size(24, 24);
			this.btRemoveAll.TabIndex = 4;
			this.btRemoveAll.Click += new EventHandler(this.btRemoveAll_Click);
			// 
			// btAddAll
			// 
			this.btAddAll.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.btAddAll.Location = new Point(236, 77);
			this.btAddAll.Name = "btAddAll";
			this.btAddAll.Size = new Size(24, 24);
			this.btAddAll.TabIndex = 1;
			this.btAddAll.Click += new EventHandler(this.btAddAll_Click);
			// 
			// imageList2
			// 
			this.imageList2.ColorDepth = ColorDepth.Depth32Bit;
			this.imageList2.ImageSize = new Size(16, 16);
			this.imageList2.TransparentColor = Color.Transparent;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new Size(16, 16);
			this.imageList1.TransparentColor = Color.Magenta;
			// 
			// ObjectSelectControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.pnSelect);
			this.Controls.Add(this.pnHeader);
			this.Name = "ObjectSelectControl";
			this.Size = new Size(488, 344);
			this.ShowHeader = false;
			this.pnHeader.ResumeLayout(false);
			this.pnSelect.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region User interface events

		private void btRemove_Click(object sender, EventArgs e)
		{
			DeleteSelectedObjects();
		}

		/// <summary>
		/// Only checks the current tree node; the list gains the entry through NodeStateChanged.
		/// </summary>
		private void btAdd_Click(object sender, EventArgs e)
		{
			var selectedNode = hcObjects.GetSelectedNode();
			if (selectedNode != null)
				hcObjects.SetNodeChecked(selectedNode, CheckState.Checked);
		}

		private void btRemoveAll_Click(object sender, EventArgs e)
		{
			// Unchecks every node and empties the selection.
			CheckAllNodes();
		}

		private void btAddAll_Click(object sender, EventArgs e)
		{
			CheckAll();
		}

		private void lsTablesSelected_MouseMove(object sender, MouseEventArgs e)
		{
			// Shows the full text as a tooltip only when the measured width plus 31 pixels reaches
			// the list's client width. The tooltip is reassigned only when it differs, and the
			// Graphics object is disposed after measuring.
			int index = (lbxDbObjects.Items.Count > 0 ? lbxDbObjects.IndexFromPoint(new Point(e.X, e.Y)) : -1);

			if (index == -1)
			{
				toolTip1.SetToolTip(lbxDbObjects, string.Empty);
				return;
			}

			string itemText = ((INode)((ImageListBoxItem)lbxDbObjects.Items[index]).Value).DisplayText;
			Graphics g = Graphics.FromHwnd(lbxDbObjects.Handle);
			SizeF size = g.MeasureString(itemText, lbxDbObjects.Font);
			bool textWidthIsBig = size.Width + 31 >= lbxDbObjects.ClientSize.Width;
			g.Dispose();
			g = null;

			string tooltip = (textWidthIsBig ? itemText : string.Empty);

			if (toolTip1.GetToolTip(lbxDbObjects) != tooltip)
			{
				toolTip1.SetToolTip(lbxDbObjects, tooltip);
			}
		}

		private void CBSelectedObjectsLB_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void lsTablesSelected_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteSelectedObjects();
				e.Handled = true;
			}
		}

		private void lsTablesSelected_DoubleClick(object sender, EventArgs e)
		{
			DeleteSelectedObjects();
		}

		private void HierarchyTree_SelectionChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void HierarchyTree_NodeStateChanged(object sender, NodeStateChangeEventArgs e)
		{
			// The wait indicator runs only for non-leaf nodes, whose check state can affect many
			// children.
			bool callWizard = e.Node != null && !e.Node.IsAlwaysLeaf;
			if (callWizard)
			{
				ServiceManager.Wait.Start();
			}

			this.BeginCustom();
			int itemIndex = lbxDbObjects.SelectedIndex;
			lbxDbObjects.BeginUpdate();
			try
			{
				this.UpdateSelectedList(e.CheckedNode);
				this.OnSelectedObjectsChanged(EventArgs.Empty);
			}
			finally
			{
				if (lbxDbObjects.Items.Count > 0)
				{
					// Restores the previous list selection, clamped to the last item; for example,
					// index 5 with 3 items left becomes 2.
					lbxDbObjects.SelectedIndex = itemIndex < lbxDbObjects.Items.Count ? itemIndex : lbxDbObjects.Items.Count - 1;
				}
				lbxDbObjects.EndUpdate();
				this.EndCustom();
				if (callWizard)
				{
					ServiceManager.Wait.Stop();
				}
			}
		}

		/// <summary>
		/// Disables the list and all four buttons while the tree is busy; the Unlock handler
		/// re-enables the list and recomputes the buttons.
		/// </summary>
		private void hcObjects_Lock(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			lbxDbObjects.Enabled = btAdd.Enabled = btAddAll.Enabled = btRemove.Enabled = btRemoveAll.Enabled = false;
		}

		private void hcObjects_Unlock(object sender, UnlockEventArgs e)
		{
			// If nothing is selected after an unlock, the first tree node is selected.
			if (hcObjects.SelectedNodes.Count == 0 && hcObjects.GetFirstNode() != null)
			{
				hcObjects.SelectNode((INode)hcObjects.GetFirstNode().Tag, true);
			}

			this.Cursor = Cursors.Arrow;
			lbxDbObjects.Enabled = true;
			UpdateButtons();
		}

		private void hcObjects_HierarchyError(object sender, HierarchyAsyncErrorEventArgs e)
		{
			// Cancellation is ignored without a prompt. Otherwise the user chooses: the first
			// button sets Retry, the third sets None, and any other answer sets Ignore.
			if (e.Exception is OperationCanceledException)
			{
				e.ErrorAction = HierarchyErrorAction.Ignore;
				return;
			}

			switch (ServiceManager.Messages.ShowMessage(this,
				 	string.Format(CultureInfo.CurrentCulture, ProviderSR.HierarchyAsyncError, e.Exception.Message),
					ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.IgnoreAllErrors },
					0, 1, MessageIcon.Exclamation))
			{
				case 0:
					e.ErrorAction = HierarchyErrorAction.Retry;
					break;
				case 2:
					e.ErrorAction = HierarchyErrorAction.None;
					break;
				default:
					e.ErrorAction = HierarchyErrorAction.Ignore;
					break;
			}
		}
		#endregion

		/// <summary>
		/// Returns at once while updates are suspended. Add requires a selected tree node that is
		/// not yet checked, and AddAll requires some top-level node to be unchecked; only root
		/// nodes are examined. Both also require that no refresh is running. Remove depends on the
		/// list selection and RemoveAll on the list being non-empty. All four stay disabled while
		/// isPopulating is set.
		/// </summary>
		protected virtual void UpdateButtons()
		{
			if (updateCounter > 0)
				return;

			btAdd.Enabled = !this.hierarchy.IsRefreshing && hcObjects.GetSelectedNode() != null && !this.hcObjects.IsNodeChecked(hcObjects.GetSelectedNode()) && !isPopulating;

			bool allAreNotChecked = false;

			foreach (Crownwood.DotNetMagic.Controls.Node node in hcObjects.Nodes)
			{
				if (node.Checked)
					continue;

				allAreNotChecked = true;
				break;
			}

			btAddAll.Enabled = !this.hierarchy.IsRefreshing && hcObjects.Nodes.Count > 0 && allAreNotChecked
				&& !isPopulating;
			btRemove.Enabled = lbxDbObjects.SelectedIndex > -1 && !isPopulating;
			btRemoveAll.Enabled = lbxDbObjects.Items.Count > 0 && !isPopulating;
		}
	}
}
