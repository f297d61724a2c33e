/*
 * Represents one Object Explorer context-menu entry, possibly with a tree of child entries, whose
 * click goes either to a shell ICommand or to a plain EventHandler. The host is expected to call
 * UpdateMenuCommandStatus first, which computes the Visible and Enabled flags for this item and,
 * recursively, for every child. It then calls GetMenuItems, which turns the tree into WinForms
 * ToolStrip items using those cached flags. Pattern supplies a regular expression that selects the
 * Object Explorer node paths the item applies to, chosen by the NodeType given at construction.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

using Devart.Shell;
using Devart.Shell.Common;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.Ssms
{
    internal class MenuItemBase : ToolsMenuItemBase, IWinformsMenuHandler, IDbExplorerMenuItem
    {
        private readonly string serverPattern = "^Server\\[[^\\]]*\\]$";
        private readonly string databasePattern = "^Server\\[[^\\]]*\\]/Database\\[[^\\/]*\\]$";
        private readonly string tablePattern = "^Server\\[[^\\]]*\\]/Database\\[[^\\/]*\\]/Table\\[[^\\/]*\\]$";
        private readonly string indexPattern = "^Server\\[[^\\]]*\\]/Database\\[[^\\/]*\\]/Table\\[[^\\/]*\\]/Index\\[[^\\]]*\\]$";
        private readonly string procedurePattern = "^Server\\[[^\\]]*\\]/Database\\[[^\\/]*\\]/StoredProcedure\\[[^\\]]*\\]$";
        private readonly string programmabilityPattern = "^Server\\[[^\\]]*\\]\\/Database\\[[^\\/]*\\]\\/Folder\\[\\@Name=\\'UserProgrammability\\'[^\\]]*\\]$";
        private readonly string storedProceduresPattern = "^Server\\[[^\\]]*\\]\\/Database\\[[^\\/]*\\]\\/Folder\\[\\@Name=\\'StoredProcedures\\'[^\\]]*\\]$";

        private ICommand commandItem;
        private string text;
        private Image image;
        private NodeType nodeType;
        /// <summary>
        /// Child entries in display order. A non-empty list makes this item render as a submenu,
        /// and separators are stored here as entries whose text is "-".
        /// </summary>
        private List<MenuItemBase> synonymMenus;
        private EventHandler onClick;
        private UpdateMenuEventHandler onUpdateMenu;

        /// <summary>
        /// Cached results of the last UpdateMenuCommandStatus call. They stay false until that call
        /// runs, so calling GetMenuItems before it yields hidden, disabled items.
        /// </summary>
        private bool visible;
        private bool enable;

        public MenuItemBase(string text, Image image, NodeType nodeType, EventHandler onClick, UpdateMenuEventHandler onUpdate)
        {
            this.text = text;
            this.image = image;
            this.nodeType = nodeType;
            this.onClick = onClick;
            onUpdateMenu = onUpdate;
            synonymMenus = new List<MenuItemBase>(); 
        }

        /// <summary>
        /// Text and image are copied from the command once, here. Clicks then go to the command,
        /// since onClick is null.
        /// </summary>
        public MenuItemBase(ICommand command, NodeType nodeType)
            : this(command.Text, command.Image, nodeType, null, null)
        {
            commandItem = command;
        }

        string IDbExplorerMenuItem.Name
        {
            get { return text; }
        }

        private bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        private bool Enabled
        {
            get { return enable; }
            set { enable = value; }
        }

        /// <summary>
        /// Later steps override earlier ones. Both flags start true, and a supported command
        /// replaces them with its own state. An expired evaluation licence disables only items with
        /// neither a command nor children. An onUpdate callback, if present, overwrites whatever
        /// was set before: an expired plain item whose callback returns (true, true) ends up
        /// enabled. The command parameter is not read, which is why children are refreshed by
        /// passing null.
        /// </summary>
        public override void UpdateMenuCommandStatus(MenuCommand command)
        {
            Enabled = true;
            Visible = true;
            if (commandItem != null)
            {
                if (ServiceManager.Commands.UpdateCommand(commandItem, null, null) == CommandStatus.Supported)
                {
                    Enabled = commandItem.Enabled;
                    Visible = commandItem.Visible;
                    // With AlternativeText behaviour the label follows the command's current text,
                    // so GetMenuItems called after this shows the updated caption.
                    if ((commandItem.Behaviour & CommandBehaviour.AlternativeText) == CommandBehaviour.AlternativeText)
                    {
                        text = commandItem.Text;
                    }
                }
            }

            ILicenseInfo info = ServiceManager.Shell.ProductInfo as ILicenseInfo;
            if (commandItem == null && synonymMenus.Count == 0 && info != null && info.EvaluationExpired)
            {
                Enabled = false;
            }

            if (onUpdateMenu != null)
            {
                bool enable, visible;
                onUpdateMenu(out enable, out visible);
                Enabled = enable;
                Visible = visible;
            }

            foreach (MenuItemBase item in synonymMenus)
            {
                item.UpdateMenuCommandStatus(null);
            }
        }

        /// <summary>
        /// Throws for NodeType.UNKNOWN, so submenu items, which are always created with UNKNOWN, must
        /// never be asked for a pattern.
        /// </summary>
        public string Pattern
        {
            get
            {
                switch (nodeType)
                {
                    case NodeType.DATABASE:
                        return databasePattern;
                    case NodeType.INDEX:
                        return indexPattern;
                    case NodeType.SERVER:
                        return serverPattern;
                    case NodeType.PROGRAMMABILITY:
                        return programmabilityPattern;
                    case NodeType.PROCEDURES:
                        return storedProceduresPattern;
                    case NodeType.PROCEDURE:
                        return procedurePattern;
                    case NodeType.TABLE:
                        return tablePattern;
                    default:
                        throw new ArgumentException("Unsupported node type.");
                }
            }
        }

        /// <summary>
        /// Returns the new child so that callers can nest further submenus under it.
        /// </summary>
        public MenuItemBase AddSubMenu(ICommand command)
        {
            MenuItemBase menu = new MenuItemBase(command, NodeType.UNKNOWN);
            synonymMenus.Add(menu);

            return menu;
        }

        public MenuItemBase AddSubMenu(string text, Image image, EventHandler onClick, UpdateMenuEventHandler onUpdate)
        {
            MenuItemBase menu = new MenuItemBase(text, image, NodeType.UNKNOWN, onClick, onUpdate);
            synonymMenus.Add(menu);

            return menu;
        }

        public void AddSubMenuSeparator()
        {
            MenuItemBase separator = new MenuItemBase("-", null, NodeType.UNKNOWN, null, null);
            synonymMenus.Add(separator);
        }

        public void ClearSubmenus()
        {
            synonymMenus.Clear();
        }

        protected override void Invoke()
        {
        }

        public override object Clone()
        {
            return new ToolStripMenuItem();
        }

        /// <summary>
        /// Builds fresh ToolStrip items on every call, recursing through GetMenuItem for children,
        /// and always returns a one-element array. Unlike nested items, the top-level item does not
        /// get the skin text colour.
        /// </summary>
        public ToolStripItem[] GetMenuItems()
        {
            ToolStripItem[] menuItems = null;
            ToolStripItem menuItem;

            if (synonymMenus.Count > 0)
            {
                menuItems = new ToolStripItem[synonymMenus.Count];
                for (int i = 0; i < synonymMenus.Count; i++)
                {
                    menuItems[i] = synonymMenus[i].GetMenuItem();
                }
            }
            
            // text is separator (service value)
            if (text == "-")
            {
                menuItem = new ToolStripSeparator();
            }
            else
            {
                if (menuItems == null)
                {
                    menuItem = new ToolStripMenuItem(text, image);
                }
                else
                {
                    menuItem = new ToolStripMenuItem(text, image, menuItems);
                }
                menuItem.Visible = Visible;
                menuItem.Enabled = Enabled;
                // The handler is attached to a newly built item each time, so repeated calls do
                // not stack handlers on one control.
                menuItem.Click += new EventHandler(OnClick);
            }

            return new ToolStripItem[]{menuItem};
        }

        private ToolStripItem GetMenuItem()
        {
            ToolStripItem[] menuItems = null;
            ToolStripItem menuItem;

            if (synonymMenus.Count > 0)
            {
                menuItems = new ToolStripItem[synonymMenus.Count];
                for (int i = 0; i < synonymMenus.Count; i++)
                {
                    menuItems[i] = synonymMenus[i].GetMenuItem();
                }
            }
            
            // text is separator (service value)
            if (text == "-")
            {
                menuItem = new ToolStripSeparator();
            }
            else
            {
                if (menuItems == null)
                {
                    menuItem = new ToolStripMenuItem(text, image);
                }
                else
                {
                    menuItem = new ToolStripMenuItem(text, image, menuItems);
                }
                menuItem.Visible = Visible;
                menuItem.Enabled = Enabled;
                // Nested items take their text colour from the current visual style.
                menuItem.ForeColor = ServiceManager.VisualStyle.GetColor(SkinColors.Text);
                menuItem.Click += new EventHandler(OnClick);
            }

            return menuItem;
        }
        
        /// <summary>
        /// When a command is set it takes precedence over the EventHandler, and onClick receives
        /// this MenuItemBase as sender rather than the ToolStrip item. Exceptions are traced and
        /// passed to the shell's handler instead of propagating into the WinForms event loop.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            try
            {
                if (item != null && commandItem != null)
                {
                    ServiceManager.Commands.InvokeCommand(commandItem, null, null);
                }
                else if (item != null && onClick != null)
                {
                    onClick(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
                ServiceManager.HandleException(this, ex);
            }
        }
    }
}
