/*
 * Supplies the Rename, Delete, Refresh and ShowProperties commands for popups on hierarchy nodes.
 * Initialize registers each command with a menu position and a pair of handlers: an update handler
 * that sets Enabled and Visible, and an invoke handler that does the work. Handlers accept either
 * a single INode or an IList of selected items. Each command needs both node-level checks and an
 * Allow* flag read from the node's parent hierarchy through IPropertyProvider. Refresh,
 * properties, delete and the multi-delete check go through virtual members that subclasses can
 * override, and isMultipleRefreshEnabled changes how Refresh treats multi-item selections.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autofac;
using Devart;
using Devart.Shell.Common;
using Devart.Utils;
using Devart.Shell;
using DevExpress.XtraTreeList;
using Devart.Shell.Resources;

namespace Devart.Shell.Common.Hierarchy
{
  public class HierarchyPopupProvider : PopupProvider
  {
    protected const int CommonMenuPosition = 2500;
    
    /// <summary>
    /// When false, OnRefreshUpdate hides Refresh for any list of two or more items. When true, only
    /// the first item of such a list is checked, and OnRefreshInvoke refreshes only that first
    /// item.
    /// </summary>
    protected bool isMultipleRefreshEnabled = false;

    public HierarchyPopupProvider()
    {
    }

    /// <summary>
    /// Shows a Yes/No question and returns true only when the button at index 0 (Yes) is chosen.
    /// DoDelete calls it only for multi-item deletes.
    /// </summary>
    protected virtual bool ConfirmDeleteNodes(IList<INode> nodes)
    {
      return ServiceManager.Messages.ShowMessage(null, UtilsSR.ConfirmDeleteObjects,
        null, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton },
        1, 1, MessageIcon.Question) == 0;
    }
    
    /// <summary>
    /// Returns false when the hierarchy does not implement IPropertyProvider or does not support
    /// the name, so an absent Allow* flag disables the command. A supported property's value is
    /// cast straight to bool.
    /// </summary>
    private static bool GetBooleanProperty(IHierarchy provider, string propertyName)
    {
      IPropertyProvider propertyProvider = provider as IPropertyProvider;

      if (propertyProvider != null && propertyProvider.IsPropertySupported(propertyName))
        return (bool)propertyProvider.GetProperty(propertyName);

      return false;
    }



    /// <summary>
    /// The numbers fix the order in the popup: Rename and Delete at 2510 and 2520, then Refresh and
    /// ShowProperties at 3010 and 3020. Each command's info is registered before its invoke and
    /// update handlers.
    /// </summary>
    protected override void Initialize(string commandGroup, string commandPrefix)
    {
      this.RegisterCommandInfo("Rename", "Standard", 2510, CommandBarControlType.Button);
      this.RegisterCommandHandlers("Rename", "Standard",
        new CommandHandler(this.DoRenameInvoke), new CommandHandler(this.DoRenameUpdate));
      
      this.RegisterCommandInfo("Delete", "Standard", 2520, CommandBarControlType.Button);
      this.RegisterCommandHandlers("Delete", "Standard",
        new CommandHandler(this.DoDeleteInvoke), new CommandHandler(this.DoDeleteUpdate));

      this.RegisterCommandInfo("Refresh", "Standard", 3010, CommandBarControlType.Button);
      this.RegisterCommandHandlers("Refresh", "Standard",
        new CommandHandler(this.DoRefreshInvoke), new CommandHandler(this.DoRefreshUpdate));

      this.RegisterCommandInfo("ShowProperties", "Standard", 3020, CommandBarControlType.Button);
      this.RegisterCommandHandlers("ShowProperties", "Standard",
        new CommandHandler(this.DoPropertiesInvoke), new CommandHandler(this.DoPropertiesUpdate));
    }

    /// <summary>
    /// A list is unwrapped only when it has exactly one item. Any other count, including zero,
    /// marks the command handled and hides it. If the instance is not an INode, status stays
    /// Unhandled and the command is left untouched.
    /// </summary>
    private void DoRenameUpdate(ICommand command, ref CommandStatus status, object instance)
    {
      status = CommandStatus.Unhandled;
      INode node = null;
      if (instance is System.Collections.IList)
      {
        System.Collections.IList list = (System.Collections.IList)instance;
        if (list.Count == 1)
        {
          node = list[0] as INode;
        }
        else
        {
          status = CommandStatus.Handled;
          command.Visible = command.Enabled = false;
          return;
        }
      }

      if (node == null)
        node = instance as INode;
      if (node != null) {
        status = CommandStatus.Handled;
        // Both the hierarchy's AllowRename flag and the node's own CanEditText must hold.
        command.Enabled = GetBooleanProperty(node.ParentHierarchy, "AllowRename") && node.CanEditText;
        command.Visible = command.Enabled;
      }
    }

    /// <summary>
    /// Always acts on the first list element. If the hierarchy has no window, status is still
    /// Handled but no editing starts.
    /// </summary>
    private void DoRenameInvoke(ICommand command, ref CommandStatus status, object instance)
    {
      status = CommandStatus.Unhandled;
      INode node = null;
      if (instance is System.Collections.IList)
      {
        System.Collections.IList list = (System.Collections.IList)instance;
        node = list[0] as INode;
      }
      if (node == null)
        node = instance as INode;
      
      if (node != null)
      {
        status = CommandStatus.Handled;
        if (node.ParentHierarchy.HierarchyWindow != null)
          node.ParentHierarchy.HierarchyWindow.EditNodeText(node);
      }
    }

    /// <summary>
    /// A single node needs CanDeleteNode and AllowDelete. A list must pass CanProcessNodes, and a
    /// list of more than one item must also pass CanMultiDelete. Status is never changed here.
    /// </summary>
    private void DoDeleteUpdate(ICommand command, ref CommandStatus status, object instance)
    {
      bool isCommandEnabled = false;
      INode node = instance as INode;
      if (node != null)
        isCommandEnabled = node.CanDeleteNode && GetBooleanProperty(node.ParentHierarchy, "AllowDelete");
      else
      {
        System.Collections.IList objects = instance as System.Collections.IList;
        if (objects != null)
          isCommandEnabled = CanProcessNodes(objects, "Delete");
        if (isCommandEnabled && objects.Count > 1)
          isCommandEnabled = CanMultiDelete();
      }

      command.Enabled = isCommandEnabled;
      command.Visible = isCommandEnabled;
    }

    private void DoDeleteInvoke(ICommand command, ref CommandStatus status, object instance)
    {
      DoDelete(command, ref status, instance);
    }

    private void DoRefreshUpdate(ICommand command, ref CommandStatus status, object instance)
    {
      OnRefreshUpdate(command, ref status, instance);
    }

    private void DoRefreshInvoke(ICommand command, ref CommandStatus status, object instance)
    {
      OnRefreshInvoke(command, ref status, instance);
    }

    /// <summary>
    /// An empty list leaves node null, and an IList is not an INode, so status stays Unhandled and
    /// the command is untouched.
    /// </summary>
    protected virtual void OnRefreshUpdate(ICommand command, ref CommandStatus status, object instance)
    {
      status = CommandStatus.Unhandled;
      INode node = null;
      
      if (instance is System.Collections.IList)
      {
        System.Collections.IList objects = (System.Collections.IList)instance;
        if (objects.Count > 0)
        {
          if (isMultipleRefreshEnabled || objects.Count == 1)
            node = objects[0] as INode;
          else
          {
            status = CommandStatus.Handled;
            command.Visible = command.Enabled = false;
            return;
          }
        }
      }
      
      if (node == null)
        node = instance as INode;
      
      if (node != null)
      {
        status = CommandStatus.Handled;
        command.Enabled = CanRefresh(command, node, true);
        command.Visible = command.Enabled;
      }
    }
    
    /// <summary>
    /// Refresh is blocked while the parent hierarchy is refreshing. When checkNested is true, it is
    /// also blocked while the node's nested hierarchy is refreshing. AllowRefresh must be set in
    /// every case.
    /// </summary>
    protected virtual bool CanRefresh(ICommand command, INode node, bool checkNested)
    {
      return  !node.ParentHierarchy.IsRefreshing &&
              (!checkNested || !node.HasNestedHierarchy || !node.NestedHierarchy.IsRefreshing) &&
              GetBooleanProperty(node.ParentHierarchy, "AllowRefresh");
    }
    
    /// <summary>
    /// Only the first item of a list is refreshed, through its parent hierarchy's StartRefresh.
    /// </summary>
    protected virtual void OnRefreshInvoke(ICommand command, ref CommandStatus status, object instance)
    {
      status = CommandStatus.Unhandled;
      INode node = null;
      
      if (instance is System.Collections.IList)
      {
        System.Collections.IList objects = (System.Collections.IList)instance;
        node = objects[0] as INode;
      }
      
      if (node == null)
        node = instance as INode;
      
      if (node != null)
      {
        status = CommandStatus.Handled;
        node.ParentHierarchy.StartRefresh(node);
      }
    }

    /// <summary>
    /// Status always ends as Handled. A list is unwrapped only when a property browser exists and
    /// the list holds exactly one item; otherwise the command is hidden. When shown, the caption is
    /// replaced by UtilsSR.PropertiesCaption.
    /// </summary>
    private void DoPropertiesUpdate(ICommand command, ref CommandStatus status, object instance)
    {
      INode node = instance as INode;
      System.Collections.IList objects = instance as System.Collections.IList;
      if (ServiceManager.PropertyBrowser != null &&
          node == null && objects != null && objects.Count == 1)
        node = objects[0] as INode;

      if (node != null)
      {
        status = CommandStatus.Handled;
        command.Enabled = node.BrowseObject != null &&
                          GetBooleanProperty(node.ParentHierarchy, "AllowProperties");
        command.Visible = command.Enabled;
        command.Text = UtilsSR.PropertiesCaption;
      }
      else
      {
        status = CommandStatus.Handled;
        command.Visible = command.Enabled = false;
      }
    }

    private void DoPropertiesInvoke(ICommand command, ref CommandStatus status, object instance)
    {
      OnPropertiesInvoke(command, ref status, instance);
    }

    /// <summary>
    /// Only brings the property browser window forward; nothing about the selection is passed here.
    /// </summary>
    protected virtual void OnPropertiesInvoke(ICommand command, ref CommandStatus status, object instance)
    {
      if (ServiceManager.PropertyBrowser != null)
        ServiceManager.PropertyBrowser.Window.Activate();
    }

    /// <summary>
    /// Returns false when any node in the list is an ancestor of the given node, so a parent and
    /// one of its descendants are not processed together.
    /// </summary>
    protected virtual bool VerifyNodesCompatibility(IList<INode> nodes, INode node, string commandName)
    {
      for (int j = 0; j < nodes.Count; j++)
      {
        if (IsAncestor(nodes[j], node))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Walks up obj's parent chain. Example: target A, obj C, C.ParentNode = B, B.ParentNode = A.
    /// C's parent is not A, so the call recurses with (A, B), and B's parent is A, giving true. The
    /// walk returns false when obj reaches null or equals target.
    /// </summary>
    private bool IsAncestor(INode target, INode obj)
    {
      if (target != null && obj != null && obj != target)
        return (obj.ParentNode == target || IsAncestor(target, obj.ParentNode));

      return false;
    }

    /// <summary>
    /// Every item must be an INode, and must be deletable when commandName is "Delete". All items
    /// must share the first item's parent hierarchy, and that hierarchy must have AllowDelete. No
    /// item may have an ancestor among the window's SelectedNodes, or among the list itself when
    /// there is no window and the list is an IList&lt;INode&gt;. An empty list returns false
    /// because isHandled starts false.
    /// </summary>
    private bool CanProcessNodes(System.Collections.IList objects, string commandName)
    {
      bool isHandled = false;
      IHierarchy provider = null;
      IList<INode> nodes = null;

      foreach (object obj in objects)
      {
        INode node = obj as INode;
        isHandled = (node != null);
        if (!isHandled)
          break;

        if (commandName == "Delete")
          isHandled = node.CanDeleteNode;
        if (!isHandled)
          break;

        if (provider == null)
        {
          provider = node.ParentHierarchy;
          if (!GetBooleanProperty(provider, "AllowDelete"))
            return false;
          if (provider.HierarchyWindow != null)
            nodes = provider.HierarchyWindow.SelectedNodes;
        }
        else if (!object.ReferenceEquals(node.ParentHierarchy, provider))
          return false;

        if (nodes == null)
          nodes = objects as IList<INode>;

        if (nodes != null)
          if (!VerifyNodesCompatibility(nodes, node, commandName))
            return false;
      }

      return isHandled;
    }

    /// <summary>
    /// Returning false hides Delete whenever more than one item is selected.
    /// </summary>
    protected virtual bool CanMultiDelete()
    {
      return true;
    }

    /// <summary>
    /// The selection is normalized to an IList&lt;INode&gt;, with non-INode items stored as null.
    /// One item is deleted through the hierarchy window, and status becomes Handled only if that
    /// window exists. Several items are deleted together after confirmation by the first node's
    /// hierarchy, which is cast to HierarchyBase. In the several-item case, status is Handled even
    /// when the user declines.
    /// </summary>
    protected virtual void DoDelete(ICommand command, ref CommandStatus status, object instance)
    {
      status = CommandStatus.Unhandled;
      INode node = null;

      IList<INode> nodes = instance as IList<INode>;
      if (nodes == null && instance is System.Collections.IList)
      {
        nodes = new List<INode>();
        foreach (object obj in (System.Collections.IList)instance)
          nodes.Add(obj as INode);
      }
      if (nodes != null && nodes.Count == 1)
        node = nodes[0];
        
      if (node == null)
        node = instance as INode;

      if (node != null)
      {
        if (node != null && node.ParentHierarchy.HierarchyWindow != null)
        {
          node.ParentHierarchy.HierarchyWindow.DeleteNode(node);
          status = CommandStatus.Handled;
        }
      }
      else
      {
        if (nodes != null && ConfirmDeleteNodes(nodes))
          ((HierarchyBase)nodes[0].ParentHierarchy).DeleteNodes(nodes);
        status = CommandStatus.Handled;
      }
    }
  }
}
