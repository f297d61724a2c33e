using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Devart.Common;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// The implementation of the <see cref="M:ShowDialog(Handle)"/> method that is equal to the <see cref="M:FolderBrowserDialog.ShowDialog()"/> method.
  /// </summary>
  public sealed partial class FolderBrowserDialogExtended
  {
    private string directoryPath;

    /// <summary>
    /// Gets or sets the directory path. 
    /// </summary>
    /// <value>
    /// The directory path
    /// </value>
    public string DirectoryPath
    {
      get { return directoryPath; }
      set { directoryPath = value; }
    }

    /// <summary>
    /// Runs a common dialog box with a default owner. 
    /// </summary>
    /// <returns>One of the <see cref="T:System.Windows.Forms.DialogResult"/> values.</returns>
    public DialogResult ShowDialog()
    {
      return ShowDialog(null);
    }
    /// <summary>
    /// Runs a common dialog box with a specified owner. 
    /// </summary>
    /// <returns>One of the <see cref="T:System.Windows.Forms.DialogResult"/> values.</returns>
    /// <param name="owner">Any object that implements <see cref="T:System.Windows.Forms.IWin32Window"/> that represents the top-level window that will own the modal dialog box. </param>
    public DialogResult ShowDialog(IWin32Window owner)
    {
      // With no owner, the active window becomes the parent, so the dialog still stays modal to
      // the application.
      IntPtr hwndParent = owner != null ? owner.Handle : UnsafeNativeMethods.GetActiveWindow();
      var fileDialog = (UnsafeNativeMethods.IFileOpenDialog) new FileOpenDialog();
      UnsafeNativeMethods.IShellItem path = null;
      try
      {
        // Folder-picking mode restricted to file-system items, so the result always has a
        // file-system path.
        fileDialog.SetOptions(Devart.Common.NativeMethods.FOS.FOS_PICKFOLDERS |
                              Devart.Common.NativeMethods.FOS.FOS_FORCEFILESYSTEM);
        if (!String.IsNullOrEmpty(DirectoryPath))
        {
          // The starting folder is applied only when a shell item can be created from the path;
          // the ID list is freed either way.
          IntPtr idl = UnsafeNativeMethods.ILCreateFromPath(DirectoryPath);
          if (UnsafeNativeMethods.Shell32.SHCreateShellItem(IntPtr.Zero, IntPtr.Zero, idl, out path) ==
              UnsafeNativeMethods.E_OK)
            fileDialog.SetFolder(path);
          UnsafeNativeMethods.ILFree(idl);
        }
        fileDialog.SetOkButtonLabel(ControlsRes.FolderBrowserDialogExtended_btnSelected_Text);
        fileDialog.SetFileNameLabel(ControlsRes.FolderBrowserDialogExtended_lbFolder_Text);
        uint hr = fileDialog.Show(hwndParent);
        // Cancel is reported separately; any other failing result becomes Abort and leaves
        // DirectoryPath unchanged.
        if(hr == UnsafeNativeMethods.E_CANCELLED)
          return DialogResult.Cancel;
        if (hr != UnsafeNativeMethods.E_OK)
          return DialogResult.Abort;

        fileDialog.GetResult(ref path);
        string value;
        // DirectoryPath is overwritten only after a successful selection.
        path.GetDisplayName(Devart.Common.NativeMethods.SIGDN.SIGDN_FILESYSPATH, out value);
        DirectoryPath = value;

        return DialogResult.OK;
      }
      finally
      {
        // The COM dialog is released on every exit path, including the early returns.
        Marshal.ReleaseComObject(fileDialog);
      }
    }
  }
}
