/*
 * Hosts an options grid with a filter box above it, a name-and-description panel below it and a
 * row of default-value buttons. Selecting a grid row copies that option's name and description
 * into the panel labels, and value edits in the grid are raised again through the control's own
 * ValueChanged event. The buttons move values between the group being edited and the stored group
 * keyed by OptionsId, or reset values from the grid's controller or from the group's own defaults.
 * VisibleButtons, EnableDefaultButtons and ShowDescription all feed one routine,
 * UpdateDefaultButtons, which recomputes what is shown and enabled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Tile;
using Devart.Shell.Common;
using Devart.Shell.UI;

namespace Devart.Shell.Controls
{
  public class OptionsEditControl : XtraUserControl
  {
    /// <summary>
    /// Bit flags meant to be combined with |; UpdateDefaultButtons tests each bit on its own, so
    /// All (1 | 2 | 4 = 7) shows all three buttons and, for example, 5 shows Save and Devart
    /// Defaults only.
    /// </summary>
    [Flags]
    public enum DefaultButtons
    {
      /// <summary>
      /// None buttons are shown.
      /// </summary>
      None = 0,
      /// <summary>
      /// "Save As My Defaults" button is shown. 
      /// </summary>
      Save = 1,
      /// <summary>
      /// "My Defaults" button is shown.
      /// </summary>
      MyDefaults = 2,
      /// <summary>
      /// "Devart Defaults" button is shown.
      /// </summary>
      FactoryDefault = 4,
      /// <summary>
      /// All buttons are shown.
      /// </summary>
      All = Save | MyDefaults | FactoryDefault, 
    }

    private LabelControl lbOptionDescription;
    private FilterControl cbFilter;
    private OptionsEditGrid grid;
    private DevExpress.XtraEditors.SimpleButton btSaveMyDefaults;
    private DevExpress.XtraEditors.SimpleButton btFactoryDefaults;
    private TableLayoutPanel tlpMainPanel;
    private bool showDescription = false;
    /// <summary>
    /// Key into ServiceManager.Options used by the My Defaults and Save As My Defaults handlers; it
    /// stays null until a caller assigns OptionsId, so those buttons need it set first.
    /// </summary>
    private string optionsId = null;
    /// <summary>
    /// Defaults to false, so the default buttons come up disabled until a caller sets
    /// EnableDefaultButtons to true.
    /// </summary>
    private bool enableDefaultButtons;
    private TableLayoutPanel pnButtons;
    private DevExpress.XtraEditors.SimpleButton btMyDefaults;
    protected TableLayoutPanel pnFilter;
    private TableLayoutPanel tlpDescription;
    private LabelControl lbOptionName;
    private Panel pnGrid;
    /// <summary>
    /// Sits between the grid and the description panel so the user can drag the boundary between
    /// them.
    /// </summary>
    private Splitter splitter;
    
    public OptionsEditControl()
    {
      // InitLocalizableProperties must run after InitComponent, because it overwrites the captions
      // on buttons that InitComponent creates with hard-coded text.
      InitComponent();
      InitLocalizableProperties();
      lbOptionName.Font = VisualStyleConstants.FontUIBold;
      // Assigned to the field rather than the property, so UpdateDefaultButtons does not run here
      // and the buttons keep Visible = false from InitComponent until one of the setters is
      // called.
      visibleButtons = DefaultButtons.All;
    }

    /// <summary>
    /// Returns current option group.
    /// </summary>
    public IOptionGroup OptionGroup
    {
      get { return grid.OptionGroup; }
    }

    /// <summary>
    /// Gets or sets id of the option group managed by the control.
    /// </summary>
    public string OptionsId
    {
      get { return optionsId; }
      set { optionsId = value; }
    }
    
    [Obsolete("Use VisibleButtons instead. This left for back compatibility")]
    public bool ShowDefaultButtons
    {
      // True whenever any button bit is set, for example for Save alone (1).
      get { return VisibleButtons != DefaultButtons.None; }
      set { VisibleButtons = DefaultButtons.All; }
    }
    
    /// <summary>
    /// Gets or sets visible buttons. Combine values from <see cref="DefaultButtons"/> enumeration 
    /// to get required visible buttons.
    /// </summary>
    public DefaultButtons VisibleButtons
    {
      get { return visibleButtons; }
      set
      {
        visibleButtons = value;
        // Visibility is recomputed right away, so changing the flags at run time shows or hides
        // buttons immediately.
        UpdateDefaultButtons();
      }
    }
    private DefaultButtons visibleButtons;
    
    /// <summary>
    /// Gets or sets the enabled state of the default buttons.
    /// </summary>
    public bool EnableDefaultButtons
    {
      get { return enableDefaultButtons; }
      set
      {
        enableDefaultButtons = value;
        UpdateDefaultButtons();
      }
    }
        
    /// <summary>
    /// Gets or sets visibility of the description panel.
    /// </summary>
    public bool ShowDescription
    {
      get { return showDescription; }
      set
      {
        showDescription = value;
        // Goes through the same refresh routine because that routine is where
        // tlpDescription.Visible is applied.
        UpdateDefaultButtons();
      }
    }

    /// <summary>
    /// Determines whether single section is shown.
    /// </summary>
    public bool HideSingleCategory
    {
      get { return grid.HideSingleCategory; }
      set { grid.HideSingleCategory = value; }
    }

    /// <summary>
    /// Returns filter control in use.
    /// </summary>
    public FilterControl FilterControl
    {
      get { return cbFilter; }
    }
    
    /// <summary>
    /// Gets GridView object, using by option grid.
    /// </summary>
    public GridView GridView
    {
      get { return grid.View; }
    }

    /// <summary>
    /// Builds the control tree. The main table has three rows: the filter at the top (auto height),
    /// the grid panel (100%, taking the spare height) and the buttons at the bottom (auto height).
    /// Every container's layout is suspended first and resumed at the end so the many property sets
    /// are laid out in one pass.
    /// </summary>
    private void InitComponent()
    {
      cbFilter = new FilterControl();
      lbOptionDescription = new LabelControl(); 
      grid = new OptionsEditGrid();
      btSaveMyDefaults = new DevExpress.XtraEditors.SimpleButton();
      btFactoryDefaults = new DevExpress.XtraEditors.SimpleButton();
      tlpMainPanel = new TableLayoutPanel();
      pnGrid = new Panel();
      splitter = new System.Windows.Forms.Splitter();
      tlpDescription = new TableLayoutPanel();
      lbOptionName = new LabelControl();
      pnButtons = new TableLayoutPanel();
      btMyDefaults = new DevExpress.XtraEditors.SimpleButton();
      pnFilter = new TableLayoutPanel();
      tlpMainPanel.SuspendLayout();
      pnGrid.SuspendLayout();
      tlpDescription.SuspendLayout();
      pnButtons.SuspendLayout();
      pnFilter.SuspendLayout();
      SuspendLayout();
      cbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      cbFilter.BarManager = null;
      cbFilter.EditorAutoHeight = true;
      cbFilter.EditorBorderStyle = BorderStyles.Default;
      cbFilter.Font = new Font("Tahoma", 8.25F);
      cbFilter.Location = new Point(284, 0);
      cbFilter.Margin = new Padding(0);
      cbFilter.Name = "cbFilter";
      cbFilter.ReadOnly = false;
      cbFilter.ScaleControls = true;
      cbFilter.ShowCount = true;
      cbFilter.ShowImage = false;
      cbFilter.Size = new Size(215, 20);
      cbFilter.TabIndex = 1;
      cbFilter.UseCustomActiveControlTracking = false;
      // Each filter change goes to cbFilter_ApplyFilter, which pushes the text into the grid view
      // and reports counts back to the filter box.
      cbFilter.ApplyFilter += new EventHandler<ApplyFilterEventArgs>(cbFilter_ApplyFilter);
      lbOptionDescription.Appearance.Options.UseTextOptions = true;
      lbOptionDescription.Appearance.TextOptions.VAlignment = VertAlignment.Top;
      lbOptionDescription.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
      lbOptionDescription.AutoEllipsis = true;
      lbOptionDescription.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      lbOptionDescription.Dock = DockStyle.Fill;
      lbOptionDescription.Location = new Point(8, 12);
      lbOptionDescription.Margin = new Padding(0, 4, 0, 0);
      lbOptionDescription.Name = "lbOptionDescription";
      lbOptionDescription.Size = new Size(483, 32);
      lbOptionDescription.TabIndex = 0;
      grid.DisplayCategory = null;
      grid.Dock = DockStyle.Fill;
      grid.HideSingleCategory = false;
      grid.Location = new Point(0, 0);
      grid.Margin = new Padding(0);
      grid.Name = "grid";
      grid.OptionFilter = null;
      grid.Size = new Size(499, 182);
      grid.TabIndex = 0;
      // Row selection drives the description labels, and value edits are forwarded to this
      // control's ValueChanged subscribers.
      grid.SelectedItemChanged += new EventHandler<OptionsEditGrid.SelectedItemChangedEventArgs>(grd_SelectedItemChanged);
      grid.ValueChanged += new EventHandler<OptionsEditGrid.SelectedItemChangedEventArgs>(grd_ValueChanged);
      btSaveMyDefaults.Location = new Point(0, 0);
      btSaveMyDefaults.Margin = new Padding(0);
      btSaveMyDefaults.Name = "btSaveMyDefaults";
      btSaveMyDefaults.Size = new Size(130, 25);
      btSaveMyDefaults.TabIndex = 10;
      btSaveMyDefaults.Text = "&Save As My Defaults";
      // All three buttons start hidden; UpdateDefaultButtons decides their visibility from
      // VisibleButtons.
      btSaveMyDefaults.Visible = false;
      btSaveMyDefaults.Click += new System.EventHandler(bSaveMyDefaults_Click);
      btFactoryDefaults.Location = new Point(231, 0);
      btFactoryDefaults.Margin = new Padding(8, 0, 0, 0);
      btFactoryDefaults.Name = "btFactoryDefaults";
      btFactoryDefaults.Size = new Size(130, 25);
      btFactoryDefaults.TabIndex = 11;
      btFactoryDefaults.Text = "&Devart Defaults";
      btFactoryDefaults.Visible = false;
      btFactoryDefaults.Click += new System.EventHandler(bFactoryDefaults_Click);
      tlpMainPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tlpMainPanel.ColumnCount = 1;
      tlpMainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tlpMainPanel.Controls.Add(pnGrid, 0, 1);
      tlpMainPanel.Controls.Add(pnButtons, 0, 2);
      tlpMainPanel.Controls.Add(pnFilter, 0, 0);
      tlpMainPanel.Dock = DockStyle.Fill;
      tlpMainPanel.Location = new Point(8, 8);
      tlpMainPanel.Margin = new Padding(0);
      tlpMainPanel.Name = "tlpMainPanel";
      tlpMainPanel.RowCount = 3;
      tlpMainPanel.RowStyles.Add(new RowStyle());
      tlpMainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tlpMainPanel.RowStyles.Add(new RowStyle());
      tlpMainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      tlpMainPanel.Size = new Size(499, 294);
      tlpMainPanel.TabIndex = 0;
      // The Fill-docked grid is added first so that, after the bottom-docked splitter and
      // description panel claim their space, the grid takes what is left above them.
      pnGrid.Controls.Add(grid);
      pnGrid.Controls.Add(splitter);
      pnGrid.Controls.Add(tlpDescription);
      pnGrid.Dock = DockStyle.Fill;
      pnGrid.Location = new Point(0, 24);
      pnGrid.Margin = new Padding(0);
      pnGrid.Name = "pnGrid";
      pnGrid.Size = new Size(499, 237);
      pnGrid.TabIndex = 4;
      splitter.Dock = DockStyle.Bottom;
      splitter.Location = new Point(0, 182);
      splitter.Name = "splitter";
      splitter.Size = new Size(499, 3);
      splitter.TabIndex = 1;
      splitter.TabStop = false;
      tlpDescription.ColumnCount = 1;
      tlpDescription.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tlpDescription.Controls.Add(lbOptionDescription, 0, 1);
      tlpDescription.Controls.Add(lbOptionName, 0, 0);
      tlpDescription.Dock = DockStyle.Bottom;
      tlpDescription.Location = new Point(0, 185);
      tlpDescription.Margin = new Padding(0);
      tlpDescription.Name = "tlpDescription";
      tlpDescription.Padding = new Padding(8);
      tlpDescription.RowCount = 2;
      tlpDescription.RowStyles.Add(new RowStyle());
      tlpDescription.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tlpDescription.Size = new Size(499, 72);
      tlpDescription.TabIndex = 3;
      lbOptionName.Appearance.Options.UseTextOptions = true;
      lbOptionName.Appearance.TextOptions.VAlignment = VertAlignment.Top;
      lbOptionName.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
      lbOptionName.Location = new Point(8, 8);
      lbOptionName.Margin = new Padding(0);
      lbOptionName.Name = "lbOptionName";
      lbOptionName.Size = new Size(0, 0);
      lbOptionName.TabIndex = 0;
      pnButtons.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      pnButtons.AutoSize = true;
      pnButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      pnButtons.ColumnCount = 3;
      // Column 0 takes all spare width, so Save As My Defaults sits at the left and the other two
      // buttons line up at the right edge.
      pnButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      pnButtons.ColumnStyles.Add(new ColumnStyle());
      pnButtons.ColumnStyles.Add(new ColumnStyle());
      pnButtons.Controls.Add(btSaveMyDefaults, 0, 0);
      pnButtons.Controls.Add(btFactoryDefaults, 1, 0);
      pnButtons.Controls.Add(btMyDefaults, 2, 0);
      pnButtons.Location = new Point(0, 269);
      pnButtons.Margin = new Padding(0, 8, 0, 0);
      pnButtons.Name = "pnButtons";
      pnButtons.RowCount = 1;
      pnButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      pnButtons.Size = new Size(499, 25);
      pnButtons.TabIndex = 1;
      btMyDefaults.Location = new Point(369, 0);
      btMyDefaults.Margin = new Padding(8, 0, 0, 0);
      btMyDefaults.Name = "btMyDefaults";
      btMyDefaults.Size = new Size(130, 25);
      btMyDefaults.TabIndex = 12;
      btMyDefaults.Text = "&My Defaults";
      btMyDefaults.Visible = false;
      btMyDefaults.Click += new System.EventHandler(bMyDefaults_Click);
      pnFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      pnFilter.AutoSize = true;
      pnFilter.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      pnFilter.ColumnCount = 1;
      pnFilter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      pnFilter.Controls.Add(cbFilter, 0, 0);
      pnFilter.Location = new Point(0, 0);
      pnFilter.Margin = new Padding(0, 0, 0, 4);
      pnFilter.Name = "pnFilter";
      pnFilter.RowCount = 1;
      pnFilter.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      pnFilter.Size = new Size(499, 20);
      pnFilter.TabIndex = 1;
      // Font-based scaling sizes the layout against a 6x13 base font, so it grows with larger
      // system fonts.
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(tlpMainPanel);
      Name = "OptionsEditControl";
      Padding = new Padding(8);
      Size = new Size(515, 310);
      tlpMainPanel.ResumeLayout(false);
      tlpMainPanel.PerformLayout();
      pnGrid.ResumeLayout(false);
      tlpDescription.ResumeLayout(false);
      tlpDescription.PerformLayout();
      pnButtons.ResumeLayout(false);      
      pnFilter.ResumeLayout(false);
      ResumeLayout(false);

    }
    
    private void InitLocalizableProperties()
    {
      btSaveMyDefaults.Text = ControlsRes.OptionsEditControl_btSaveMyDefaults_Text;
      btFactoryDefaults.Text = ControlsRes.OptionsEditControl_btFactoryDefaults_Text;
      btMyDefaults.Text = ControlsRes.OptionsEditControl_btMyDefaults_Text;
    }

    private void grd_SelectedItemChanged(object sender, OptionsEditGrid.SelectedItemChangedEventArgs e)
    {
      // The event carries the selected option's name and description, which replace the panel text
      // on every selection change.
      this.lbOptionName.Text = e.Name;
      this.lbOptionDescription.Text = e.Description;
    }

    public void LoadOptionsGroup(IOptionGroup optionGroup, object context)
    {
      // The context is stored by the grid, and ResetFactoryDefaults later reads it back as
      // grid.Context when it asks the controller for default values.
      grid.EditOptionGroup(optionGroup, context);
    }

    /// <summary>
    /// Copies the stored group for OptionsId into the group being edited, then refreshes the grid
    /// so it shows the copied values, and only then notifies subscribers.
    /// </summary>
    private void bMyDefaults_Click(object sender, System.EventArgs e)
    {
      ServiceManager.Options.GetOptionGroup(OptionsId).CopyTo(OptionGroup);
      UpdateOptions();
      if (MyDefaultsButtonClicked != null)
        MyDefaultsButtonClicked(this, EventArgs.Empty);
    }

    private void bSaveMyDefaults_Click(object sender, System.EventArgs e)
    {
      // StartEditGroup and FinishEditGroup must bracket the copy; passing true to FinishEditGroup
      // keeps the copied values in the stored group.
      IOptionGroup group = ServiceManager.Options.StartEditGroup(OptionsId);
      OptionGroup.CopyTo(group);
      ServiceManager.Options.FinishEditGroup(OptionsId, true);
    }

    private void bFactoryDefaults_Click(object sender, System.EventArgs e)
    {
      ResetFactoryDefaults();
      if (DevartDefaultsButtonClicked != null)
        DevartDefaultsButtonClicked(this, EventArgs.Empty);
    }

    public void UpdateOptions()
    {
      grid.UpdateOptions();
    }
    
    /// <summary>
    /// After the caption changes, UpdateDefaultButtons re-applies visibility, column span and
    /// enabled state.
    /// </summary>
    public void SetFactoryDefaultsButtonText(string text)
    {
      this.btFactoryDefaults.Text = text;
      this.btFactoryDefaults.CalcBestSize();
      UpdateDefaultButtons();
    }

    /// <summary>
    /// Takes one of two paths: with no controller the group resets itself through SetDefaults;
    /// otherwise each option gets the default the controller returns for the current context. Both
    /// paths end by refreshing the grid.
    /// </summary>
    public void ResetFactoryDefaults()
    {
      IOptionGroupController controller = grid.Controller;
      if (controller == null)
      {
        OptionGroup.SetDefaults();
        UpdateOptions();
        return;
      }

      // Options are enumerated from the runtime type of the edited group, so every option declared
      // on that type is reset by id.
      Devart.Shell.Common.OptionGroup.OptionGroupInfo info = Devart.Shell.Common.OptionGroup.OptionGroupInfo.FromType(OptionGroup.GetType());
      object currentContext = grid.Context;
      foreach (Devart.Shell.Common.OptionGroup.OptionInfo option in info.Options)
      {
        object val = controller.GetDefaultValue(currentContext, OptionGroup, option.Id);
        OptionGroup.SetValue(option.Id, val);
      }
      UpdateOptions();
    } 

    /// <summary>
    /// Layout is suspended around the changes so toggling several visibilities causes a single
    /// relayout.
    /// </summary>
    private void UpdateDefaultButtons()
    {
      tlpDescription.SuspendLayout();
      pnButtons.SuspendLayout(); 
      tlpMainPanel.SuspendLayout();
      SuspendLayout();
      tlpDescription.Visible = ShowDescription;

      // Example: VisibleButtons = 5 gives 5 & 4 = 4 (Devart Defaults shown), 5 & 2 = 0 (My
      // Defaults hidden) and 5 & 1 = 1 (Save shown); the next test then takes the span-2 branch.
      btFactoryDefaults.Visible = (VisibleButtons & DefaultButtons.FactoryDefault) == DefaultButtons.FactoryDefault;
      btMyDefaults.Visible = (VisibleButtons & DefaultButtons.MyDefaults) == DefaultButtons.MyDefaults;
      btSaveMyDefaults.Visible = (VisibleButtons & DefaultButtons.Save) == DefaultButtons.Save;
      if (!btMyDefaults.Visible && btFactoryDefaults.Visible)
        tlpMainPanel.SetColumnSpan(btFactoryDefaults, 2);
      else
        tlpMainPanel.SetColumnSpan(btFactoryDefaults, 1);

      // A chained assignment gives all three buttons the same EnableDefaultButtons value.
      bool enabled = btMyDefaults.Enabled = btSaveMyDefaults.Enabled = EnableDefaultButtons;
      btFactoryDefaults.Enabled = enabled;
      
      // The whole button row is hidden when no button is visible, so the auto-height bottom row of
      // the main table shrinks.
      pnButtons.Visible = (btMyDefaults.Visible || btSaveMyDefaults.Visible || btFactoryDefaults.Visible);
      pnButtons.ResumeLayout(false);
      tlpDescription.ResumeLayout(false);
      tlpMainPanel.ResumeLayout(false);
      ResumeLayout(false);
    }

    /// <summary>
    /// Fires when the user changes a value in the grid.
    /// </summary>
    public event EventHandler<OptionsEditGrid.SelectedItemChangedEventArgs> ValueChanged;

    /// <summary>
    /// Occurs when the user clicked the MyDefaults button.
    /// </summary>
    public event EventHandler MyDefaultsButtonClicked;

    /// <summary>
    /// Occurs when the user clicked the DevartDefaults button.
    /// </summary>
    public event EventHandler DevartDefaultsButtonClicked;
    
    /// <summary>
    /// Raised again with the grid as sender, not this control, so handlers see the original source.
    /// </summary>
    private void grd_ValueChanged(object sender, OptionsEditGrid.SelectedItemChangedEventArgs e)
    {
      if (ValueChanged != null)
        ValueChanged(sender, e);
    }

    private void cbFilter_ApplyFilter(object sender, ApplyFilterEventArgs e)
    {
      // Setting FindFilterText makes the grid view apply the text as its find filter; the counts
      // below are read afterwards.
      GridView.FindFilterText = e.Value;
      
      IList list = GridView.DataSource as IList;
      // TotalCount falls back to 0 when the view's data source is not an IList; FilteredCount is
      // the number of rows the view reports, for example 40 total and 5 filtered.
      e.TotalCount = list == null ? 0 : list.Count;
      e.FilteredCount = GridView.DataRowCount;
    }

  }
}
