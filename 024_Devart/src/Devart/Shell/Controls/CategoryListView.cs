/*
 * A user control that shows categories in a tree, their items as an icon list, and the selected
 * item's description in a read-only box underneath. Each category is a top-level tree node whose
 * Tag holds a GroupInfo. Focusing a node, or calling RefreshItems, rebuilds the list from that
 * node's group, or from every tagged group when the node has none. Selection, Enter, Delete and
 * double-click on the list raise the control's events with the selected index and ItemInfo.
 * SaveRegistryInfo and LoadRegistryInfo store and restore the icon size, the selected group and
 * the selected item in a registry key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.WinExplorer;
using DevExpress.XtraGrid.Views.WinExplorer.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Microsoft.Win32;

namespace Devart.Shell.Controls
{
  public class CategoryListView : UserControl
  {
    /// <summary>
    /// Null when no IVisualStyleService is registered; the handler added in the constructor is
    /// removed in Dispose.
    /// </summary>
    private IVisualStyleService visualStyleService;
    private IContainer components;
    private TreeList tvCategories;
    private ToolTipController toolTipController;
    private CalculatorButton btSmallIcons;
    private CalculatorButton btLargeIcons;
    private LabelControl lbCategories;
    private TreeListColumn treeListColumn;
    /// <summary>
    /// Starts false, matching the label and tree that InitializeComponent creates hidden;
    /// SetShowCategories returns early on an equal value, so this field and their visibility must
    /// stay in step.
    /// </summary>
    private bool showCategories;
    private TableLayoutPanel tlpLayout;
    private TextEdit edDescription;
    private ImageListView lvNewItems;
    private bool showDescription = true;

    public CategoryListView()
    {
      InitializeComponent();
      InitLocalization();
      visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
      if (visualStyleService != null)
        visualStyleService.StyleChanged += OnVisualStyleChanged;
    }

    /// <summary>
    /// Unsubscribing keeps the long-lived style service from holding a reference to a disposed
    /// control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (visualStyleService != null)
          visualStyleService.StyleChanged -= OnVisualStyleChanged;
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    public string CategoryHeader
    {
      get => lbCategories.Text;
      set => lbCategories.Text = value;
    }

    public bool ShowDescription
    {
      get => showDescription;
      set
      {
        if (showDescription == value)
          return;
        showDescription = value;
        edDescription.Visible = showDescription;
      }
    }

    public bool ShowCategories
    {
      get => showCategories;
      set => SetShowCategories(value);
    }

    /// <summary>
    /// Rebuilt from the list's current selection on every read; when SelectedIndex is negative it
    /// comes from the parameterless event args.
    /// </summary>
    public ItemInfo SelectedItem => CreateEventArgs().SelectedItem;

    public System.Drawing.Size SmallImageSize
    {
      get => lvNewItems.SmallImageList.ImageSize;
      set => lvNewItems.SmallImageList.ImageSize = value;
    }

    public System.Drawing.Size LargeImageSize
    {
      get => lvNewItems.LargeImageList.ImageSize;
      set => lvNewItems.LargeImageList.ImageSize = value;
    }

    /// <summary>
    /// Walks only top-level nodes and skips untagged ones, such as a catch-all node added with a
    /// null group.
    /// </summary>
    private List<GroupInfo> GetGroups()
    {
      List<GroupInfo> groupInfoList = new List<GroupInfo>();
      foreach (TreeListNode node in tvCategories.Nodes)
      {
        if (node.Tag != null)
          groupInfoList.Add((GroupInfo)node.Tag);
      }
      return groupInfoList;
    }

    public void Clear()
    {
      tvCategories.Nodes.Clear();
      lvNewItems.Items.Clear();
    }

    /// <summary>
    /// An empty name becomes the localized all-items text. A null group is allowed; focusing such a
    /// node lists every group (see RefreshItems).
    /// </summary>
    public void AddCategory(string category, GroupInfo group)
    {
      if (string.IsNullOrEmpty(category))
        category = ControlsSR.AllItems;
      tvCategories.AppendNode(new object[1]
      {
         category
      }, -1, group);
    }

    /// <summary>
    /// Example: if the focused node holds group A, only A is listed. If the focused node has no
    /// group, or no node is focused, all tagged groups are listed.
    /// </summary>
    public void RefreshItems()
    {
      List<GroupInfo> groupInfoList = null;
      if (tvCategories.FocusedNode != null)
      {
        if (tvCategories.FocusedNode.Tag is GroupInfo tag)
          groupInfoList = new List<GroupInfo>()
          {
            tag
          };
        else
          groupInfoList = GetGroups();
      }
      ShowGroups(groupInfoList ?? GetGroups());
    }

    public void ShowGroups(IList<GroupInfo> groups)
    {
      this.lvNewItems.BeginUpdate();
      this.lvNewItems.MainView.BeginDataUpdate();
      try
      {
        this.lvNewItems.Items.Clear();
        // Sorting a copy leaves the caller's list in its original order.
        List<GroupInfo> list = new List<GroupInfo>(groups);
        list.Sort(new GroupInfoComparer());
        foreach (GroupInfo groupInfo in list)
        {
          // Each item's group label falls back from Description to DisplayName to Name.
          string description = groupInfo.Description;
          if (string.IsNullOrEmpty(description))
            description = groupInfo.DisplayName;
          if (string.IsNullOrEmpty(description))
            description = groupInfo.Name;
          foreach (ItemInfo info in groupInfo.Items)
          {
            ImageListViewItem viewItem = new ImageListViewItem(info.DisplayName, info.Images.SmallImage, info.Images.LargeImage, info.Description, description, groupInfo.DisplayOrder, info);
            this.lvNewItems.Items.Add(viewItem);
          }
        }
        // After a rebuild, the small-icon layout is reapplied when that mode is active.
        UpdateSmallIconsView();
      }
      finally
      {
        this.lvNewItems.MainView.EndDataUpdate();
        this.lvNewItems.EndUpdate();
        // Runs in finally, so a list that ends up with no focused item gets index 0 selected.
        if (!this.lvNewItems.IsAnyItemFocused)
          this.lvNewItems.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Without a handle, CreateHandle raises OnHandleCreated, which calls back here and takes the
    /// else branch. When the first node is already focused, AfterFocusNode would not fire, so the
    /// list is refreshed directly.
    /// </summary>
    public void SelectDefault()
    {
      if (!ShowCategories)
        return;
      if (!IsHandleCreated)
      {
        CreateHandle();
      }
      else
      {
        if (tvCategories.Nodes.Count <= 0)
          return;
        if (tvCategories.FocusedNode != tvCategories.Nodes[0])
          tvCategories.FocusedNode = tvCategories.Nodes[0];
        else
          RefreshItems();
      }
    }

    /// <summary>
    /// Order matters: the view style is set first, then the group is focused (which repopulates the
    /// list), and only then is the saved item searched for in that list.
    /// </summary>
    public void LoadRegistryInfo(RegistryKey key)
    {
      if (key == null)
        return;
      if (!IsHandleCreated)
        CreateHandle();
      // The current button state is the default, so a missing value leaves the view unchanged.
      if (Convert.ToBoolean(key.GetValue("SmallIcons", btSmallIcons.Pushed), System.Globalization.CultureInfo.InvariantCulture))
        ViewButton_Click(btSmallIcons, EventArgs.Empty);
      if (ShowCategories && tvCategories.Nodes.Count > 0)
      {
        TreeListNode treeListNode = null;
        string selectedGroup = key.GetValue("SelectedGroup", string.Empty) as string;
        if (!string.IsNullOrEmpty(selectedGroup))
        {
          foreach (TreeListNode node in tvCategories.Nodes)
          {
            // Compares group Name case-insensitively; if there is no match, the first node is
            // used.
            if (node.Tag is GroupInfo tag && string.Compare(tag.Name, selectedGroup, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
              treeListNode = node;
              break;
            }
          }
        }
        if (treeListNode == null)
          treeListNode = tvCategories.Nodes[0];
        if (tvCategories.FocusedNode == treeListNode)
          RefreshItems();
        else
          tvCategories.SetFocusedNode(treeListNode);
      }
      string str = key.GetValue("SelectedItem") as string;
      if (string.IsNullOrEmpty(str))
        return;
      string selectedItemGroup = key.GetValue("SelectedItemGroup") as string;
      // num tracks each item's index in Items. An item whose text matches but whose group differs
      // is skipped. An item with a null GroupName matches on text alone.
      int num = 0;
      foreach (ImageListViewItem imageListViewItem in lvNewItems.Items)
      {
        if (imageListViewItem.Text == str)
        {
          if (!string.IsNullOrEmpty(selectedItemGroup) && imageListViewItem.GroupName != null && imageListViewItem.GroupName != selectedItemGroup)
          {
            ++num;
            continue;
          }
          lvNewItems.SelectedIndex = num;
          break;
        }
        ++num;
      }
    }

    /// <summary>
    /// SmallIcons is always written. Group and item are written only when a selected item with a
    /// group name exists. SelectedGroup is written only while categories are shown, and is empty
    /// when the focused node has no group.
    /// </summary>
    public void SaveRegistryInfo(RegistryKey key, bool saveSelectedElement)
    {
      if (key == null)
        return;
      key.SetValue("SmallIcons", btSmallIcons.Pushed);
      if (!ShowCategories && !saveSelectedElement)
        return;
      ImageListViewItem selectedItem = lvNewItems.SelectedItem;
      if (selectedItem == null || selectedItem.GroupName == null)
        return;
      GroupInfo tag = tvCategories.FocusedNode?.Tag as GroupInfo;
      if (ShowCategories)
        key.SetValue("SelectedGroup", tag == null ? string.Empty : tag.Name);
      if (!saveSelectedElement)
        return;
      key.SetValue("SelectedItem", selectedItem.Text);
      if (selectedItem.GroupName == null)
        return;
      key.SetValue("SelectedItemGroup", selectedItem.GroupName);
    }

    public void SelectLastItem()
    {
      if (lvNewItems.Items.Count <= 0)
        return;
      lvNewItems.SelectedIndex = lvNewItems.Items.Count - 1;
    }

    public bool SelectItem(string name) 
    {
      // Uses a culture-sensitive, case-sensitive comparison. FindIndex gives -1 when nothing
      // matches, and that value is assigned as the selection, so the method returns false.
      lvNewItems.SelectedIndex = lvNewItems.Items.FindIndex(ili => string.Compare(ili.Text, name) == 0);
      return lvNewItems.SelectedIndex >= 0;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      SelectDefault();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (ServiceManager.Images != null)
      {
        btSmallIcons.Image = ServiceManager.Images.GetImage(29);
        btLargeIcons.Image = ServiceManager.Images.GetImage(30);
      }
      // Switching to Large first makes the Small assignment an actual change of view style;
      // UpdateSmallIconsView does the same.
      if (btSmallIcons.Pushed)
      {
        lvNewItems.ViewStyle = WinExplorerViewStyle.Large;
        lvNewItems.ViewStyle = WinExplorerViewStyle.Small;
      }
      lvNewItems.Select();
    }

    protected void OnSelectedIndexChanged(CategoryListEventArgs args)
    {
      if (ShowDescription)
        edDescription.Text = args.SelectedItem == null ? string.Empty : args.SelectedItem.Description;
      EventHandler<CategoryListEventArgs> eventHandler = this.SelectedIndexChanged;
      if (eventHandler == null)
        return;
      eventHandler(this, args);
    }

    protected void OnItemChosen(CategoryListEventArgs e)
    {
      EventHandler<CategoryListEventArgs> eventHandler = this.ItemChosen;
      if (eventHandler == null)
        return;
      eventHandler(this, e);
    }

    /// <summary>
    /// Handlers may set Cancel to stop the deletion. Otherwise the item is removed from the first
    /// group that contains it. The list then drops its currently selected row, which is the deleted
    /// item when the call comes from the Delete key.
    /// </summary>
    protected void OnItemDelete(CategoryItemDeleteEventArgs e)
    {
      EventHandler<CategoryItemDeleteEventArgs> eventHandler = this.ItemDelete;
      if (eventHandler == null)
        return;
      eventHandler(this, e);
      if (e.Cancel)
        return;
      foreach (GroupInfo groupInfo in GetGroups())
      {
        if (groupInfo.Items.Contains(e.Item))
        {
          groupInfo.Items.Remove(e.Item);
          break;
        }
      }
      this.lvNewItems.MainView.BeginDataUpdate();
      this.lvNewItems.Items.Remove(this.lvNewItems.SelectedItem);
      this.lvNewItems.MainView.EndDataUpdate();
    }

    private void UpdateSmallIconsView()
    {
      if (!btSmallIcons.Pushed)
        return;
      lvNewItems.BeginUpdate();
      try
      {
        lvNewItems.ViewStyle = WinExplorerViewStyle.Large;
        lvNewItems.ViewStyle = WinExplorerViewStyle.Small;
      }
      finally
      {
        lvNewItems.EndUpdate();
      }
    }

    private void OnVisualStyleChanged(object sender, EventArgs e)
    {
      btSmallIcons.Image = ServiceManager.Images.GetImage(29);
      btLargeIcons.Image = ServiceManager.Images.GetImage(30);
    }

    /// <summary>
    /// The index and Info pair is taken only for a non-negative SelectedIndex; otherwise the args
    /// are empty.
    /// </summary>
    private CategoryListEventArgs CreateEventArgs() => lvNewItems.SelectedIndex >= 0 ? new CategoryListEventArgs(lvNewItems.SelectedIndex, lvNewItems.SelectedItem.Info) : new CategoryListEventArgs();

    private void SetShowCategories(bool value)
    {
      if (showCategories == value)
        return;
      lbCategories.Visible = value;
      tvCategories.Visible = value;
      showCategories = value;
    }

    /// <summary>
    /// Lays out four columns and three rows. The top row holds the label and the two view buttons.
    /// In the middle row, which takes all spare height, the tree sits in column 0 and the list
    /// spans columns 1–3. The description spans the bottom row. The label and tree start hidden,
    /// and the large-icons button starts pushed.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lbCategories = new LabelControl();
      this.toolTipController = new ToolTipController(this.components);
      this.btSmallIcons = new CalculatorButton();
      this.btLargeIcons = new CalculatorButton();
      this.tvCategories = new TreeList();
      this.treeListColumn = new TreeListColumn();
      this.tlpLayout = new TableLayoutPanel();
      this.lvNewItems = new ImageListView();
      this.edDescription = new TextEdit();
      ((ISupportInitialize)this.tvCategories).BeginInit();
      this.tlpLayout.SuspendLayout();
      ((ISupportInitialize)this.lvNewItems).BeginInit();
      ((ISupportInitialize)this.edDescription).BeginInit();
      ((ISupportInitialize)this.edDescription.Properties).BeginInit();
      this.SuspendLayout();
      this.lbCategories.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.lbCategories.AutoSizeMode = LabelAutoSizeMode.Vertical;
      this.lbCategories.Location = new System.Drawing.Point(3, 10);
      this.lbCategories.Margin = new Padding(3, 0, 0, 4);
      this.lbCategories.Name = "lbCategories";
      this.lbCategories.Size = new System.Drawing.Size(56, 13);
      this.lbCategories.TabIndex = 0;
      this.lbCategories.Text = "&Categories:";
      this.lbCategories.Visible = false;
      this.toolTipController.GetActiveObjectInfo += new ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
      this.btSmallIcons.AllowFocus = false;
      this.btSmallIcons.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btSmallIcons.ButtonType = (DevExpress.XtraEditors.ViewInfo.CalcButtonType)27;
      this.btSmallIcons.ImageLocation = (ImageLocation)2;
      this.btSmallIcons.Location = new System.Drawing.Point(624, 0);
      this.btSmallIcons.Margin = new Padding(0, 0, 0, 4);
      this.btSmallIcons.Name = "btSmallIcons";
      this.btSmallIcons.Pushed = false;
      this.btSmallIcons.Size = new System.Drawing.Size(23, 23);
      this.btSmallIcons.TabIndex = 10;
      this.btSmallIcons.TabStop = false;
      this.btSmallIcons.TextColor = System.Drawing.Color.Empty;
      this.btSmallIcons.ToolTip = "Small Icons";
      this.btSmallIcons.Click += new EventHandler(this.ViewButton_Click);
      this.btLargeIcons.AllowFocus = false;
      this.btLargeIcons.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btLargeIcons.ButtonType = (DevExpress.XtraEditors.ViewInfo.CalcButtonType)27;
      this.btLargeIcons.ImageLocation = (ImageLocation)2;
      this.btLargeIcons.Location = new System.Drawing.Point(596, 0);
      this.btLargeIcons.Margin = new Padding(0, 0, 4, 4);
      this.btLargeIcons.Name = "btLargeIcons";
      this.btLargeIcons.Pushed = true;
      this.btLargeIcons.Size = new System.Drawing.Size(24, 23);
      this.btLargeIcons.TabIndex = 9;
      this.btLargeIcons.TabStop = false;
      this.btLargeIcons.TextColor = System.Drawing.Color.Empty;
      this.btLargeIcons.ToolTip = "Large Icons";
      this.btLargeIcons.Click += new EventHandler(this.ViewButton_Click);
      this.tvCategories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      this.tvCategories.Columns.AddRange(new TreeListColumn[1]
      {
        this.treeListColumn
      });
      this.tvCategories.Location = new System.Drawing.Point(0, 35);
      this.tvCategories.Margin = new Padding(0, 0, 4, 0);
      this.tvCategories.Name = "tvCategories";
      this.tvCategories.OptionsBehavior.Editable = false;
      this.tvCategories.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.tvCategories.OptionsView.FocusRectStyle = DrawFocusRectStyle.None;
      this.tvCategories.OptionsView.ShowColumns = false;
      this.tvCategories.OptionsView.ShowHorzLines = false;
      this.tvCategories.OptionsView.ShowIndicator = false;
      this.tvCategories.OptionsView.ShowVertLines = false;
      this.tvCategories.Size = new System.Drawing.Size(140, 372);
      this.tvCategories.TabIndex = 3;
      this.tvCategories.Visible = false;
      this.tvCategories.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.tvCategories_AfterFocusNode);
      this.treeListColumn.FieldName = "treeListColumn";
      this.treeListColumn.Name = "treeListColumn";
      this.treeListColumn.Visible = true;
      this.treeListColumn.VisibleIndex = 0;
      this.tlpLayout.ColumnCount = 4;
      this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 100f));
      this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpLayout.Controls.Add(lbCategories, 0, 0);
      this.tlpLayout.Controls.Add(edDescription, 0, 2);
      this.tlpLayout.Controls.Add(lvNewItems, 1, 1);
      this.tlpLayout.Controls.Add(btSmallIcons, 3, 0);
      this.tlpLayout.Controls.Add(btLargeIcons, 2, 0);
      this.tlpLayout.Controls.Add(tvCategories, 0, 1);
      this.tlpLayout.Dock = DockStyle.Fill;
      this.tlpLayout.Location = new System.Drawing.Point(0, 0);
      this.tlpLayout.Name = "tlpLayout";
      this.tlpLayout.RowCount = 3;
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 100f));
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.Size = new System.Drawing.Size(647, 436);
      this.tlpLayout.TabIndex = 12;
      this.lvNewItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.tlpLayout.SetColumnSpan(lvNewItems, 3);
      this.lvNewItems.GroupCount = 0;
      this.lvNewItems.Location = new System.Drawing.Point(59, 27);
      this.lvNewItems.Margin = new Padding(0);
      this.lvNewItems.Name = "lvNewItems";
      this.lvNewItems.SelectedIndex = int.MinValue;
      this.lvNewItems.Size = new System.Drawing.Size(588, 385);
      this.lvNewItems.TabIndex = 1;
      this.lvNewItems.ToolTipController = this.toolTipController;
      this.lvNewItems.ViewStyle = WinExplorerViewStyle.Large;
      this.lvNewItems.SelectedIndexChanged += new EventHandler(this.lvNewItems_SelectedIndexChanged);
      this.lvNewItems.ItemDoubleClick += new EventHandler(this.lvNewItems_ItemDoubleClick);
      this.lvNewItems.PreviewKeyDown += new PreviewKeyDownEventHandler(this.lvNewItems_PreviewKeyDown);
      this.edDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.tlpLayout.SetColumnSpan(edDescription, 4);
      this.edDescription.EditValue = "";
      this.edDescription.Location = new System.Drawing.Point(0, 416);
      this.edDescription.Margin = new Padding(0, 4, 0, 0);
      this.edDescription.Name = "edDescription";
      this.edDescription.Properties.ReadOnly = true;
      this.edDescription.Size = new System.Drawing.Size(647, 20);
      this.edDescription.TabIndex = 11;
      this.edDescription.TabStop = false;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(tlpLayout);
      this.Name = "CategoryListView";
      this.Size = new System.Drawing.Size(647, 436);
      ((ISupportInitialize)this.tvCategories).EndInit();
      this.tlpLayout.ResumeLayout(false);
      this.tlpLayout.PerformLayout();
      ((ISupportInitialize)this.lvNewItems).EndInit();
      ((ISupportInitialize)this.edDescription.Properties).EndInit();
      ((ISupportInitialize)this.edDescription).EndInit();
      this.ResumeLayout(false);
    }

    private void InitLocalization()
    {
      // Runs after InitializeComponent so that localized text replaces the designer defaults.
      this.lbCategories.Text = ControlsRes.CategoryListView_lbCategories_Text;
      this.btSmallIcons.ToolTip = ControlsRes.CategoryListView_btSmallIcons_ToolTip;
      this.btLargeIcons.ToolTip = ControlsRes.CategoryListView_btLargeIcons_ToolTip;
    }

    /// <summary>
    /// With no selection nothing happens. Enter raises ItemChosen and Delete raises ItemDelete with
    /// Cancel initially false.
    /// </summary>
    private void lvNewItems_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (SelectedItem == null)
        return;
      if (e.KeyCode == Keys.Return)
      {
        this.OnItemChosen(this.CreateEventArgs());
      }
      else
      {
        if (e.KeyCode != Keys.Delete)
          return;
        this.OnItemDelete(new CategoryItemDeleteEventArgs(SelectedItem, false));
      }
    }

    private void ViewButton_Click(object sender, EventArgs e)
    {
      // The two buttons behave as a radio pair. LoadRegistryInfo also calls this with btSmallIcons
      // as the sender to force small icons.
      btSmallIcons.Pushed = sender == btSmallIcons;
      btLargeIcons.Pushed = !btSmallIcons.Pushed;
      lvNewItems.BeginUpdate();
      try
      {
        lvNewItems.ViewStyle = btSmallIcons.Pushed ? WinExplorerViewStyle.Small : WinExplorerViewStyle.Large;
      }
      finally
      {
        lvNewItems.EndUpdate();
      }
    }

    private void tvCategories_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
    {
      // The list is rebuilt first, so the reported selection belongs to the new category.
      RefreshItems();
      OnSelectedIndexChanged(CreateEventArgs());
    }

    private void lvNewItems_ItemDoubleClick(object sender, EventArgs e)
    {
      EventHandler<CategoryListEventArgs> eventHandler = this.ItemDoubleClick;
      if (eventHandler == null)
        return;
      eventHandler(this, this.CreateEventArgs());
    }

    private void lvNewItems_SelectedIndexChanged(object sender, EventArgs e) => OnSelectedIndexChanged(CreateEventArgs());

    private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
    {
      // Only fills in a tooltip that no one else supplied, and only over the item list.
      if (e.Info != null || e.SelectedControl != lvNewItems)
        return;
      WinExplorerView mainView = lvNewItems.MainView as WinExplorerView;
      WinExplorerViewHitInfo hitInfo = mainView.CalcHitInfo(e.ControlMousePosition);
      if (!hitInfo.InItem)
        return;
      // Adding the row handle to the id makes the tooltip refresh when moving between rows. The
      // row handle is mapped to a data-source index before indexing Items.
      e.Info = new ToolTipControlInfo(lvNewItems.Name + hitInfo.RowHandle.ToString(), lvNewItems.Items[mainView.GetDataSourceRowIndex(hitInfo.RowHandle)].Tooltip);
    }

    public event EventHandler<CategoryListEventArgs> SelectedIndexChanged;

    public event EventHandler<CategoryListEventArgs> ItemChosen;

    public event EventHandler<CategoryListEventArgs> ItemDoubleClick;

    public event EventHandler<CategoryItemDeleteEventArgs> ItemDelete;
  }
}
