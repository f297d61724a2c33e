/*
 * Replaces Object Explorer tree icons for the nodes that registered extensions point to, and
 * restores the original icons when the extensions are removed. Each extension is wrapped in a
 * NodeExtensionInfo. Its Image goes into the tree's ImageList once, and the resulting index is
 * kept in imageMap. Target nodes are found by comparing the extension's connection login with the
 * connection of each hierarchy root. The search then walks the extension's Path down that root's
 * children by context name. Repaints run after add, remove and clear, at the outermost EndUpdate,
 * on each hierarchy's EndAsynchronousUpdate, and on refreshes of nodes whose context equals an
 * extension's Urn. Hierarchy subscriptions are renewed whenever a root-level node expands.
 */
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
    // Менеджер доабвления IconOverlay-ов в ObjectExplorer
    internal class ObjectExplorerNodeExtensionManager : IObjectExplorerNodeExtensionManager
    {
        // дерево базового менеджера
        private TreeView tree;

        // иерархии для подписки
        private List<IExplorerHierarchy> hierarchies = new List<IExplorerHierarchy>();

        // вставка выполняется - не перекрашивать
        private int BeginUpdateCount;

        // Нужно ли вставлять новые element-ы в ImageList
        bool needInsertImages = false;

        // список доабвленных
        List<NodeExtensionInfo> addedImages = new List<NodeExtensionInfo>(20);

        // карта картинок
        Dictionary<Image, int> imageMap = new Dictionary<Image, int>();


        /// <summary>
        /// The hierarchies list starts empty, so nothing is painted until the first root-level
        /// expand subscribes the hierarchies.
        /// </summary>
        public ObjectExplorerNodeExtensionManager()
        {
            IObjectExplorerHelper wpHelper = (IObjectExplorerHelper)IocContainerExtentions.Resolve<IExplorerService>(ServiceManager.Container);
            tree = wpHelper.GetObjectExplorerTree();

            tree.AfterExpand += AfterExpand;

            IObjectExplorerService objExService = ServiceManager.GetService<Devart.SytaTor.Integration.IPackageIntegration>().GetService<IObjectExplorerService>();

            Assembly assemblyWithContext = AddinUtils.GetAssembly("Microsoft.SqlServer.Management.SDK.SqlStudio", false);
            Type contextServiceType = assemblyWithContext.GetType("Microsoft.SqlServer.Management.IContextService", true, false);

            // Reads the ObjectExplorerContext property of the SSMS context service by reflection
            // so ItemsRefreshed can follow node refreshes.
            INavigationContextProvider provider = ReflectionUtils.Get<INavigationContextProvider>(((IServiceProvider)objExService).GetService(contextServiceType), "ObjectExplorerContext");
            provider.ItemsRefreshed.Event += ItemsRefreshed;
        }

        /// <summary>
        /// Paints matching nodes right away unless an update batch is open. Outside a batch the
        /// image enters the ImageList at once; inside one, at EndUpdate or the next root expand.
        /// </summary>
        public void AddExtension(INodeExtension ext)
        {
            // No duplicate check; adding the same extension twice creates two entries that are
            // painted and removed together.
            addedImages.Add(new NodeExtensionInfo(ext));
            if (BeginUpdateCount == 0)
                VerifyImages();
            ColorHierarchyNodes();

            // Set even right after VerifyImages has run, so the next root expand scans again;
            // images already in imageMap are skipped there.
            needInsertImages = true;
        }

        public void RemoveExtension(INodeExtension ext)
        {
            // Marks this extension as removed and keeps the flag on every other one. Entries
            // are removed during the next repaint, after the original icon is restored.
            addedImages.ForEach(delegate (NodeExtensionInfo nodeExtensionInfo) { if (nodeExtensionInfo.Extension == ext) nodeExtensionInfo.Removed = true; });
            ColorHierarchyNodes();

            needInsertImages = true;
        }

        public INodeExtension FindExtension(string urn)
        {
            // Returns the first entry with an equal Urn. While an update batch is open, this can
            // be an entry already marked removed.
            NodeExtensionInfo found = addedImages.Find(delegate (NodeExtensionInfo nodeExtensionInfo) { return nodeExtensionInfo.Extension.Urn == urn; });
            return found != null ? found.Extension : null;
        }

        /// <summary>
        /// Marks every entry removed; the next repaint outside a batch restores each node's icon
        /// and empties the list.
        /// </summary>
        public void Clear()
        {
            foreach (NodeExtensionInfo info in addedImages)
            {
                info.Removed = true;
            }
            ColorHierarchyNodes();

            needInsertImages = true;
        }

        public void BeginUpdate()
        {
            // The counter nests: every BeginUpdate needs a matching EndUpdate before painting
            // resumes.
            BeginUpdateCount++;
        }

        public void EndUpdate()
        {
            BeginUpdateCount--;
            // Only the outermost EndUpdate adds images and repaints; for example, Begin, Begin,
            // End leaves the count at 1 and paints nothing.
            if (BeginUpdateCount == 0)
            {
                VerifyImages();
                ColorHierarchyNodes();
            }
        }

        /// <summary>
        /// Matches refreshed nodes to live extensions by comparing the node's Context string with
        /// the extension Urn; no connection comparison is made on this path.
        /// </summary>
        private void ItemsRefreshed(object sender, NodesChangedEventArgs e)
        {
            foreach (INavigationContext newContext in e.ChangedNodes)
            {
                foreach (NodeExtensionInfo info in addedImages)
                {
                    if (!info.Removed && info.Extension.Urn == newContext.Context)
                    {
                        // Reads the private "source" member of the context and then its
                        // NavigableItem, both by reflection.
                        object navigationItem = ReflectionUtils.Get<object>(newContext, "source");

                        INavigableItem navigableItem = ReflectionUtils.Get<INavigableItem>(navigationItem, "NavigableItem");

                        // The update is queued on the tree's thread instead of running inside the
                        // refresh event.
                        tree.BeginInvoke(new Action(delegate () { UpdateNode(navigableItem, info); }));
                    }
                }
            }
        }

        private void AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Only root-level expands refresh the images and the hierarchy subscriptions; deeper
            // expands return here.
            if (e.Node.Level != 0) return;
            if (needInsertImages)
                VerifyImages();

            // The sender's private "hierarchies" dictionary is read by reflection.
            Dictionary<string, IExplorerHierarchy> h = ReflectionUtils.Get<Dictionary<string, IExplorerHierarchy>>(sender, "hierarchies");
            if (HierarchiesChanged(h, hierarchies))
            {
                // The old subscriptions are dropped first, so this manager holds at most one
                // AsyncUpdate subscription per hierarchy.
                foreach (IExplorerHierarchy hierarchy in hierarchies)
                    hierarchy.EndAsynchronousUpdate -= AsyncUpdate;
                hierarchies.Clear();

                foreach (IExplorerHierarchy hierarchy in h.Values)
                {
                    hierarchies.Add(hierarchy);
                    hierarchy.EndAsynchronousUpdate += AsyncUpdate;
                }
            }
        }
        /// <summary>
        /// Compares the count first, then the items by reference in dictionary enumeration order;
        /// the same hierarchies in a different order count as changed.
        /// </summary>
        private bool HierarchiesChanged(Dictionary<string, IExplorerHierarchy> dict, List<IExplorerHierarchy> lst)
        {
            if (dict.Count != lst.Count) return true;

            int i = 0;
            foreach (IExplorerHierarchy hierarchy in dict.Values)
                if (!object.ReferenceEquals(hierarchy, lst[i++]))
                    return true;

            return false;
        }
        /// <summary>
        /// Each distinct image is appended once, and its index is the list count after the Add. For
        /// example, with 12 images present, a new image gets index 12. Entries marked removed are
        /// included.
        /// </summary>
        private void VerifyImages()
        {
            foreach (NodeExtensionInfo info in addedImages)
            {
                if (!imageMap.ContainsKey(info.Extension.Image))
                {
                    tree.ImageList.Images.Add(info.Extension.Image);
                    imageMap[info.Extension.Image] = tree.ImageList.Images.Count - 1;
                }
            }
            needInsertImages = false;
        }

        private void AsyncUpdate(object sender, EventArgs e)
        {
            // Repaints only the hierarchy that raised the event, posted to the tree's thread;
            // removed entries are not dropped on this path.
            tree.BeginInvoke(new Action(delegate () { ColorHierarchyNodes((IExplorerHierarchy)sender); }));
        }

        /// <summary>
        /// Returns the node's INodeInformation when the node is an IServiceProvider, otherwise
        /// null.
        /// </summary>
        private INodeInformation GetSMONodeInformation(TreeNode node)
        {
            if (node is IServiceProvider)
                return (node as IServiceProvider).GetService(typeof(INodeInformation)) as INodeInformation;
            return null;
        }

        private void ColorHierarchyNodes()
        {
            // Inside a batch nothing is painted and removed entries are kept, so they can still
            // restore their icons later.
            if (BeginUpdateCount > 0) return;

            foreach (IExplorerHierarchy hierarchy in hierarchies)
                ColorHierarchyNodes(hierarchy);

            // Removed entries are dropped only after their nodes in every hierarchy got back
            // their original icon.
            addedImages.RemoveAll(delegate (NodeExtensionInfo p) { return p.Removed; });
        }

        private void ColorHierarchyNodes(IExplorerHierarchy hierarchy)
        {
            // With no entries, the reflection lookup below is skipped.
            if (addedImages.Count == 0)
                return;
            // Reads the static ItemChangedHandler member of the NotifyHandler type from the tree's
            // assembly and passes it on for each entry.
            object itemChangedHandler = ReflectionUtils.Get<object>(tree.GetType().Assembly.
                GetType("Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NotifyHandler"),
                "ItemChangedHandler");

            foreach (NodeExtensionInfo info in addedImages)
            {
                ColorSnippetNodes(itemChangedHandler, hierarchy.Root, info);
            }
        }

        /// <summary>
        /// Dequeues one name per level and descends into the child whose Context.Context equals it.
        /// It returns the node once the queue is empty, or null when a level has no Children or no
        /// match. For example, Path ["Databases", "db1"] finds "Databases" under the root, then
        /// "db1" beneath it. The queue is consumed, and Dequeue on an empty queue throws.
        /// </summary>
        private INavigableItem GetRealNavigationItem(INavigableItem parent, Queue<string> path)
        {
            string nextName = path.Dequeue();

            IList<INavigableItem> listOfItems = ReflectionUtils.Get<IList<INavigableItem>>(parent, "Children");

            if (listOfItems != null)
            {
                foreach (INavigableItem navigableItem in listOfItems)
                {
                    if (navigableItem.Context.Context == nextName)
                    {
                        return path.Count == 0 ? navigableItem : GetRealNavigationItem(navigableItem, path);
                    }
                }
            }
            return null;
        }

        private INavigableItem GetTreeNavigationItem(TreeNode node, INodeExtension nodeExtension)
        {
            //Comparing connection strings
            string connectionString = DbExplorerNodeProvider.GetDbExplorerNode(DbExplorerNodeProvider.GetNavigableItem(node).Context).ConnectionString;
            try
            {
                // A different login means this hierarchy belongs to another connection, so its
                // nodes are not touched.
                if (!IocContainerExtentions.Resolve<IConnectionStringComparer>(ServiceManager.GetContainer(Constants.SqlProviderId)).CompareLogins(connectionString, nodeExtension.ConnectionString, null))
                {
                    return null;
                }
            }
            catch (InvalidConnectionStringException)
            {
                //When the connection object is not of a valid type exception is thrown
                return null;
            }

            // Passes a copy of Path, so the extension's own queue survives for later repaints.
            INavigableItem navigableItem = GetRealNavigationItem(DbExplorerNodeProvider.GetNavigableItem(node), new Queue<string>(nodeExtension.Path));
            return navigableItem;
        }

        private void ColorSnippetNodes(object itemChangedHandler, TreeNode node, NodeExtensionInfo info)
        {
            //First we check whether the item contexts are the same
            INavigableItem navigableItem = GetTreeNavigationItem(node, info.Extension);
            if (navigableItem == null)
                return;
            UpdateNode(navigableItem, info);
        }

        private void UpdateNode(INavigableItem navigableItem, NodeExtensionInfo info)
        {
            // The item's Tag is expected to be a WeakReference to its TreeNode; if it is null or
            // collected, the icon is left unchanged.
            WeakReference tag = (WeakReference)navigableItem.Tag;

            if (tag != null && tag.IsAlive)
            {
                TreeNode treeNode = (TreeNode)tag.Target;
                // The original icon is recorded once per entry, from the first node painted, and
                // later used to restore it.
                if (info.OriginalImageIndex < 0)
                {
                    info.OriginalImageIndex = treeNode.ImageIndex;
                }
                // A removed entry gets its original index back. Otherwise the image must already
                // be in imageMap, because VerifyImages put it there.
                treeNode.SelectedImageIndex = treeNode.ImageIndex = info.Removed ? info.OriginalImageIndex : imageMap[info.Extension.Image];
            }
        }

        /// <summary>
        /// Per-registration state: the extension, whether it is pending removal, and the icon index
        /// to restore.
        /// </summary>
        private class NodeExtensionInfo
        {
            public NodeExtensionInfo(INodeExtension ext)
            {
                Extension = ext;
                // -1 means that no original icon has been recorded yet.
                OriginalImageIndex = -1;
            }

            public bool Removed
            {
                get { return removed; }
                set { removed = value; }
            }
            bool removed;
            public INodeExtension Extension
            {
                get { return extension; }
                private set { extension = value; }
            }
            INodeExtension extension;
            public int OriginalImageIndex
            {
                get { return originalImageIndex; }
                set { originalImageIndex = value; }
            }
            private int originalImageIndex;

        }
    }
}
