/*
 * Collects Object Explorer context-menu items and attaches the matching ones to a node's menu when
 * the selection changes. Items are registered through AddMenuItem before Start; after Start sets
 * the started flag, adding top-level items throws. Start looks up the SSMS context service by
 * reflection and hooks SelChanged to the CurrentContextChanged event of its ActionContext. On each
 * change, SelChanged takes the first selected node and gets its IMenuHandler. It then adds every
 * registered item whose Pattern matches the node context through the handler's AddChild method.
 * Each handler is remembered, so it is filled at most once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;

using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Ssms;
using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
    // Менеджер добавления элементов в контекстное меню ObjectExplorer
    internal class ObjectExplorerMenuHandler : IObjectExplorerMenuHandler
    {
        /// <summary>
        /// Set at the end of Start, after which AddMenuItem refuses new top-level items.
        /// </summary>
        private bool started;
        /// <summary>
        /// Top-level items in registration order; SelChanged tests them in this order, so matching
        /// items reach the menu in that order too.
        /// </summary>
        private List<MenuItemBase> addedMenuItems = new List<MenuItemBase>();
        /// <summary>
        /// Menu handlers that have already been filled; a handler is skipped when List.Contains
        /// finds it here.
        /// </summary>
        private List<IMenuHandler> visibleMenus = new List<IMenuHandler>();
        /// <summary>
        /// Assigned by Start and read in SelChanged, so Start must run before the first selection
        /// event arrives.
        /// </summary>
        private IObjectExplorerService service;


        public IDbExplorerMenuItem AddMenuItem(object cmd, NodeType nodeType)
        {
            if (started)
                throw new ArgumentException("Cannot add item while add-in is started.");

            // The command object is cast to ICommand, so any other type throws
            // InvalidCastException before anything is registered.
            MenuItemBase result = new MenuItemBase((ICommand)cmd, nodeType);
            addedMenuItems.Add(result);
            return result;
        }

        /// <summary>
        /// The item must be a MenuItemBase returned by this handler, because of the cast; sub-items
        /// are not checked against the started flag.
        /// </summary>
        public IDbExplorerMenuItem AddSubMenuItem(IDbExplorerMenuItem item, object cmd)
        {
            return ((MenuItemBase)item).AddSubMenu((ICommand)cmd);
        }

        public IDbExplorerMenuItem AddMenuItem(string text, Image icon, NodeType nodeType, EventHandler handler, UpdateMenuEventHandler updateTextHandler)
        {
            if (started)
                throw new ArgumentException("Cannot add item while add-in is started.");

            MenuItemBase result = new MenuItemBase(text, icon, nodeType, handler, updateTextHandler);
            addedMenuItems.Add(result);
            return result;
        }

        /// <summary>
        /// Same as the command overload, but builds the sub-item from text, icon and handlers.
        /// </summary>
        public IDbExplorerMenuItem AddSubMenuItem(IDbExplorerMenuItem item, string text, Image icon, EventHandler handler, UpdateMenuEventHandler updateTextHandler)
        {
            return ((MenuItemBase)item).AddSubMenu(text, icon, handler, updateTextHandler);
        }

        public void AddSeparator(IDbExplorerMenuItem item)
        {
            ((MenuItemBase)item).AddSubMenuSeparator();
        }

        /// <summary>
        /// Clears the sub-items of one registered item; the item itself stays in addedMenuItems.
        /// </summary>
        public void RemoveSubMenuItems(IDbExplorerMenuItem item)
        {
            ((MenuItemBase)item).ClearSubmenus();
        }

        public void Start()
        {
            service = ServiceManager.GetService<IPackageIntegration>().GetService<IObjectExplorerService>();

            Assembly assemblyWithContext = AddinUtils.GetAssembly("Microsoft.SqlServer.Management.SDK.SqlStudio", false);
            // throwOnError is true, so a missing IContextService type throws instead of returning
            // null.
            Type contextServiceType = assemblyWithContext.GetType("Microsoft.SqlServer.Management.IContextService", true, false);

            // Reads the ActionContext property of the context service object by reflection and
            // adds SelChanged to its CurrentContextChanged event.
            ReflectionUtils.AddEventHandler(ReflectionUtils.Get<object>(((IServiceProvider)service).GetService(contextServiceType), "ActionContext"),
                "CurrentContextChanged", new EventHandler(SelChanged));
            started = true;
        }


        private void SelChanged(object sender, EventArgs e)
        {
            INodeInformation[] nodes;
            int count;
            service.GetSelectedNodes(out count, out nodes);
            // With no selected node there is nothing to attach to.
            if (count <= 0)
                return;

            // When several nodes are selected, only the first one decides which items are added.
            INodeInformation ni = nodes[0];
            IMenuHandler imenu = ((IServiceProvider)ni).GetService(typeof(IMenuHandler)) as IMenuHandler;
            // A handler that was filled on an earlier selection is left alone, so AddChild never
            // adds the same items to it twice.
            if (visibleMenus.Contains(imenu)) return;

            // AddChild is resolved by name on the handler's runtime type and called with an empty
            // string and the item.
            MethodInfo addChildMethod = imenu.GetType().GetMethod("AddChild");
            for (int i = 0; i < addedMenuItems.Count; i++)
            {
                // Each item's Pattern is used as a regex against the node context, so it
                // has to be a valid pattern.
                Regex regEx = new Regex(addedMenuItems[i].Pattern);
                if (regEx.IsMatch(ni.Context))
                {
                    addChildMethod.Invoke(imenu, new object[] { string.Empty, addedMenuItems[i] });
                }
            }
            // The handler is recorded even if no pattern matched, so later selections that return
            // it skip the pattern tests.
            visibleMenus.Add(imenu);
        }
    }
}
