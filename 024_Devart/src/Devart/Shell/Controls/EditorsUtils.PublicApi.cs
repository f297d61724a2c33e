using System.Windows.Forms;
using System.Data.Common;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Controls;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Preferences that specifies which option is selected in a popup menu.
  /// </summary>
  public static class EditorsUtils
  {
    /// <summary>
    /// Changes the popup menu item images of base editor.
    /// </summary>
    /// <param name="parent">The parent control element.</param>
    public static void FixPopupMenuImages(Control parent)
    {
      // Walks the control tree recursively, giving menu images to every BaseEdit with a menu and
      // searching inside every other control.
      foreach (Control editControl in parent.Controls)
      {
        IDXMenuSupport editMenuSupport = editControl as IDXMenuSupport;
        BaseEdit editor = editMenuSupport as BaseEdit;
        if (editMenuSupport != null && editor != null)
          FixMenuImages(editMenuSupport);
        else
          FixPopupMenuImages(editControl);
      }
    }

    /// <summary>
    /// Changes the popup menu item images of the specified control.
    /// </summary>
    /// <param name="menuSupport">An IDXMenuSupport interface of the control.</param>
    public static void FixMenuImages(IDXMenuSupport menuSupport)
    {
      foreach (DXMenuItem menuItem in menuSupport.Menu.Items)
      {
        // Each item's Tag must hold a StringId; any other tag makes the cast throw. Items without
        // a matching case keep their image.
        switch ((StringId)menuItem.Tag)
        {
          case StringId.TextEditMenuUndo:
            menuItem.Image = ServiceManager.Images.GetImage(9);
            break;
          case StringId.TextEditMenuCut:
            menuItem.Image = ServiceManager.Images.GetImage(5);
            break;
          case StringId.TextEditMenuCopy:
            menuItem.Image = ServiceManager.Images.GetImage(6);
            break;
          case StringId.TextEditMenuPaste:
            menuItem.Image = ServiceManager.Images.GetImage(7);
            break;
          case StringId.TextEditMenuDelete:
            menuItem.Image = ServiceManager.Images.GetImage(44);
            break;
        }
      }
    }
  }
}
