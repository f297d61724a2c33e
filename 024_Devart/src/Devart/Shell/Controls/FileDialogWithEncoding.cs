/*
 * Shows an open or save file dialog that can also offer an encoding picker. Callers set
 * properties, then ShowDialog either fills a standard WinForms FileDialog or calls the native
 * common dialog with HookProc attached. HookProc centers and enlarges the native dialog and adds a
 * label and combo box listing system encodings. In an open dialog it preselects the detected
 * encoding as the selection changes, and on confirmation it parses the returned names, validates
 * them and records the chosen encoding. Both paths copy the results into fileNames and filterIndex
 * and raise FileOk, whose handlers can cancel.
 */
namespace Devart.Shell.Controls
{
  using System;
  using System.IO;
  using Devart.Shell;
  using System.Text;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Threading;
  using System.Collections;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using System.Security.Permissions;
  using System.Collections.Generic;
  using Devart.Common;
  using Devart.Shell.Common;
  using Devart.Shell.Common.Utils;
  using Devart.Shell.UI;
  using Devart.Shell.Common.Text;

  public class FileDialogWithEncoding
  {
    /// <summary>
    /// Created by HookProc during native dialog setup and disposed by HookProc during teardown, and
    /// null outside that window.
    /// </summary>
    private Label encodingLabel;
    private ComboBox encodingComboBox;
    private string filter = string.Empty;
    private int filterIndex = 0;
    private string defaultExt = string.Empty;
    private string[] fileNames = null;
    private bool overwritePrompt = true;
    private string initialDirectory = string.Empty;
    private bool addExtension = true;
    private bool restoreDirectory = true;
    private bool validateNames = true;
    private bool checkFileExists = false;
    private bool checkPathExists = true;
    private bool multiselect = false;
    private string title = null;
    /// <summary>
    /// Overwritten with null by the constructor, so Encoding stays null until a caller sets it or
    /// the native dialog confirms.
    /// </summary>
    private Encoding encoding = Encoding.Default;
    private bool allowChangeEncoding = true;
    private FileDialogType fileDialogType = FileDialogType.SaveFile;
    /// <summary>
    /// Subclasses the native file-type combo so its size changes can be mirrored onto
    /// encodingComboBox.
    /// </summary>
    private SizeWatcherWindow fileTypeWindow;
    /// <summary>
    /// Holds the file name text passed to and read back from the native dialog. It exists only
    /// while ShowEncodingDialog runs.
    /// </summary>
    private CharBuffer fileBuffer;
    /// <summary>
    /// Screen of the owner window, recorded before the native dialog opens, so HookProc can center
    /// the dialog on it.
    /// </summary>
    private Screen ownerScreen;
    /// <summary>
    /// Encodings shown in the combo box, in the same order, so a combo index maps straight to an
    /// entry here.
    /// </summary>
    private List<EncodingInfo> encodings;

    public FileDialogWithEncoding() {
      encoding = null;
    }

    /// <summary>
    /// Treats an overly long path as missing. Other exceptions from File.Exists, if any, still
    /// propagate.
    /// </summary>
    private static bool FileExists(string path)
    {
      try
      {
        return File.Exists(path);
      }
      catch (PathTooLongException)
      {
      }
      return false;
    }

    /// <summary>
    /// Same rule as FileExists, for directories.
    /// </summary>
    private static bool DirectoryExists(string path)
    {
      try
      {
        return Directory.Exists(path);
      }
      catch (PathTooLongException)
      {
      }
      return false;
    }

    public bool AddExtension
    {
      get
      {
        return this.addExtension;
      }
      set
      {
        this.addExtension = value;
      }
    }

    public bool AllowChangeEncoding
    {
      get
      {
        return this.allowChangeEncoding;
      }
      set
      {
        this.allowChangeEncoding = value;
      }
    }

    public bool CheckFileExists
    {
      get
      {
        return this.checkFileExists;
      }
      set
      {
        this.checkFileExists = value;
      }
    }

    public bool CheckPathExists
    {
      get
      {
        return this.checkPathExists;
      }
      set
      {
        this.checkPathExists = value;
      }
    }

    public string DefaultExt
    {
      get
      {
        return this.defaultExt;
      }
      set
      {
        this.defaultExt = value;
      }
    }

    public Encoding Encoding
    {
      get
      {
        return this.encoding;
      }
      set
      {
        this.encoding = value;
      }
    }

    public FileDialogType FileDialogType
    {
      get
      {
        return this.fileDialogType;
      }
      set
      {
        this.fileDialogType = value;
      }
    }

    public string Filter
    {
      get
      {
        return this.filter;
      }
      set
      {
        this.filter = value;
      }
    }

    public int FilterIndex
    {
      get
      {
        return this.filterIndex;
      }
      set
      {
        this.filterIndex = value;
      }
    }

    /// <summary>
    /// Returns the first stored name, or an empty string when none has been set.
    /// </summary>
    public string FileName
    {
      get
      {
        if (this.fileNames == null)
        {
          return "";
        }
        if (this.fileNames[0].Length > 0)
        {
          return this.fileNames[0];
        }
        return "";
      }
      set
      {
        // Setting null clears all names. Any other value replaces a multiselect result with a
        // single name.
        if (value == null)
        {
          this.fileNames = null;
        }
        else
        {
          this.fileNames = new string[1] { value };
        }
      }
    }

    public string[] FileNames
    {
      get
      {
        if (this.fileNames == null)
        {
          return new string[0];
        }
        // Returns a copy of the array, so callers cannot alter the stored names.
        return (string[])this.fileNames.Clone();
      }
    }

    public string InitialDirectory
    {
      get
      {
        return this.initialDirectory;
      }
      set
      {
        this.initialDirectory = value;
      }
    }

    public bool Multiselect
    {
      get
      {
        return this.multiselect;
      }
      set
      {
        this.multiselect = value;
      }
    }

    public bool OverwritePrompt
    {
      get
      {
        return this.overwritePrompt;
      }
      set
      {
        this.overwritePrompt = value;
      }
    }

    public bool RestoreDirectory
    {
      get
      {
        return this.restoreDirectory;
      }
      set
      {
        this.restoreDirectory = value;
      }
    }

    public string Title
    {
      get
      {
        // An unset or empty title falls back to the localized open or save caption, chosen by
        // FileDialogType.
        if (!string.IsNullOrEmpty(this.title))
        {
          return this.title;
        }
        if (this.fileDialogType == FileDialogType.OpenFile)
        {
          return ControlsSR.OpenFileDialog_Text;
        }
        return ControlsSR.SaveFileDialog_Text;
      }
      set
      {
        this.title = value;
      }
    }

    public bool ValidateNames
    {
      get
      {
        return this.validateNames;
      }
      set
      {
        this.validateNames = value;
      }
    }


    /// <summary>
    /// Lists the default extension first, then the extensions of the patterns in the selected
    /// filter entry. For example, with defaultExt "sql", filter "Text|*.txt;*.log|All|*.*" and
    /// index 1, it returns sql, txt, log. Index 2 yields "*" from "*.*".
    /// </summary>
    private string[] GetFilterExtensions()
    {
      string text = this.filter;
      List<string> list = new List<string>();
      if (!string.IsNullOrEmpty(this.defaultExt))
      {
        list.Add(this.defaultExt);
      }
      if (text != null)
      {
        string[] array = text.Split('|');
        // The filter string alternates description and pattern, so entry n (1-based) has its
        // patterns at position 2n-1. Index 0 gives -1, which passes this check, but the
        // filterIndex > 0 test then skips pattern parsing.
        int num = (this.filterIndex * 2) - 1;
        if (num >= array.Length)
        {
          throw new InvalidOperationException("Invalid FilterIndex property.");
        }
        if (this.filterIndex > 0)
        {
          foreach (string pattern in array[num].Split(';'))
          {
            // Patterns without a dot add nothing.
            int dotIndex = pattern.LastIndexOf('.');
            if (dotIndex >= 0)
            {
              list.Add(pattern.Substring(dotIndex + 1, pattern.Length - (dotIndex + 1)));
            }
          }
        }
      }
      string[] extensions = new string[list.Count];
      list.CopyTo(extensions, 0);
      return extensions;
    }

    public event CancelEventHandler FileOk;

    public DialogResult ShowDialog()
    {
      return this.ShowDialog(null);
    }

    /// <summary>
    /// Whether the encoding dialog is used comes from the Shell option UseEncodingFileDialog, which
    /// must hold a bool.
    /// </summary>
    public DialogResult ShowDialog(IWin32Window owner)
    {
      return this.ShowDialog(owner, (bool)ServiceManager.Options.GetValue("Shell", "UseEncodingFileDialog"));
    }

    public DialogResult ShowDialog(IWin32Window owner, bool allowSelectEncoding)
    {
      IntPtr focus = IntPtr.Zero;
      // The focused window is saved only on the native path and restored in finally. When nothing
      // has focus, the owner's handle is used instead.
      if (allowSelectEncoding)
      {
        focus = UnsafeNativeMethods.GetFocus();
        if (focus == IntPtr.Zero && owner != null)
        {
          focus = owner.Handle;
        }
      }
      IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
      bool flag = false;
      if (windowService != null)
      {
        // Modal mode is entered before either dialog opens and left in finally, even when the
        // native path returns early or throws.
        windowService.EnterModalMode(IntPtr.Zero);
        flag = true;
      }
      DialogResult result;
      try
      {
        if (allowSelectEncoding)
        {
          // Returns from inside the try, so the finally block still leaves modal mode and restores
          // focus.
          return this.ShowEncodingDialog();
        }
        FileDialog fileDialog;
        if (this.fileDialogType == FileDialogType.SaveFile)
        {
          fileDialog = new SaveFileDialog
          {
            OverwritePrompt = this.overwritePrompt
          };
        }
        else
        {
          fileDialog = new OpenFileDialog
          {
            Multiselect = this.multiselect
          };
        }
        fileDialog.AddExtension = this.addExtension;
        fileDialog.CheckFileExists = this.checkFileExists;
        fileDialog.CheckPathExists = this.checkPathExists;
        fileDialog.DefaultExt = this.defaultExt;
        fileDialog.FileName = this.FileName;
        fileDialog.Filter = this.filter;
        fileDialog.FilterIndex = this.filterIndex;
        fileDialog.InitialDirectory = this.initialDirectory;
        fileDialog.RestoreDirectory = this.restoreDirectory;
        fileDialog.Title = this.title;
        fileDialog.ValidateNames = this.validateNames;
        // The handler copies the chosen names back and forwards to FileOk before the standard
        // dialog closes.
        fileDialog.FileOk += new CancelEventHandler(this.FileDialog_FileOk);
        // Owned by the window service's dialog owner when that service exists, otherwise by the
        // main window.
        result = fileDialog.ShowDialog((windowService != null) ? windowService.DialogOwner : ServiceManager.MainWindow);
      }
      finally
      {
        if (flag)
        {
          windowService.LeaveModalMode();
        }
        if (focus != IntPtr.Zero)
        {
          UnsafeNativeMethods.SetFocus(focus);
        }
      }
      return result;
    }

    /// <summary>
    /// Fills the native structure from the properties and runs the open or save common dialog with
    /// HookProc. HookProc stores fileNames, filterIndex and encoding during confirmation, so a true
    /// result only needs to report OK.
    /// </summary>
    private DialogResult ShowEncodingDialog()
    {
      NativeMethods.OPENFILENAME oPENFILENAME = default(NativeMethods.OPENFILENAME);
      try
      {
        oPENFILENAME.lStructSize = Marshal.SizeOf(oPENFILENAME);
        // The native filter format separates the parts with null characters and ends with an extra
        // null, so each '|' becomes '\0' and one more is appended.
        oPENFILENAME.lpstrFilter = this.filter.Replace('|', '\0') + "\0";
        // The buffer and nMaxFile both use 8192 characters. Only the first existing name is
        // preloaded.
        this.fileBuffer = CharBuffer.CreateBuffer(8192);
        if (this.fileNames != null)
        {
          this.fileBuffer.PutString(this.fileNames[0]);
        }
        // The text is copied to unmanaged memory, which is freed in finally.
        oPENFILENAME.lpstrFile = this.fileBuffer.AllocCoTaskMem();
        oPENFILENAME.nMaxFile = 8192;
        oPENFILENAME.lpstrTitle = this.Title;
        if (this.defaultExt != null && this.AddExtension)
        {
          oPENFILENAME.lpstrDefExt = this.defaultExt;
        }
        oPENFILENAME.lpstrInitialDir = this.initialDirectory;
        oPENFILENAME.nFilterIndex = this.FilterIndex;
        oPENFILENAME.hwndOwner = ServiceManager.Windows.DialogOwner.Handle;
        this.ownerScreen = Screen.FromHandle(oPENFILENAME.hwndOwner);
        // Base flags, with the overwrite-prompt and multiselect bits added below when those
        // properties are set.
        oPENFILENAME.Flags = 8980516;
        if (this.OverwritePrompt)
        {
          oPENFILENAME.Flags |= 2;
        }
        if (this.Multiselect)
        {
          oPENFILENAME.Flags |= 512;
        }
        oPENFILENAME.lpfnHook = new UnsafeNativeMethods.OFNHookProcDelegate(this.HookProc);
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
        {
          // On platforms other than Win32NT the structure size passed to the API is reduced by 12
          // bytes.
          oPENFILENAME.lStructSize -= 12;
        }
        bool flag = false;
        if (this.fileDialogType == FileDialogType.SaveFile)
        {
          flag = UnsafeNativeMethods.GetSaveFileName(ref oPENFILENAME);
        }
        else
        {
          flag = UnsafeNativeMethods.GetOpenFileName(ref oPENFILENAME);
        }
        if (!flag)
        {
          int num = UnsafeNativeMethods.CommDlgExtendedError();
          // A nonzero extended error becomes a MessageException carrying the code. Zero means the
          // dialog closed without a choice, which is reported as Cancel.
          if (num != 0)
          {
            throw new MessageException(string.Format(ControlsSR.CustomFileDialog_ShowDialogError, num.ToString()));
          }
          return DialogResult.Cancel;
        }
      }
      finally
      {
        this.fileBuffer = null;
        if (oPENFILENAME.lpstrFile != IntPtr.Zero)
        {
          Marshal.FreeCoTaskMem(oPENFILENAME.lpstrFile);
        }
      }
      return DialogResult.OK;
    }

    /// <summary>
    /// Hook for the native dialog. One branch releases the added controls and the subclassed
    /// window, the notification branch routes selection and confirmation codes, and the setup
    /// branch resizes and adds controls. Exceptions go to Application.OnThreadException so they
    /// never cross into native code, and the result is 0 unless confirmation is refused.
    /// </summary>
    private int HookProc(IntPtr hdlg, int msg, IntPtr wParam, IntPtr lParam)
    {
      try
      {
        switch (msg)
        {
          case 2:
            if (this.encodingComboBox != null)
            {
              this.encodingComboBox.Dispose();
              this.encodingComboBox = null;
            }
            if (this.encodingLabel != null)
            {
              this.encodingLabel.Dispose();
              this.encodingLabel = null;
            }
            if (this.fileTypeWindow != null)
            {
              this.fileTypeWindow.ReleaseHandle();
              this.fileTypeWindow = null;
            }
            break;
          case 78:
          {
            NativeMethods.OFNOTIFY oFNOTIFY = (NativeMethods.OFNOTIFY)Marshal.PtrToStructure(lParam, typeof(NativeMethods.OFNOTIFY));
            if (oFNOTIFY.hdr_code == -602)
            {
              this.OnSelectionChanged(oFNOTIFY.hdr_hwndFrom);
              break;
            }
            // When ProcessFileNames returns false, -1 is both stored in the dialog's window data
            // at offset 0 and returned.
            if (oFNOTIFY.hdr_code == -606 && !this.ProcessFileNames(oFNOTIFY.lpOFN))
            {
              UnsafeNativeMethods.SetWindowLong(hdlg, 0, -1);
              return -1;
            }
            break;
          }
          default:
            if (msg == 272)
            {
              Rectangle bounds = this.ownerScreen.Bounds;
              NativeMethods.RECT rect = default(NativeMethods.RECT);
              IntPtr parent = UnsafeNativeMethods.GetParent(hdlg);
              UnsafeNativeMethods.GetWindowRect(parent, ref rect);
              // Centers on the owner's screen. For example, a screen spanning 0 to 1920 and a
              // 600-pixel-wide dialog give x = (1920 + 0 - 600) / 2 = 660.
              int x = (bounds.Right + bounds.Left - (rect.right - rect.left)) / 2;
              int y = (bounds.Bottom + bounds.Top - (rect.bottom - rect.top)) / 2;
              int num = rect.bottom - rect.top;
              if (this.allowChangeEncoding)
              {
                // Adds 32 pixels of height to make room for the encoding row.
                num += 32;
              }
              UnsafeNativeMethods.SetWindowPos(parent, IntPtr.Zero, x, y, rect.right - rect.left, num, 4u);
              if (this.allowChangeEncoding)
              {
                NativeMethods.RECT itemRect = default(NativeMethods.RECT);
                IntPtr intPtr = UnsafeNativeMethods.GetDlgItem(parent, 1184);
                UnsafeNativeMethods.GetWindowRect(intPtr, ref itemRect);
                Point point = default(Point);
                point.X = itemRect.left;
                point.Y = itemRect.top;
                UnsafeNativeMethods.ScreenToClient(parent, ref point);
                int width = itemRect.right - itemRect.left;
                // Item 1184 grows by 31 pixels, matching most of the extra dialog height.
                num = itemRect.bottom - itemRect.top + 31;
                UnsafeNativeMethods.SetWindowPos(intPtr, NativeMethods.HWND_TOP, point.X, point.Y, width, num, 0u);
                IntPtr dlgItem = UnsafeNativeMethods.GetDlgItem(parent, 1089);
                // The value returned here is passed as wmFont to both new controls, which send it
                // back with message 48 when it is nonzero.
                uint mssg = (uint)UnsafeNativeMethods.SendMessage(dlgItem, 49, 0, 0);
                UnsafeNativeMethods.GetWindowRect(dlgItem, ref itemRect);
                point = default(Point);
                point.X = itemRect.left;
                point.Y = itemRect.bottom;
                UnsafeNativeMethods.ScreenToClient(parent, ref point);
                Point topRight = default(Point);
                topRight.X = itemRect.right;
                topRight.Y = itemRect.top;
                UnsafeNativeMethods.ScreenToClient(parent, ref topRight);
                // The label takes item 1089's left-bottom corner and its width and height, so it
                // sits below that item.
                this.CreateEncodingLabel(parent, point, new Size(topRight.X - point.X, point.Y - topRight.Y), mssg);
                IntPtr fileTypeCombo = UnsafeNativeMethods.GetDlgItem(parent, 1136);
                UnsafeNativeMethods.GetWindowRect(fileTypeCombo, ref itemRect);
                // Places the label right after the file-type combo in z-order, which keeps tab
                // order natural.
                UnsafeNativeMethods.SetWindowPos(this.encodingLabel.Handle, fileTypeCombo, this.encodingLabel.Left, this.encodingLabel.Top, this.encodingLabel.Width, this.encodingLabel.Height, 0u);
                this.fileTypeWindow = new SizeWatcherWindow();
                this.fileTypeWindow.AssignHandle(fileTypeCombo);
                this.fileTypeWindow.AddSizeChanged(this.FileTypeWindow_SizeChanged);
                point = default(Point);
                point.X = itemRect.left;
                point.Y = itemRect.bottom;
                UnsafeNativeMethods.ScreenToClient(parent, ref point);
                topRight = default(Point);
                topRight.X = itemRect.right;
                topRight.Y = itemRect.top;
                UnsafeNativeMethods.ScreenToClient(parent, ref topRight);
                // The combo starts 6 pixels below the file-type combo, with the same width and a
                // height of 100 for the drop-down.
                this.CreateEncodingComboBox(parent, new Point(point.X, point.Y + 6), new Size(topRight.X - point.X, 100), mssg);
                UnsafeNativeMethods.SetWindowPos(this.encodingComboBox.Handle, this.encodingLabel.Handle, this.encodingComboBox.Left, this.encodingComboBox.Top, this.encodingComboBox.Width, this.encodingComboBox.Height, 0u);
              }
            }
            break;
        }
      }
      catch (Exception e)
      {
        Application.OnThreadException(e);
      }
      return 0;
    }

    /// <summary>
    /// Reparents a WinForms label into the native dialog, 13 pixels below loc, with its width
    /// capped at 90 pixels.
    /// </summary>
    private void CreateEncodingLabel(IntPtr dlg, Point loc, Size sz, uint wmFont)
    {
      this.encodingLabel = new Label();
      this.encodingLabel.AutoSize = true;
      this.encodingLabel.FlatStyle = FlatStyle.System;
      this.encodingLabel.Name = "lbEncoding";
      this.encodingLabel.Location = new Point(loc.X, loc.Y + 13);
      this.encodingLabel.Size = sz;
      if (this.encodingLabel.Width > 90)
      {
        this.encodingLabel.Width = 90;
      }
      this.encodingLabel.Visible = true;
      this.encodingLabel.Text = ControlsSR.CustomFileDialog_lbEncodingText;
      UnsafeNativeMethods.SetParent(this.encodingLabel.Handle, dlg);
      if (wmFont != 0)
      {
        UnsafeNativeMethods.SendMessage(this.encodingLabel.Handle, 48, wmFont, 0u);
      }
    }

    private void CreateEncodingComboBox(IntPtr dlg, Point loc, Size sz, uint wmFont)
    {
      this.encodingComboBox = new ComboBox();
      this.encodingComboBox.Name = "cbEncoding";
      this.encodingComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      this.encodingComboBox.Location = loc;
      this.encodingComboBox.Size = sz;
      this.encodingComboBox.Visible = true;
      UnsafeNativeMethods.SetParent(this.encodingComboBox.Handle, dlg);
      if (wmFont != 0)
      {
        UnsafeNativeMethods.SendMessage(this.encodingComboBox.Handle, 48, wmFont, 0u);
      }
      this.FillEncodings();
    }

    /// <summary>
    /// Fills the combo with system encodings and preselects the one whose code page matches
    /// Encoding. If several match, the last one is selected, and with no match or a null Encoding
    /// index 0 is selected.
    /// </summary>
    private void FillEncodings()
    {
      this.encodings = FileUtils.GetSystemEncodings(true);
      int count = this.encodings.Count;
      int selectedIndex = 0;
      for (int i = 0; i < count; i++)
      {
        EncodingInfo encodingInfo = this.encodings[i];
        if (this.encoding != null && encodingInfo.CodePage == this.encoding.CodePage)
        {
          selectedIndex = i;
        }
        this.encodingComboBox.Items.Add($"{encodingInfo.DisplayName} - Codepage {encodingInfo.CodePage}");
      }
      this.encodingComboBox.SelectedIndex = selectedIndex;
    }

    /// <summary>
    /// Runs only for open dialogs that show the combo. It asks the dialog for the current selection
    /// using 8192 characters of memory taken from fileBuffer. When exactly one file is selected,
    /// the combo switches to that file's detected encoding, and it stays unchanged when detection
    /// returns null or no code page matches.
    /// </summary>
    private void OnSelectionChanged(IntPtr dlg)
    {
      if (this.encodingComboBox == null || this.FileDialogType == FileDialogType.SaveFile)
      {
        return;
      }
      CharBuffer charBuffer = CharBuffer.CreateBuffer(8192);
      IntPtr lParam = this.fileBuffer.AllocCoTaskMem();
      try
      {
        // A negative result from the dialog leaves the combo unchanged, and finally still frees
        // the memory.
        if ((long)UnsafeNativeMethods.SendMessage(dlg, 1125, (IntPtr)8192, lParam) < 0)
        {
          return;
        }
        Thread.MemoryBarrier();
        charBuffer.PutCoTaskMem(lParam);
        string[] array = null;
        if (this.Multiselect)
        {
          array = this.GetMultiselectFiles(charBuffer);
        }
        else
        {
          array = new string[1] { charBuffer.GetString() };
        }
        if (array != null && array.Length == 1)
        {
          Encoding fileEncoding = FileUtils.GetFileEncoding(array[0]);
          if (fileEncoding != null)
          {
            for (int i = 0; i < encodings.Count; i++)
            {
              if (fileEncoding != null && encodings[i].CodePage == fileEncoding.CodePage)
              {
                encodingComboBox.SelectedIndex = i;
                break;
              }
            }
          }
        }
      }
      finally
      {
        charBuffer = null;
        if (lParam != IntPtr.Zero)
        {
          Marshal.FreeCoTaskMem(lParam);
        }
        Thread.MemoryBarrier();
      }
    }

    /// <summary>
    /// Reads the native structure back at confirmation, captures the filter index and the raw name
    /// text, splits it, validates it and records the encoding. FileOk is raised last, and an
    /// exception from a handler is reported and yields false.
    /// </summary>
    private bool ProcessFileNames(IntPtr lp)
    {
      NativeMethods.OPENFILENAME oPENFILENAME = (NativeMethods.OPENFILENAME)Marshal.PtrToStructure(lp, typeof(NativeMethods.OPENFILENAME));
      this.filterIndex = oPENFILENAME.nFilterIndex;
      this.fileBuffer.PutCoTaskMem(oPENFILENAME.lpstrFile);
      try
      {
        Thread.MemoryBarrier();
        if (this.Multiselect)
        {
          this.fileNames = this.GetMultiselectFiles(this.fileBuffer);
        }
        else
        {
          this.fileNames = new string[1] { this.fileBuffer.GetString() };
        }
        if (!this.ValidateFileNames())
        {
          return false;
        }
        // Without a combo, or with nothing selected, Encoding becomes null.
        int num = (this.encodingComboBox != null) ? this.encodingComboBox.SelectedIndex : (-1);
        if (num > -1)
        {
          this.encoding = this.encodings[num].GetEncoding();
        }
        else
        {
          this.encoding = null;
        }
        try
        {
          return this.RaiseFileOk();
        }
        catch (Exception e)
        {
          Application.OnThreadException(e);
        }
      }
      finally
      {
        Thread.MemoryBarrier();
      }
      return false;
    }

    /// <summary>
    /// Relies on successive GetString calls returning consecutive strings: first the folder, then
    /// each file. An empty second string means a single full path. For example, "C:\Docs", "a.txt",
    /// "b.txt" give "C:\Docs\a.txt" and "C:\Docs\b.txt".
    /// </summary>
    private string[] GetMultiselectFiles(CharBuffer filebuf)
    {
      string fileBufferPath = filebuf.GetString();
      string fileName = filebuf.GetString();
      // Single selection - entire path was returned
      if (fileName.Length == 0)
      {
        return new string[1] { fileBufferPath };
      }
      if (fileBufferPath[fileBufferPath.Length - 1] != '\\') fileBufferPath += "\\";
      ArrayList list = new ArrayList();
      do
      {
        // Names that start with '\' or look like a drive path such as "D:\x.txt" (longer than 3
        // characters) are kept as they are. Other names get the folder prepended.
        if (fileName[0] != '\\' && (fileName.Length <= 3 || ':' != fileName[1] || '\\' != fileName[2])) fileName = fileBufferPath + fileName;
        list.Add(fileName);
        fileName = filebuf.GetString();
      }
      while (fileName.Length > 0);
      string[] ret = new string[list.Count];
      list.CopyTo(ret, 0);
      return ret;
    }

    /// <summary>
    /// For each name without an extension, tries the filter extensions in order and takes the first
    /// candidate, or the first existing one when CheckFileExists is set. For example, "report" with
    /// sql, txt becomes "report.sql". Wildcard extensions leave the name unchanged, and if no
    /// candidate exists the name stays as typed. Validation stops at the first name that fails.
    /// </summary>
    private bool ValidateFileNames()
    {
      if (this.ValidateNames)
      {
        string[] array = this.GetFilterExtensions();
        for (int i = 0; i < this.fileNames.Length; i++)
        {
          string fileName = this.fileNames[i];
          if (this.AddExtension && !Path.HasExtension(fileName))
          {
            for (int j = 0; j < array.Length; j++)
            {
              string extension = Path.GetExtension(fileName);
              // Path.GetExtension returns an empty string here, so candidateName starts as the
              // full name.
              string candidateName = fileName.Substring(0, fileName.Length - extension.Length);
              if (array[j].IndexOfAny(new char[2] { '*', '?' }) == -1)
              {
                candidateName = candidateName + "." + array[j];
              }
              if (!this.checkFileExists || FileExists(candidateName))
              {
                fileName = candidateName;
                break;
              }
            }
            this.fileNames[i] = fileName;
          }
          if (!this.ValidateFileName(fileName))
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Checks existence first, then that the parent directory can be parsed and exists. Each
    /// failure shows its own warning and returns false.
    /// </summary>
    private bool ValidateFileName(string fileName)
    {
      if (this.CheckFileExists && !FileExists(fileName))
      {
        ServiceManager.Messages.ShowWarning(null, string.Format(ControlsSR.CustomFileDialogFileNotFound, fileName));
        return false;
      }
      if (this.CheckPathExists)
      {
        string path = string.Empty;
        try
        {
          path = Path.GetDirectoryName(fileName);
        }
        catch (ArgumentException)
        {
          ServiceManager.Messages.ShowWarning(null, string.Format(ControlsSR.CustomFileDialogInvalidPath, fileName));
          return false;
        }
        catch (PathTooLongException)
        {
          ServiceManager.Messages.ShowWarning(null, string.Format(ControlsSR.CustomFileDialogPathTooLong, fileName));
          return false;
        }
        if (!DirectoryExists(path))
        {
          ServiceManager.Messages.ShowWarning(null, string.Format(ControlsSR.CustomFileDialogPathNotFound, fileName));
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Without subscribers the confirmation is accepted. Otherwise it is accepted only if no
    /// handler set Cancel.
    /// </summary>
    private bool RaiseFileOk()
    {
      if (this.FileOk != null)
      {
        CancelEventArgs cancelEventArgs = new CancelEventArgs();
        this.FileOk(this, cancelEventArgs);
        return !cancelEventArgs.Cancel;
      }
      return true;
    }

    /// <summary>
    /// Copies the standard dialog's results into the fields before forwarding to FileOk, so
    /// handlers read the new names. Setting e.Cancel keeps the WinForms dialog open.
    /// </summary>
    private void FileDialog_FileOk(object sender, CancelEventArgs e)
    {
      FileDialog fileDialog = sender as FileDialog;
      this.fileNames = fileDialog.FileNames;
      this.filterIndex = fileDialog.FilterIndex;
      this.filter = fileDialog.Filter;
      e.Cancel = !this.RaiseFileOk();
    }

    /// <summary>
    /// Keeps the encoding combo the same size as the file-type combo whenever that combo resizes.
    /// </summary>
    private void FileTypeWindow_SizeChanged(object Sender, EventArgs e)
    {
      this.encodingComboBox.Size = this.fileTypeWindow.GetSize();
    }

    /// <summary>
    /// Subclasses a native window to record the size reported by message 5 and raise sizeChanged,
    /// then passes every message on unchanged.
    /// </summary>
    private class SizeWatcherWindow : NativeWindow
    {
      private Size size;
      private EventHandler sizeChanged;

      public Size GetSize()
      {
        return this.size;
      }

      public void SetSize(Size size)
      {
        this.size = size;
      }

      public void AddSizeChanged(EventHandler handler)
      {
        this.sizeChanged = (EventHandler)Delegate.Combine(this.sizeChanged, handler);
      }

      public void RemoveSizeChanged(EventHandler handler)
      {
        this.sizeChanged = (EventHandler)Delegate.Remove(this.sizeChanged, handler);
      }

      protected override void WndProc(ref Message msg)
      {
        if (msg.Msg == 5)
        {
          // The low 16 bits of LParam hold the width and the bits above them the height. For
          // example, 0x001E0096 gives 150 by 30.
          int width = msg.LParam.ToInt32() & 0xFFFF;
          int height = msg.LParam.ToInt32() >> 16;
          this.size = new Size(width, height);
          this.RaiseSizeChanged();
        }
        base.WndProc(ref msg);
      }

      private void RaiseSizeChanged()
      {
        if (this.sizeChanged != null)
        {
          this.sizeChanged(this, EventArgs.Empty);
        }
      }
    }
  }
}
