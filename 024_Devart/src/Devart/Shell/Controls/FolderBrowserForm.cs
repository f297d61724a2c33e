/*
 * Shows a dialog that browses a file system through an IFileSystemBrowserProvider and returns a
 * folder path or, when ShowFiles is set, one or more file paths. The tree loads one level at a
 * time on a BackgroundWorker. Every load goes through RunThreadRefreshTree, which stores the
 * target node in _downloadingNode; thread_DoWork reads from the provider off the UI thread, and
 * thread_RunWorkerCompleted appends the nodes on the UI thread. An unloaded folder carries a
 * single placeholder child with a null Text, and expanding it starts its load. On first show, the
 * path given to the constructor is split into parts that drive a chain of loads, one level per
 * completion, until the matching node is focused. Focus and selection changes refill the path and
 * file text boxes, and OK either takes the tree selection or parses the typed file names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using System.IO;
using Devart.Shell.Controls;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using System.Linq;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Represents a dialog box to return selected directories.
  /// </summary>
  public class FolderBrowserForm : SizeableDialog
  {
    #region Inner Types

    /// <summary>
    /// Records how the file text box got its content: None while UpdateStateData writes it,
    /// FillByNodes once it reflects the tree, and FillByEdit after the user changed it, which makes
    /// OK parse the typed text.
    /// </summary>
    private enum FillByNodesState
    {
      None = 0,
      FillByNodes = 1,
      FillByEdit = 2
    }

    /// <summary>
    /// Result handed from thread_DoWork to thread_RunWorkerCompleted; a null list is skipped there.
    /// </summary>
    private class LoadedData
    {
      public List<string> LoadedDirectories;
      public List<string> LoadedFiles;
    }

    /// <summary>
    /// Node type created for every tree node through CreateCustomNode, so the casts to
    /// XTreeListNode elsewhere hold. A null Text marks the placeholder child of an unloaded folder.
    /// IsFolder is set on file entries and cleared on directory entries.
    /// </summary>
    private class XTreeListNode : TreeListNode
    {
      private string _text;
      private bool _isFolder;
      private bool _isDrive;
      private bool _isLoading;

      public XTreeListNode(int id, TreeListNodes owner) : base(id, owner)
      {
      }

      public string Text
      {
        get { return _text; }
        set { _text = value; }
      }

      public bool IsFolder
      {
        get { return _isFolder; }
        set { _isFolder = value; }
      }

      public bool IsDrive
      {
        get { return _isDrive; }
        set { _isDrive = value; }
      }

      public bool IsLoading
      {
        get { return _isLoading; }
        set { _isLoading = value; }
      }

      /// <summary>
      /// Appends the loading suffix while timer1 has flagged a slow load.
      /// </summary>
      public override string GetDisplayText(object column)
      {
        return IsLoading ? this.Text + " (loading...)" : this.Text;
      }
    }

    /// <summary>
    /// One combo box entry parsed from Filter: its display text plus its wildcard patterns.
    /// </summary>
    private class WildcardType
    {
      private string _text;
      private string[] _filters;

      public WildcardType(string text, string[] filters)
      {
        this.Text = text;
        this.Filters = filters;
      }

      public string Text
      {
        get { return this._text; }
        private set { this._text = value; }
      }

      public string[] Filters
      {
        get { return this._filters; }
        private set { this._filters = value; }
      }

      /// <summary>
      /// The combo box displays entries by this text.
      /// </summary>
      public override string ToString()
      {
        return this.Text;
      }
    }

    #endregion Inner Types

    #region Components

    private System.Windows.Forms.TableLayoutPanel tlpTextBoxsPanel;
    private System.Windows.Forms.TableLayoutPanel tlpBottomPanel;
    private DevExpress.XtraTreeList.TreeList tvDirectories;
    private DevExpress.Utils.ImageCollection DirectoriesImageList;
    private DevExpress.XtraEditors.LabelControl lbSelectFolder;
    private DevExpress.XtraEditors.TextEdit edSelectedPath;
    private DevExpress.XtraEditors.LabelControl lbSelectedPath;
    private DevExpress.XtraEditors.TextEdit edSelectedFile;
    private DevExpress.XtraEditors.LabelControl lbSelectedFile;
    private DevExpress.XtraEditors.LabelControl lbFilesType;
    private DevExpress.XtraEditors.ComboBoxEdit cbFilesType;
    private DevExpress.XtraEditors.SimpleButton btnOk;
    private DevExpress.XtraEditors.PanelControl treePanel;
    private DevExpress.XtraEditors.SimpleButton btnCancel;
    private System.Windows.Forms.Timer timer1;
    private LoadingCircle refreshCircle;
    private System.Windows.Forms.Label lbLoading;

    #endregion Components

    #region Fields

    /// <summary>
    /// Provide file system information.
    /// </summary>
    private IFileSystemBrowserProvider _provider;
    /// <summary>
    /// Runs every provider read. Callers check IsBusy before starting it, except the first load in
    /// OnShown and the chained loads started from its own completion handler.
    /// </summary>
    private BackgroundWorker _thread;
    /// <summary>
    /// Node whose children are being loaded, or null for the top level; set before RunWorkerAsync
    /// and read by thread_DoWork, timer1_Tick and thread_RunWorkerCompleted.
    /// </summary>
    private DevExpress.XtraTreeList.Nodes.TreeListNode _downloadingNode;
    /// <summary>
    /// Parts of the start path not yet expanded. Each completion that finds the next part removes
    /// it, and null means auto-expansion is over.
    /// </summary>
    private List<string> _defaultDirectories;
    private bool _showFiles;
    private string _filter;
    private bool _trackSelectedPath;
    private bool _isChangedTextFromInside;
    private bool _headerTextChanged;
    private bool _textChanged;
    private FillByNodesState _fillByNodesState;
    private string[] _selectedFiles;
    private IContainer components = null;
    private bool _hasDrives;
    private bool _allowCreate;

    #endregion Fields

    /// <summary>
    /// Initializes a new instance of the Devart.Shell.Controls.FolderBrowserDialog class.
    /// </summary>
    /// <param name="provider"><see cref="IFileSystemBrowserProvider"/></param>
    public FolderBrowserForm(IFileSystemBrowserProvider provider, string path)
    {
      _provider = provider;
      // Controls must exist before the resource texts and mode texts are applied to them.
      InitializeComponent();
      LoadResources();
      LoadControlTexts();

      // Makes the tree create XTreeListNode instances, which the rest of the class casts to
      // without checks.
      tvDirectories.CreateCustomNode += new CreateCustomNodeEventHandler((sender, e) => e.Node = new XTreeListNode(e.NodeID, e.Owner));
      // A single visible column gives each node a cell in which to show its GetDisplayText.
      tvDirectories.Columns.Add().VisibleIndex = 0;

      // InitializeComponent and LoadResources set the title through the overridden Text setter,
      // which flags it as caller-set. Clearing the flag lets a later ShowFiles change replace the
      // title.
      _textChanged = false;

      this.HasDrives = false;

      // The loading indicator sits on top of the tree, so it takes the tree's background colour.
      lbLoading.BackColor = refreshCircle.BackColor = tvDirectories.BackColor;

      SelectedPath = path;
      InitTreeImageList();

      try
      {
        // An empty start path falls back to GetDefaultSelectedPath, which uses the registry when
        // TrackSelectedPath is set and the provider's Directory otherwise.
        if (string.IsNullOrEmpty(edSelectedPath.Text))
        {
          edSelectedPath.Text = GetDefaultSelectedPath();
        }
      }
      catch (System.Data.Common.DbException)
      {
        // A database error while getting the default leaves the path empty instead of failing
        // construction.
        edSelectedPath.Text = string.Empty;
      }

      // These parts drive the auto-expansion chain in thread_RunWorkerCompleted.
      _defaultDirectories = provider.GetParts(edSelectedPath.Text);
    }

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        // The designer container also owns timer1 and the image collection, so they are disposed
        // here too.
        components.Dispose();
        components = null;
      }
      base.Dispose(disposing);
    }

    #endregion Dispose

    #region Properties

    private WildcardType SelectedWildcardType
    {
      // Null when nothing is selected, for example when no Filter was set.
      get { return cbFilesType.SelectedItem as WildcardType; }
    }

    /// <summary>
    /// Gets or sets the help request text shown on the dialog box.
    /// </summary>
    public string HeaderText
    {
      get { return lbSelectFolder.Text; }
      set
      {
        // Flags the header as caller-set so LoadControlTexts no longer replaces it.
        _headerTextChanged = true;
        lbSelectFolder.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets the title of the dialog box.
    /// </summary>
    public override string Text
    {
      get { return base.Text; }
      set
      {
        // Same rule as HeaderText: once set, LoadControlTexts keeps this title.
        _textChanged = true;
        base.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the files should be shown. 
    /// </summary>
    public bool ShowFiles
    {
      get { return _showFiles; }
      set 
      { 
        _showFiles = value;
        // Switching modes re-applies the mode-dependent labels, visibility and read-only state.
        LoadControlTexts();
      }
    }

    /// <summary>
    /// Gets or sets whether user can select multiple files (and folders).
    /// </summary>
    public bool Multiselect
    {
      get { return tvDirectories.OptionsSelection.MultiSelect; }
      set
      {
        tvDirectories.OptionsSelection.MultiSelect = value;
        // Also switches the file label between its singular and plural text.
        LoadControlTexts();
      }
    }

    /// <summary>
    /// Gets or sets the file filter.
    /// Format: DisplayName|ext;ext;....
    /// Example: All files (*.*)|*.*|Text files (*.txt)|*.txt|Rtf files (*.rtf)|*.rtf
    /// </summary>
    public string Filter
    {
      get { return _filter; }
      set 
      {
        _filter = value;
        // Parses the string into combo box entries at once. An odd number of parts throws
        // ArgumentException, and new entries are added after any already present.
        fillFilesComboBox(_filter);
      }
    }

    /// <summary>
    /// Gets or sets the path selected by the user.
    /// </summary>
    public string SelectedPath
    {
      get { return edSelectedPath.Text; }
      set
      {
        edSelectedPath.Text = value;
      }
    }

    /// <summary>
    /// Gets the selected files.
    /// </summary>
    public string[] SelectedFiles
    {
      get { return _selectedFiles; }
    }

    /// <summary>
    /// Selected file name or first file name if <see cref="SelectedFiles"/>.Length > 1.
    /// </summary>
    /// <remarks>Support setter only if <see cref="AllowCreate"/> is true.</remarks>
    public string SelectedFile
    {
      // With AllowCreate the typed text is returned as is. Otherwise the first entry of
      // SelectedFiles is returned, or null for an empty array; SelectedFiles is filled by OK or a
      // double click.
      get { return AllowCreate ? edSelectedFile.Text : (SelectedFiles.Length == 0 ? null : SelectedFiles[0]); }
      set 
      {
        // The value is ignored unless AllowCreate is set.
        if (AllowCreate)
          edSelectedFile.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the dialog box want to select a folder where user has made his last choice.
    /// </summary>
    public bool TrackSelectedPath
    {
      get { return _trackSelectedPath; }
      set { _trackSelectedPath = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the selected path is readOnly.
    /// </summary>
    public bool IsReadOnlySelectedPath
    {
      // Backed by _isChangedTextFromInside; together with ShowFiles it decides whether the path
      // box can be edited.
      get { return _isChangedTextFromInside; }
      set
      {
        _isChangedTextFromInside = value;
        LoadControlTexts();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether disk drives are displayed
    /// on the hierarchical tree.
    /// </summary>
    public bool HasDrives
    {
      get { return _hasDrives; }
      set { _hasDrives = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can enter a new file name.
    /// </summary>
    /// <remarks>Specifies whether user can input file name or Selected path.</remarks>
    public bool AllowCreate
    {
      get { return _allowCreate; }
      set { _allowCreate = value; }
    }

    #endregion Properties

    protected override void OnHelpRequested(HelpEventArgs e)
    {
      // Marks the request handled when no HelpKeyword is set, before the base class raises
      // HelpRequested.
      e.Handled = string.IsNullOrEmpty(HelpKeyword);
      base.OnHelpRequested(e);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Keeps the loading indicator centred on the tree.
      CoordinateRefreshControl();
    }

    /// <summary>
    /// Call before Closed.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);

      // Stops the provider and flags the worker for cancellation; thread_DoWork then nulls its
      // result, so the completion handler leaves the tree alone.
      _provider.Cancel();
      _thread.CancelAsync();
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      // The path is stored only for OK, and SaveSelectedPath also requires TrackSelectedPath.
      if (this.DialogResult == DialogResult.OK)
      {
        SaveSelectedPath();
      }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // The first load fetches the top level. The tree stays disabled until the start path has
      // been expanded or abandoned.
      CoordinateRefreshControl();
      ShowRefreshControl(true);
      tvDirectories.Enabled = false;
      RunThreadRefreshTree(null);
    }

    #region Init

    private void LoadControlTexts()
    {
      // Title and header follow the mode unless the caller set them through HeaderText or Text.
      if (!this._headerTextChanged)
        this.lbSelectFolder.Text = ShowFiles ? ControlsSR.SelectFile_Text : ControlsRes.FolderBrowserForm_lbSelectFolder_Text;
      if (!this._textChanged)
        this.Text = ShowFiles ? ControlsSR.BrowseFiles_Text : ControlsRes.FolderBrowserForm_this_Text;
      this.lbSelectedFile.Text = Multiselect ? ControlsSR.FolderBrowserForm_lbSelectedFiles_Text : ControlsRes.FolderBrowserForm_lbSelectedFile_Text;
      // The file box, its label and the type filter appear only in file mode.
      this.edSelectedFile.Visible = this.lbSelectedFile.Visible = this.lbFilesType.Visible = this.cbFilesType.Visible = ShowFiles;
      // In file mode the path box only reports the folder of the selection.
      this.edSelectedPath.Properties.ReadOnly = ShowFiles || IsReadOnlySelectedPath;
    }

    /// <summary>
    /// Initializes components, image list for TreeView and caption.
    /// </summary>
    private void InitTreeImageList()
    {
      // Four images are added in a fixed order, and tvDirectories_GetStateImage refers to them by
      // index: 0 is the drive icon, 1 and 2 are the two folder icons, and 3 is the file icon.
      DirectoriesImageList = new ImageCollection(components);
      DirectoriesImageList.ImageSize = new Size(16, 16);

      DriveInfo drive = null;
      // Walks the drives from the end, so the icon comes from the last fixed drive in GetDrives
      // order.
      foreach (DriveInfo di in DriveInfo.GetDrives().Reverse())
      {
        if (di.DriveType == DriveType.Fixed && drive==null)
        {
          drive = di;
          break;
        }
      }

      Icon icon = Devart.Shell.Common.Utils.WinUtils.GetDriveIcon(drive.Name, Devart.Shell.Common.Utils.IconSize.SmallSize);
      AddIconInStateList(icon, DirectoriesImageList);

      icon = Devart.Shell.Common.Utils.WinUtils.GetFolderIcon(Environment.GetFolderPath(Environment.SpecialFolder.System), Devart.Shell.Common.Utils.IconSize.SmallSize, false);
      AddIconInStateList(icon, DirectoriesImageList);

      icon = Devart.Shell.Common.Utils.WinUtils.GetFolderIcon(Environment.GetFolderPath(Environment.SpecialFolder.System), Devart.Shell.Common.Utils.IconSize.SmallSize, true);
      AddIconInStateList(icon, DirectoriesImageList);

      icon = Devart.Shell.Common.Utils.WinUtils.GetFileIcon("a.aaa", Devart.Shell.Common.Utils.IconSize.SmallSize, false);
      AddIconInStateList(icon, DirectoriesImageList);

      tvDirectories.StateImageList = DirectoriesImageList;
    }

    /// <summary>
    /// Sets extensions in combo box of filter.
    /// </summary>
    /// <param name="filter">
    /// Sets in format: DisplayName|*.*|Text files (*.txt)|*.txt|Rtf files (*.rtf)|*.rtf.
    /// </param>
    private void fillFilesComboBox(string filter)
    {
      // "FileDescription;FileExtension;...|..."
      if (!string.IsNullOrEmpty(filter))
      {
        // Empty pieces are dropped, so a||b gives two parts, not three.
        string[] parts = SplitString(filter, '|');

        // Parts must pair up as a name followed by its patterns.
        if (parts.Length % 2 != 0)
          throw new ArgumentException("Invalid filter format");

        WildcardType[] types = new FolderBrowserForm.WildcardType[parts.Length / 2];

        // Example: All files (*.*)|*.*|Text (*.txt)|*.txt;*.log gives four parts and two entries,
        // the second with the patterns *.txt and *.log. The index i / 2 places pair n at slot n.
        for (int i = 0; i < parts.Length; i += 2)
        {
          string name = parts[i];
          string filters = parts[i + 1];
          string[] pair = SplitString(filters, ';');

          types[i == 0 ? 0 : i / 2] = new FolderBrowserForm.WildcardType(name, pair);
        }

        cbFilesType.Properties.Items.AddRange(types);
      }

      // Selecting the first entry raises SelectedIndexChanged, which reloads only once the form is
      // visible.
      if (this.cbFilesType.Properties.Items.Count > 0)
        this.cbFilesType.SelectedIndex = 0;
    }

    #endregion Init

    #region Events

    private void tvDirectories_GetStateImage(object sender, DevExpress.XtraTreeList.GetStateImageEventArgs e)
    {
      XTreeListNode node = (XTreeListNode)e.Node;

      // Indexes follow the order set in InitTreeImageList. File entries (IsFolder) get 3, and
      // directories show 1 when expanded and 2 when collapsed.
      if (node.IsDrive)
        e.NodeImageIndex = 0;
      else if (node.IsFolder)
        e.NodeImageIndex = 3;
      else if (e.Node.Expanded)
        e.NodeImageIndex = 1;
      else
        e.NodeImageIndex = 2;
    }

    private void tvDirectories_BeforeExpand(object sender, DevExpress.XtraTreeList.BeforeExpandEventArgs e)
    {
      // Only a node whose sole child is the placeholder (null Text) needs loading; a loaded node
      // expands normally.
      if (e.Node.Nodes.Count != 1 || ((XTreeListNode)e.Node.Nodes[0]).Text != null)
        return;

      // While another load runs, the expansion is simply refused and the user must expand again.
      // timer1 flags the node as loading if the load outlasts its 200 ms interval.
      if (!_thread.IsBusy)
      {
        this.RunThreadRefreshTree(e.Node);
        this.timer1.Start();
      }
      // The completion handler expands the node itself once its children are in place.
      e.CanExpand = false;
    }

    private void tvDirectories_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      UpdateStateData();

      if (ShowFiles)
      {
        // In file mode, OK follows whether the focused node is a file entry, overriding what
        // UpdateStateData just set. A null node leaves the button as it was.
        this.btnOk.Enabled = ((XTreeListNode)e.Node)?.IsFolder ?? this.btnOk.Enabled;
      }
    }

    private void tvDirectories_DoubleClick(object sender, EventArgs e)
    {
      // Both the text boxes and SelectedFiles are refreshed before deciding.
      UpdateStateData();
      UpdateSelectedFiles();

      // In folder mode a double click accepts at once; in file mode it accepts only when file
      // entries are selected. Either way OK must be enabled.
      if (!ShowFiles || (_selectedFiles.Length != 0))
      {
        if (this.btnOk.Enabled)
          this.DialogResult = DialogResult.OK;
      }
    }

    private void cbFilesType_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Reloads the focused node with the new pattern set. This is skipped while the form is
      // hidden, as when Filter is set before showing, and while another load runs. A null focused
      // node reloads the top level.
      if (this.Visible && !this._thread.IsBusy)
        this.RunThreadRefreshTree(this.tvDirectories.FocusedNode);
    }

    private void edSelectedFile_EditValueChanged(object sender, EventArgs e)
    {
      // Only a change made after UpdateStateData has finished counts as typing, since
      // UpdateStateData holds the state at None while it writes.
      if (this._fillByNodesState == FillByNodesState.FillByNodes)
      {
        object editValue = this.edSelectedFile.EditValue;
        if (editValue != this.edSelectedFile.EditValue)
          this.edSelectedFile.EditValue = editValue;
        this._fillByNodesState = FillByNodesState.FillByEdit;
      }
      // OK needs a non-empty file text.
      this.btnOk.Enabled = this.edSelectedFile.Text.Length > 0;
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      try
      {
        // Typed text is parsed and checked; otherwise the tree selection becomes the result. btnOk
        // carries DialogResult.OK, so the dialog closes unless a handler resets it.
        if (ShowFiles && (_fillByNodesState == FillByNodesState.FillByEdit))
        {
          SetSelectedFiles();
        }
        else
        {
          UpdateSelectedFiles();
        }
      }
      catch (Exception ex)
      {
        ServiceManager.Messages.ShowError(this, ex);
        // Keeps the dialog open after showing the error.
        this.DialogResult = DialogResult.None;
      }
    }

    #endregion Events

    #region TreeList

    private void RunThreadRefreshTree(DevExpress.XtraTreeList.Nodes.TreeListNode downloadingNode)
    {
      // Must be set before the worker starts, because thread_DoWork reads this field rather than
      // its argument.
      this._downloadingNode = downloadingNode;
      this._thread.RunWorkerAsync(downloadingNode);
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
      // One-shot: it fires once per load, and only for a load still running after the interval.
      this.timer1.Stop();
      if (this._downloadingNode != null)
        ((XTreeListNode)_downloadingNode).IsLoading = true;
    }

    private void thread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Stops timer1 so a finished load is never flagged as loading.
      timer1.Stop();
      // On a load error the indicator is hidden and the path cleared; e.Result cannot be read
      // after an error, so the method returns here.
      if (e.Error != null)
      {
        ShowRefreshControl(false);
        SelectedPath = string.Empty;
        if (ShowFiles)
        {
          this.edSelectedFile.Focus();
        }
        tvDirectories.Enabled = true;
        return;
      }

      // A cancelled run, such as one stopped from OnClosing, also yields null here.
      LoadedData data = e.Result as LoadedData;

      if (data == null)
        return;

      // Batches the node changes; EndUnboundLoad in the finally block runs even if a step throws.
      tvDirectories.BeginUnboundLoad();

      try
      {
        XTreeListNode nodeToExpand = null;
        
        // Removes the placeholder, or the old children when a node is reloaded for a new filter.
        if (_downloadingNode != null)
          _downloadingNode.Nodes.Clear();

        // append folders
        if (data.LoadedDirectories != null)
        {
          foreach (string text in data.LoadedDirectories)
          {
            XTreeListNode node = (XTreeListNode)tvDirectories.AppendNode(new object[] { text }, _downloadingNode);
            node.Text = text;
            // Top-level entries are marked as drives when HasDrives is set.
            if ((_downloadingNode == null) && HasDrives)
              node.IsDrive = true;
            node.IsFolder = false;
            // The placeholder child gets no Text, which is how tvDirectories_BeforeExpand
            // recognises an unloaded folder.
            node.Nodes.Add(new object[] { "FakeNode", false });

            // If several directories match, the last one wins.
            if (_provider.IsDirInDefault(_defaultDirectories, text))
              nodeToExpand = node;
          }
        }

        // append files
        if (data.LoadedFiles != null)
        {
          foreach (string text in data.LoadedFiles)
          {
            XTreeListNode node = (XTreeListNode)tvDirectories.AppendNode(new object[] { text }, _downloadingNode);
            node.Text = text;
            node.IsFolder = true;
          }
        }

        // expanding on default paths...
        if (nodeToExpand != null)
        {
          // Example: if GetParts gave three parts, the top-level load matches the first and leaves
          // two, the next load leaves one, and the third empties the list and focuses that node.
          _defaultDirectories.RemoveAt(0);

          if (_defaultDirectories.Count == 0)
          {
            tvDirectories.FocusedNode = nodeToExpand;
            _defaultDirectories = null;

            // In file mode the final folder is loaded too, so its files show. With
            // _defaultDirectories now null, this load ends the chain.
            if (ShowFiles)
              this.RunThreadRefreshTree(nodeToExpand);
          }
          else
          {
            this.RunThreadRefreshTree(nodeToExpand);
          }
        }
        else if ((nodeToExpand == null) && (_defaultDirectories != null))
        {
          // Changing focus runs UpdateStateData, which rewrites SelectedPath, so the start path
          // text is saved and restored around it.
          string selectedPath = SelectedPath;
          tvDirectories.FocusedNode = _downloadingNode;
          tvDirectories.FocusedNode = null;
          SelectedPath = selectedPath;
          _defaultDirectories = null;
        }

        // IsBusy is true here when a load was just started above, so the indicator stays until the
        // chain ends.
        if ((this._defaultDirectories == null) && (!this._thread.IsBusy))
        {
          this.ShowRefreshControl(false);
          tvDirectories.Enabled = true;
          tvDirectories.Focus();
        }

        if (_downloadingNode != null)
        {
          ((XTreeListNode)_downloadingNode).IsLoading = false;
          // Setting Expanded raises BeforeExpand again, but the placeholder is gone, so no new
          // load starts.
          _downloadingNode.Expanded = true;
        }
      }
      finally
      {
        tvDirectories.EndUnboundLoad();
      }
    }

    private void thread_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        LoadedData data = new LoadedData();
        // Runs on the worker thread and only talks to the provider; a null path asks for the top
        // level.
        data.LoadedDirectories = _provider.GetDirectories(this._downloadingNode == null ? null : GetFullPath(_downloadingNode));

        // Files are listed only below the top level and only in file mode.
        if ((ShowFiles) && (_downloadingNode != null))
        {
          WildcardType wildcardType = SelectedWildcardType;
          if (wildcardType == null || wildcardType.Filters == null || wildcardType.Filters.Length == 0)
          {
            // Path.GetExtension reduces a pattern to its extension, so *.* becomes .* and *.txt
            // becomes .txt.
            data.LoadedFiles = _provider.GetFiles(GetFullPath(_downloadingNode), Path.GetExtension("*.*"));
          }
          else
          {
            // Results for each pattern are appended in pattern order; a null list from the
            // provider is skipped.
            data.LoadedFiles = new List<string>();
            foreach (string filter in wildcardType.Filters)
            {
              List<string> files = _provider.GetFiles(GetFullPath(_downloadingNode), Path.GetExtension(filter));
              if (files != null)
                data.LoadedFiles.AddRange(files);
            }
          }
        }

        e.Result = data;

      }
      catch (System.IO.IOException exc)
      {
        // Rethrown as MessageException, which the worker passes to the completion handler as
        // e.Error.
        throw new MessageException(exc.Message);
      }
      finally
      {
        // A cancelled run hands back null, whatever it loaded.
        if (_thread.CancellationPending)
          e.Result = null;
      }
    }

    private static void AddIconInStateList(Icon icon, ImageCollection imageList)
    {
      // Draws the icon onto a bitmap of the same size so it can be stored in the ImageCollection.
      Bitmap bmp = new Bitmap(icon.Width, icon.Height);
      Graphics g = Graphics.FromImage(bmp);
      g.DrawIcon(icon, 0, 0);
      imageList.AddImage(bmp);
    }

    #endregion TreeList

    /// <summary>
    /// Updates SelectedPath and SelectedFiles according to the status of tree.
    /// </summary>
    private void UpdateStateData()
    {
      // Holding None while writing keeps edSelectedFile_EditValueChanged from treating these
      // changes as typing; the finally block restores FillByNodes.
      _fillByNodesState = FillByNodesState.None;
      try
      {
        object selectedTreeNode = tvDirectories.FocusedNode;
        if (selectedTreeNode != null)
        {
          XTreeListNode selectedNode = (XTreeListNode)selectedTreeNode;
          // For a file entry the path shown is its folder; for any other node it is the node's own
          // path.
          string fullPath = GetFullPath(selectedNode);

          // Only dir contains filter and files
          if (selectedNode.IsFolder)
            SelectedPath = _provider.GetDirectoryName(fullPath);
          else
            SelectedPath = fullPath;
        }
        else
        {
          SelectedPath = string.Empty;
        }
        // The provider decides the final form of the path.
        SelectedPath = _provider.FormatSelectedPath(SelectedPath);

        List<string> files = new List<string>();
        foreach (XTreeListNode node in tvDirectories.Selection)
        {
          if (node.IsFolder)
            files.Add(node.GetDisplayText(0));
        }

        if (files.Count > 0)
        {
          // One file is shown bare. Several are quoted and separated by spaces, so a.txt and b.txt
          // become "a.txt" "b.txt", the form that SetSelectedFiles splits on quotes.
          if (files.Count == 1)
          {
            this.edSelectedFile.Text = files[0];
          }
          else
          {
            StringBuilder sb = new StringBuilder();
            foreach (string file in files)
            {
              if (sb.Length > 0)
                sb.Append(' ');
              sb.Append('"'); sb.Append(file); sb.Append('"');
            }
            this.edSelectedFile.Text = sb.ToString();
          }
          this.btnOk.Enabled = true;
        }
        else if (!AllowCreate)
        {
          // Without AllowCreate the box is cleared, and OK stays usable only in folder mode; with
          // AllowCreate a typed name survives a selection without files.
          this.edSelectedFile.Text = string.Empty;
          this.btnOk.Enabled = !ShowFiles;
        }
      }
      finally
      {
        _fillByNodesState = FillByNodesState.FillByNodes;
      }
    }

    /// <summary>
    /// Gets default path depending on <see cref="TrackSelectedPath"/> and Directory.
    /// </summary>
    private string GetDefaultSelectedPath()
    {
      string path = null;
      if (TrackSelectedPath)
        path = GetSelectedPath();

      if (!string.IsNullOrEmpty(path))
        return path;

      // Without a tracked path, the provider's Directory is the start.
      return _provider.Directory;
    }

    /// <summary>
    /// Gets last value difined in the SaveSelectedPath.
    /// </summary>
    private string GetSelectedPath()
    {
      // GetRegistryKey creates the key if it is missing, so a first run reads a null value.
      Microsoft.Win32.RegistryKey regKey = GetRegistryKey();

      if (regKey != null)
      {
        string result = ((string)regKey.GetValue("SelectedPath"));
        regKey.Close();
        return result;
      }

      return null;
    }

    /// <summary>
    /// Saves SelectedPath. To Registry.
    /// </summary>
    private void SaveSelectedPath()
    {
      if (!TrackSelectedPath)
        return;

      Microsoft.Win32.RegistryKey regKey = GetRegistryKey();

      if (regKey != null)
      {
        regKey.SetValue("SelectedPath", SelectedPath);
        regKey.Close();
      }
    }

    private Microsoft.Win32.RegistryKey GetRegistryKey()
    {
      // One key per provider SourceName, under Dialogs\Folder Browser below the shell's registry
      // root.
      return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.GetRegistryRoot() + "Dialogs" + "\\" + "Folder Browser" + "\\" + _provider.SourceName);
    }

    private void UpdateSelectedFiles()
    {
      // Only file entries count, each as a full path from GetFullPath; a selection without files
      // gives an empty array.
      List<string> files = new List<string>(tvDirectories.Selection.Count);

      foreach (XTreeListNode node in tvDirectories.Selection)
      {
        if ((node.IsFolder))
          files.Add(GetFullPath(node));
      }

      _selectedFiles = files.ToArray();
    }

    private XTreeListNode ContainsTreeNode(TreeListNodes nodes, string text)
    {
      foreach (XTreeListNode node in nodes)
      {
        // Case-insensitive match on direct children only; the first match is returned.
        if (String.Equals(node.Text, text, StringComparison.InvariantCultureIgnoreCase))
          return node;
      }
      return null;
    }

    private bool SearchforPath(string path, out List<XTreeListNode> foundNodes)
    {
      foundNodes = new List<XTreeListNode>();
      // Both separators split the path, and pieces are trimmed with empties dropped, so " Data /
      // Logs/" gives Data and Logs.
      List<string> pathParts = path.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }).Select(s => s.Trim()).Where(s=>!string.IsNullOrEmpty(s)).ToList();
      TreeListNodes currentNodes = this.tvDirectories.Nodes;

      // Only loaded nodes are searched, so a path below an unexpanded folder is not found. A path
      // with no parts returns true with an empty list.
      foreach (string pathPart in pathParts)
      {
        XTreeListNode foundNode = ContainsTreeNode(currentNodes, pathPart);
        if (foundNode != null)
        {
          foundNodes.Add(foundNode);
          currentNodes = foundNode.Nodes;
        }
        else
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Searchs file system by path, selects a folder in tree or adds path to SelectedFiles.
    /// </summary>
    private bool SetSelectedFileByPath(string path)
    {
      List<XTreeListNode> foundNodes = null;
      bool nodeFound = SearchforPath(path, out foundNodes);

      if (nodeFound)
      {
        // Expands every level on the way and selects the last node.
        foundNodes.ForEach(n => n.Expanded = true);
        foundNodes.Last().Selected = true;
      }

      return nodeFound;
    }

    /// <summary>
    /// Searchs the tree by path and returns the names of the files in the found folder.
    /// </summary>
    private bool SetSelectedFilesByPath(string path, out List<string> foundNodes)
    {
      List<XTreeListNode> foundXNodes = null;
      bool nodeFound = SearchforPath(path, out foundXNodes);
      foundNodes = null;
      if (nodeFound)
      {
        foundNodes = new List<string>();
        // Collects the names of file entries directly under the found folder.
        foreach (XTreeListNode node in foundXNodes.Last().Nodes)
        {
          if (node.IsFolder)
            foundNodes.Add(node.GetDisplayText(0));
        }
      }

      return nodeFound;
    }

    private void SetSelectedFiles()
    {
      string editText = this.edSelectedFile.EditValue as string;
      if (string.IsNullOrEmpty(editText))
        throw new InvalidOperationException(ErrorsRes.InvalidFileName);

      if (AllowCreate)
      {
        // With AllowCreate only invalid file name characters are checked. SelectedFiles is not
        // changed, and SelectedFile reads the text box instead.
        char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
        if (editText.Any(ch => invalidChars.Contains(ch)))
          throw new InvalidOperationException(ErrorsRes.InvalidFileName);
      }
      else
      {
        // Splitting on quotes and dropping blank pieces undoes the UpdateStateData format: "a.txt"
        // "b.txt" gives a.txt and b.txt, while unquoted text stays one name.
        List<string> fileNames = editText.Split('"').Where(s => !string.IsNullOrEmpty(s.Trim())).ToList();

        // A single name that resolves to a path in the tree is treated as navigation: its node is
        // selected and the dialog stays open.
        if (fileNames.Count == 1 && SetSelectedFileByPath(fileNames[0]))
        {
          this.DialogResult = DialogResult.None;
          return;
        }

        if (!Multiselect && fileNames.Count > 1)
          throw new InvalidOperationException(ErrorsRes.InvalidFileName);

        string editTextPath = edSelectedPath.EditValue as string;
        List<string> foundPaths = null;

        // The folder in the path box must be found in the loaded tree; its file entries are the
        // only names allowed below.
        if (string.IsNullOrEmpty(editTextPath) || !this.SetSelectedFilesByPath(editTextPath, out foundPaths))
          throw new InvalidOperationException(string.Format(ErrorsRes.FolderNotExists, editTextPath == null ? string.Empty : editTextPath));

        for (int i = 0; i < fileNames.Count; i++)
        {
          // Names compare case-insensitively, and each valid name is joined to the folder, so
          // C:\Data and a.txt give C:\Data\a.txt.
          if (!foundPaths.Contains(fileNames[i], StringComparer.InvariantCultureIgnoreCase))
            throw new InvalidOperationException(string.Format(ErrorsRes.FileNotExists, fileNames[i]));
          fileNames[i] = System.IO.Path.Combine(editTextPath, fileNames[i]);
        }

        this._selectedFiles = fileNames.ToArray();
      }
    }

    private void CoordinateRefreshControl()
    {
      // Centres the circle over the tree, 5 pixels above the middle. With a 338-pixel-wide tree
      // and a 30-pixel circle, the left edge sits 154 pixels in.
      this.refreshCircle.Left = tvDirectories.Left + (tvDirectories.Width - refreshCircle.Width) / 2;
      this.refreshCircle.Top = tvDirectories.Top + (tvDirectories.Height - refreshCircle.Height) / 2 - 5;

      // The label goes 3 pixels below the circle, centred under it and shifted 5 pixels right.
      lbLoading.Top = refreshCircle.Top + refreshCircle.Height + 3;
      lbLoading.Left = refreshCircle.Left + refreshCircle.Width / 2 - lbLoading.Width / 2 + 5;
    }

    private void ShowRefreshControl(bool show)
    {
      // The chained assignment sets visibility and animation together.
      lbLoading.Visible = refreshCircle.Active = refreshCircle.Visible = show;
    }

    public string GetFullPath(DevExpress.XtraTreeList.Nodes.TreeListNode node)
    {
      if (node == null)
        return string.Empty;

      // Collects Text from the node up to its root, then reverses the list, so a.txt under Data
      // under C: yields C:, Data, a.txt for the provider to join.
      List<string> directories = new List<string>(10);
      while (node != null)
      {
        directories.Add(((XTreeListNode)node).Text);
        node = node.ParentNode;
      }

      directories.Reverse();

      return _provider.GetFullPath(directories);
    }

    private string[] SplitString(string s, char splitter)
    {
      // Empty pieces are dropped.
      return s.Split(new char[] { splitter }, StringSplitOptions.RemoveEmptyEntries);
    }

    #region Win

    #region Component Designer

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tlpTextBoxsPanel = new System.Windows.Forms.TableLayoutPanel();
      this.lbSelectedPath = new DevExpress.XtraEditors.LabelControl();
      this.edSelectedPath = new DevExpress.XtraEditors.TextEdit();
      this.lbFilesType = new DevExpress.XtraEditors.LabelControl();
      this.cbFilesType = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lbSelectedFile = new DevExpress.XtraEditors.LabelControl();
      this.edSelectedFile = new DevExpress.XtraEditors.TextEdit();
      this.tlpBottomPanel = new System.Windows.Forms.TableLayoutPanel();
      this.btnOk = new DevExpress.XtraEditors.SimpleButton();
      this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this.tvDirectories = new DevExpress.XtraTreeList.TreeList();
      this.lbSelectFolder = new DevExpress.XtraEditors.LabelControl();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this._thread = new System.ComponentModel.BackgroundWorker();
      this.refreshCircle = new Devart.Shell.Controls.LoadingCircle();
      this.lbLoading = new System.Windows.Forms.Label();
      this.treePanel = new DevExpress.XtraEditors.PanelControl();
      this.tlpTextBoxsPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedPath.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedPath)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbFilesType.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbFilesType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedFile.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedFile)).BeginInit();
      this.tlpBottomPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tvDirectories)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.treePanel)).BeginInit();
      this.treePanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // tlpTextBoxsPanel
      // 
      this.tlpTextBoxsPanel.AutoSize = true;
      this.tlpTextBoxsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpTextBoxsPanel.ColumnCount = 2;
      this.tlpTextBoxsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpTextBoxsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpTextBoxsPanel.Controls.Add(this.lbSelectedPath, 0, 0);
      this.tlpTextBoxsPanel.Controls.Add(this.edSelectedPath, 1, 0);
      this.tlpTextBoxsPanel.Controls.Add(this.lbFilesType, 0, 1);
      this.tlpTextBoxsPanel.Controls.Add(this.cbFilesType, 1, 1);
      this.tlpTextBoxsPanel.Controls.Add(this.lbSelectedFile, 0, 2);
      this.tlpTextBoxsPanel.Controls.Add(this.edSelectedFile, 1, 2);
      this.tlpTextBoxsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.tlpTextBoxsPanel.Location = new System.Drawing.Point(8, 326);
      this.tlpTextBoxsPanel.Name = "tlpTextBoxsPanel";
      this.tlpTextBoxsPanel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
      this.tlpTextBoxsPanel.RowCount = 3;
      this.tlpTextBoxsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpTextBoxsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpTextBoxsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpTextBoxsPanel.Size = new System.Drawing.Size(338, 76);
      this.tlpTextBoxsPanel.TabIndex = 29;
      // 
      // lbSelectedPath
      // 
      this.lbSelectedPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbSelectedPath.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbSelectedPath.Location = new System.Drawing.Point(0, 7);
      this.lbSelectedPath.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
      this.lbSelectedPath.Name = "lbSelectedPath";
      this.lbSelectedPath.Size = new System.Drawing.Size(70, 13);
      this.lbSelectedPath.TabIndex = 2;
      this.lbSelectedPath.Text = "Selected &path:";
      // 
      // edSelectedPath
      // 
      this.edSelectedPath.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right;
      this.edSelectedPath.Location = new System.Drawing.Point(74, 4);
      this.edSelectedPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.edSelectedPath.Name = "edSelectedPath";
      this.edSelectedPath.Size = new System.Drawing.Size(264, 20);
      this.edSelectedPath.TabIndex = 3;
      // 
      // lbFilesType
      // 
      this.lbFilesType.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbFilesType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbFilesType.Location = new System.Drawing.Point(0, 31);
      this.lbFilesType.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
      this.lbFilesType.Name = "lbFilesType";
      this.lbFilesType.Size = new System.Drawing.Size(63, 13);
      this.lbFilesType.TabIndex = 4;
      this.lbFilesType.Text = "Files of &type:";
      // 
      // cbFilesType
      // 
      this.cbFilesType.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right;
      this.cbFilesType.Location = new System.Drawing.Point(74, 28);
      this.cbFilesType.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.cbFilesType.Name = "cbFilesType";
      this.cbFilesType.Properties.AutoComplete = false;
      this.cbFilesType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbFilesType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbFilesType.Size = new System.Drawing.Size(264, 20);
      this.cbFilesType.TabIndex = 5;
      this.cbFilesType.SelectedIndexChanged += new System.EventHandler(this.cbFilesType_SelectedIndexChanged);
      // 
      // lbSelectedFile
      // 
      this.lbSelectedFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbSelectedFile.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbSelectedFile.Location = new System.Drawing.Point(0, 55);
      this.lbSelectedFile.Margin = new System.Windows.Forms.Padding(0);
      this.lbSelectedFile.Name = "lbSelectedFile";
      this.lbSelectedFile.Size = new System.Drawing.Size(62, 13);
      this.lbSelectedFile.TabIndex = 6;
      this.lbSelectedFile.Text = "Selected &file:";
      // 
      // edSelectedFile
      // 
      this.edSelectedFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right;
      this.edSelectedFile.Location = new System.Drawing.Point(74, 52);
      this.edSelectedFile.Margin = new System.Windows.Forms.Padding(0);
      this.edSelectedFile.Name = "edSelectedFile";
      this.edSelectedFile.Size = new System.Drawing.Size(264, 20);
      this.edSelectedFile.TabIndex = 7;
      this.edSelectedFile.EditValueChanged += new System.EventHandler(this.edSelectedFile_EditValueChanged);
      // 
      // tlpBottomPanel
      // 
      this.tlpBottomPanel.AutoSize = true;
      this.tlpBottomPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpBottomPanel.ColumnCount = 3;
      this.tlpBottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpBottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpBottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpBottomPanel.Controls.Add(this.btnOk, 1, 0);
      this.tlpBottomPanel.Controls.Add(this.btnCancel, 2, 0);
      this.tlpBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.tlpBottomPanel.Location = new System.Drawing.Point(8, 402);
      this.tlpBottomPanel.Name = "tlpBottomPanel";
      this.tlpBottomPanel.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
      this.tlpBottomPanel.RowCount = 1;
      this.tlpBottomPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpBottomPanel.Size = new System.Drawing.Size(338, 31);
      this.tlpBottomPanel.TabIndex = 30;
      // 
      // btnOk
      // 
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Location = new System.Drawing.Point(180, 8);
      this.btnOk.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 8;
      this.btnOk.Text = "&OK";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(263, 8);
      this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 9;
      this.btnCancel.Text = "&Cancel";
      // 
      // tvDirectories
      // 
      this.tvDirectories.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tvDirectories.Location = new System.Drawing.Point(0, 4);
      this.tvDirectories.Margin = new System.Windows.Forms.Padding(0);
      this.tvDirectories.Name = "tvDirectories";
      this.tvDirectories.OptionsBehavior.AutoSelectAllInEditor = false;
      this.tvDirectories.OptionsBehavior.Editable = false;
      this.tvDirectories.OptionsSelection.InvertSelection = true;
      this.tvDirectories.OptionsSelection.UseIndicatorForSelection = true;
      this.tvDirectories.OptionsView.ShowColumns = false;
      this.tvDirectories.OptionsView.ShowFocusedFrame = false;
      this.tvDirectories.OptionsView.ShowHorzLines = false;
      this.tvDirectories.OptionsView.ShowIndicator = false;
      this.tvDirectories.OptionsView.ShowVertLines = false;
      this.tvDirectories.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
      this.tvDirectories.Size = new System.Drawing.Size(338, 289);
      this.tvDirectories.TabIndex = 0;
      this.tvDirectories.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Percent50;
      this.tvDirectories.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.tvDirectories_GetStateImage);
      this.tvDirectories.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.tvDirectories_BeforeExpand);
      this.tvDirectories.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.tvDirectories_FocusedNodeChanged);
      this.tvDirectories.DoubleClick += new System.EventHandler(this.tvDirectories_DoubleClick);
      // 
      // lbSelectFolder
      // 
      this.lbSelectFolder.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbSelectFolder.Location = new System.Drawing.Point(8, 8);
      this.lbSelectFolder.Margin = new System.Windows.Forms.Padding(0);
      this.lbSelectFolder.Name = "lbSelectFolder";
      this.lbSelectFolder.Padding = new System.Windows.Forms.Padding(0, 0, 8, 4);
      this.lbSelectFolder.Size = new System.Drawing.Size(91, 17);
      this.lbSelectFolder.TabIndex = 1;
      this.lbSelectFolder.Text = "&Select the folder:";
      // 
      // timer1
      // 
      this.timer1.Interval = 200;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // thread
      // 
      this._thread.WorkerSupportsCancellation = true;
      this._thread.DoWork += new System.ComponentModel.DoWorkEventHandler(this.thread_DoWork);
      this._thread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.thread_RunWorkerCompleted);
      // 
      // refreshCircle
      // 
      this.refreshCircle.Active = false;
      this.refreshCircle.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.refreshCircle.Color = System.Drawing.Color.MediumSeaGreen;
      this.refreshCircle.ForeColor = System.Drawing.SystemColors.HotTrack;
      this.refreshCircle.InnerCircleRadius = 7;
      this.refreshCircle.Location = new System.Drawing.Point(118, 167);
      this.refreshCircle.Name = "refreshCircle";
      this.refreshCircle.NumberSpoke = 13;
      this.refreshCircle.OuterCircleRadius = 12;
      this.refreshCircle.RotationSpeed = 50;
      this.refreshCircle.Size = new System.Drawing.Size(30, 30);
      this.refreshCircle.SpokeThickness = 2;
      this.refreshCircle.TabIndex = 26;
      this.refreshCircle.Visible = false;
      // 
      // lbLoading
      // 
      this.lbLoading.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.lbLoading.AutoSize = true;
      this.lbLoading.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbLoading.ForeColor = System.Drawing.SystemColors.GrayText;
      this.lbLoading.Location = new System.Drawing.Point(118, 167);
      this.lbLoading.Name = "lbLoading";
      this.lbLoading.Size = new System.Drawing.Size(73, 13);
      this.lbLoading.TabIndex = 27;
      this.lbLoading.Text = "Please wait...";
      this.lbLoading.Visible = false;
      // 
      // treePanel
      // 
      this.treePanel.AutoSize = true;
      this.treePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.treePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.treePanel.Controls.Add(this.tvDirectories);
      this.treePanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treePanel.Location = new System.Drawing.Point(8, 25);
      this.treePanel.Margin = new System.Windows.Forms.Padding(0);
      this.treePanel.Name = "treePanel";
      this.treePanel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 8);
      this.treePanel.Size = new System.Drawing.Size(338, 301);
      this.treePanel.TabIndex = 28;
      // 
      // FolderBrowserForm
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(354, 441);
      this.Controls.Add(this.refreshCircle);
      this.Controls.Add(this.lbLoading);
      this.Controls.Add(this.treePanel);
      this.Controls.Add(this.lbSelectFolder);
      this.Controls.Add(this.tlpTextBoxsPanel);
      this.Controls.Add(this.tlpBottomPanel);
      this.MinimumSize = new System.Drawing.Size(318, 327);
      this.Name = "FolderBrowserForm";
      this.Padding = new System.Windows.Forms.Padding(8);
      this.Text = "Browse For Folder";
      this.tlpTextBoxsPanel.ResumeLayout(false);
      this.tlpTextBoxsPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedPath.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedPath)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbFilesType.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbFilesType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedFile.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edSelectedFile)).EndInit();
      this.tlpBottomPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.tvDirectories)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.treePanel)).EndInit();
      this.treePanel.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion component Designer

    #endregion Win

    #region Resources

    private void LoadResources()
    {
      // In the constructor, LoadControlTexts runs right after this and overrides the title, header
      // and file label according to the mode.
      lbSelectedPath.Text = ControlsRes.FolderBrowserForm_lbSelectedPath_Text;
      btnOk.Text = ControlsRes.FolderBrowserForm_btnOk_Text;
      lbLoading.Text = ControlsRes.FolderBrowserForm_lbLoading_Text;
      this.Text = ControlsRes.FolderBrowserForm_this_Text;
      btnCancel.Text = ControlsRes.FolderBrowserForm_btnCancel_Text;

      lbFilesType.Text = ControlsRes.FolderBrowserForm_lbFilesType_Text;
      lbSelectedFile.Text = ControlsRes.FolderBrowserForm_lbSelectedFile_Text;
      lbSelectFolder.Text = ControlsRes.FolderBrowserForm_lbSelectFolder_Text;
    } 

    #endregion Resources
  }
}
