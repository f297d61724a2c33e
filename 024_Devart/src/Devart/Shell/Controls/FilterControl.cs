/*
 * Provides a search box that delays filtering while the user types. Each text change restarts a
 * one-shot timer, and when it fires the control raises ApplyFilter with the current text. Handlers
 * fill in the filtered and total counts on the event args. The control then uses those counts to
 * show a "found of total" caption and to tint the box when nothing matches. A clear button, the
 * Escape key and the visual style service also act on the editor, and the style subscription is
 * released on dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Common;
using Devart.Shell.Utils;
using Devart.Common;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// The control for filter grid data.
  /// </summary>
  public class FilterControl : ScalableControl
  {
    /// <summary>
    /// Delay in milliseconds between the last edit and the filter run when the parameterless
    /// constructor is used.
    /// </summary>
    private const int DefaultFilterDelay = 500;

    /// <summary>
    /// Used to give focus back after the clear button is pressed; disposed together with the
    /// control.
    /// </summary>
    private FocusTracker focusTracker = new FocusTracker();
    private ButtonEdit edFilter;
    /// <summary>
    /// Set in EditValueChanging, before the editor commits the value; read when the timer fires.
    /// </summary>
    private string filterText = string.Empty;

    private EditorButton clearFilterButton;
    private EditorButton filterImage;
    private EditorButton infoButton;

    private Timer timer;
    private int filterDelay;
    
    /// <summary>
    /// Arguments of the last filter run. UpdateStyle reads their counts, so the error tint reflects
    /// the latest run; the field is null before the first run, so no tint is shown.
    /// </summary>
    private ApplyFilterEventArgs args;

    /// <summary>
    /// Dark and light error backgrounds; OnStyleChanged copies one of them into filterErrorColor.
    /// </summary>
    private Color FilterTextErrorColorDark = Color.FromArgb(70, 30, 30);
    private Color FilterTextErrorColorLight = Color.MistyRose;
    private Color filterErrorColor;
    /// <summary>
    /// The setter only stores the flag; the info button's visibility changes on the next filter
    /// run.
    /// </summary>
    private bool showCount = false;

    #region Events
    public event EventHandler<ApplyFilterEventArgs> ApplyFilter;
    public event EventHandler<ButtonPressedEventArgs> ButtonClick;
    public event PreviewKeyDownEventHandler PreviewFilterKeyDown;
    #endregion
    

    /// <summary>
    /// Initializes a new instance of the <see cref="FilterControl"/> class.
    /// </summary>
    public FilterControl() : this(DefaultFilterDelay)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FilterControl"/> class with 
    /// a sets the specified delay in milliseconds between when a filter expression changes and before update applies.
    /// </summary>
    /// <param name="filterDelay"> The timer interval in milliseconds.</param>
    public FilterControl(int filterDelay)
    {
      filterText = string.Empty;
      this.filterDelay = filterDelay;
      InitializeComponent();
      // Runs after InitializeComponent so the localized tooltip replaces the designer's text.
      ReLocalize();

      edFilter.Properties.ButtonsStyle = BorderStyles.Default;
      edFilter.Properties.NullValuePrompt = ControlsSR.Search;

      infoButton = new EditorButton(ButtonPredefines.Glyph);
      infoButton.Appearance.Options.UseBackColor = true;
      infoButton.Appearance.Options.UseForeColor = true;
      // Disabled, so the button serves only as a caption.
      infoButton.Enabled = false;
      // ShowCount is still false at this point, so the info button starts hidden.
      infoButton.Visible = ShowCount;

      clearFilterButton = new EditorButton(ButtonPredefines.Delete);
      clearFilterButton.ToolTip = ControlsRes.FilterImageListBox_btClearFilter_ToolTip;
      clearFilterButton.Visible = false;
      
      filterImage = new EditorButton(ButtonPredefines.Glyph);
      filterImage.IsLeft = true;
      filterImage.Visible = false;

      edFilter.Properties.Buttons.AddRange(new EditorButton[]
          {
            filterImage, 
            infoButton,
            clearFilterButton
         });

      // Created after the buttons, using the delay passed to the constructor.
      InitializeTimer();

      // init visual style
      var vsService = ServiceManager.GetService<IVisualStyleService>();
      if (vsService != null)
      {
        vsService.StyleChanged += OnStyleChanged;
        // Called once at once so the filter image and error colour are set before any style change
        // arrives.
        OnStyleChanged(vsService, EventArgs.Empty);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing) {
        // While the service manager is unloading, no service is looked up and the unsubscribe is
        // skipped.
        var vsService = ServiceManager.IsUnloading ? null : ServiceManager.TryGetService<IVisualStyleService>();
        if (vsService != null) {
          vsService.StyleChanged -= OnStyleChanged;
        }
        focusTracker.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Public Properties

    public string NullValuePrompt
    {
      get { return edFilter.Properties.NullValuePrompt; }
      set { edFilter.Properties.NullValuePrompt = value; }
    }

    /// <summary>
    /// Gets or sets whether count information shoul be shown.
    /// </summary>
    /// <value>
    /// <b>true</b> if count information should be shown; <b>false</b>, otherwise.
    /// </value>
    public bool ShowCount
    {
      get { return this.showCount; }
      set { this.showCount = value; }
    }

    /// <summary>
    /// Gets or sets whether the filter button should be shown.
    /// </summary>
    /// <value>
    /// <b>true</b> if the filter button should be shown; <b>false</b>, otherwise.
    /// </value>
    public bool ShowImage
    {
      get { return filterImage.Visible; }
      set { filterImage.Visible = value; }
    }

    /// <summary>
    /// Gets the filter text
    /// </summary>
    public string FilterText
    {
      get { return filterText; }
    }

    public bool EditorAutoHeight
    {
      get { return edFilter.Properties.AutoHeight; }
      set { edFilter.Properties.AutoHeight = value; }
    }

    public IDXMenuManager BarManager
    {
      get { return edFilter.MenuManager; }
      set { edFilter.MenuManager = value; }
    }

    public BorderStyles EditorBorderStyle
    {
      get { return edFilter.BorderStyle; }
      set { edFilter.BorderStyle = value; }
    }

    public bool ReadOnly
    {
      get { return edFilter.Properties.ReadOnly; }
      set { edFilter.Properties.ReadOnly = value; }
    }

    public string ToolTip
    {
      get { return edFilter.ToolTip; }
      set { edFilter.ToolTip = value; }
    }

    #endregion

    public void UpdateFilter()
    {
      // Runs the filter immediately, without the timer; a tick already pending still runs it again
      // later.
      DoUpdateFilter();
    }

    /// <summary>
    /// Sets the filter text and activate the control.
    /// </summary>
    /// <param name="text">The text that will set to the filter edit.</param>
    public void SetTextAndActivate(string text)
    {
      edFilter.Select();
      edFilter.Text = text;
      // Places the caret at the end of the new text.
      edFilter.Select(edFilter.Text.Length, 0);
    }

    public void ClearFilter()
    {
      edFilter.Text = string.Empty;
    }

    public void AddButton(EditorButton button)
    {
      edFilter.Properties.Buttons.Add(button);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      if (edFilter != null)
      {
        // With AutoHeight, the control takes the editor's height plus vertical padding; otherwise
        // the editor is stretched to the control's height.
        if (EditorAutoHeight)
          Height = edFilter.Height + Padding.Top + Padding.Bottom;
        else
          edFilter.Height = Height;
        edFilter.Width = Width;
      }
      base.OnSizeChanged(e);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // Applies the sizing rule again when the control becomes visible.
      if (Visible)
        OnSizeChanged(e);
    }

    private void DoUpdateFilter()
    {
      // Each run creates fresh arguments; handlers set the counts on them, and UpdateInfo and
      // UpdateStyle then read those counts.
      args = new ApplyFilterEventArgs(filterText);
      OnApplyFilter(args);
      UpdateInfo(args);
    }

    protected virtual void OnApplyFilter(ApplyFilterEventArgs args)
    {
      ApplyFilter?.Invoke(this, args);
    }

    /// <summary>
    /// Initializes thes internal timer.
    /// </summary>
    private void InitializeTimer()
    {
      timer = new Timer();
      timer.Interval = filterDelay;
      timer.Tick += new EventHandler(TimerTick);
    }

    private void TimerTick(object sender, EventArgs e)
    {
      // Stopping on the first tick makes the timer one-shot, so a pause in typing causes one
      // filter run.
      timer.Enabled = false;
      DoUpdateFilter();
    }

    /// <summary>
    /// Updates info of found items.
    /// </summary>
    private void UpdateInfo(ApplyFilterEventArgs args)
    {
      // Shows a caption only when ShowCount is on, the text is non-empty and the total is above
      // zero; for example, 3 matches of 10 are formatted with QuantitiesOf. An unchanged caption
      // on a visible button skips the update and the caret fix.
      if (ShowCount && !string.IsNullOrEmpty(args.Value) && (args.TotalCount > 0))
      {
        string info = string.Format(GlossaryRes.QuantitiesOf, args.FilteredCount, args.TotalCount);
        if (!infoButton.Visible || !string.Equals(infoButton.Caption, info))
        {
          infoButton.Visible = true;
          infoButton.Caption = string.Format(GlossaryRes.QuantitiesOf, args.FilteredCount, args.TotalCount);
          FixCaret();
        }
      }
      else
        infoButton.Visible = false;

      UpdateStyle();
    }

    /// <summary>
    /// Updates the appearance of the filter enter (erroneous select or correct).
    /// </summary>
    private void UpdateStyle()
    {
      // Tints the box when nothing matched in a non-empty set, e.g. 0 of 10; a total of 0 leaves
      // the default background.
      if (args != null && args.FilteredCount == 0 && args.TotalCount > 0)
      {
        edFilter.Properties.Appearance.Options.UseBackColor = true; 
        edFilter.Properties.Appearance.BackColor = filterErrorColor;
      }
      else
      {
        edFilter.Properties.Appearance.Options.UseBackColor = false;
      }
    }

    private void OnEdFilterButtonClick(object sender, ButtonPressedEventArgs e)
    {
      // The Delete button clears the text and gives focus to the handle the focus tracker returns,
      // but only when that handle is non-zero and the count it reports is below 2. Every other
      // button is passed to ButtonClick with the editor as the sender.
      if (e.Button.Kind == ButtonPredefines.Delete)
      {
        ((ButtonEdit)sender).EditValue = string.Empty;
        // force focus on control
        int count;
        IntPtr hwndLastLoser = focusTracker.GetLastLoser(edFilter.Handle, out count);
        if ((hwndLastLoser != IntPtr.Zero) && (count < 2))
          UnsafeNativeMethods.SetFocus(hwndLastLoser);
      }
      else
        ButtonClick?.Invoke(sender, e);
    }

    private void OnEdFilterEditValueChanging(object sender, ChangingEventArgs e)
    {
      // Turning the timer off and on restarts its interval, so the filter runs only after
      // filterDelay milliseconds with no further edits. NewValue is cast directly to string.
      filterText = (string)e.NewValue;
      timer.Enabled = false;
      timer.Enabled = true;
    }

    private void OnEdFilterEditValueChanged(object sender, EventArgs e)
    {
      // The clear button is visible while there is text; FixCaret runs only when the button first
      // appears.
      if (!string.IsNullOrEmpty(FilterText))
      {
        if (!clearFilterButton.Visible)
        {
          clearFilterButton.Visible = true;
          FixCaret();
        }
      }
      else
        clearFilterButton.Visible = false;
    }

    private void OnEdFilterKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        this.edFilter.Text = string.Empty;
        // Escape clears the text and is consumed so it goes no further.
        e.SuppressKeyPress = true;
        e.Handled = true;
      }
    }

    private void OnEdFilterPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      // Marking Escape as an input key lets it reach KeyDown instead of being handled as a dialog
      // key.
      if (e.KeyCode == Keys.Escape)
        e.IsInputKey = true;
      PreviewFilterKeyDown?.Invoke(this, e);
    }

    private void OnStyleChanged(object sender, EventArgs e)
    {
      var style = (IVisualStyleService)sender;
      // The sender must be the IVisualStyleService; the cast fails for any other sender.
      filterImage.ImageOptions.Image = ServiceManager.Images.GetImage((int)SharedImagesIndex.Filter, SkinColors.AutoColor);
      filterErrorColor = style.IsDark ? FilterTextErrorColorDark : FilterTextErrorColorLight;
      
      UpdateStyle();
    }

    private void FixCaret()
    {
      // Moving a collapsed caret back one place and then returning it sets the caret again at the
      // same position after a button appears or changes; a caret at the start or an active
      // selection is left alone.
      int position = edFilter.SelectionStart;
      if (position > 0 && edFilter.SelectionLength == 0)
      {
        edFilter.Select(position - 1, 0);
        edFilter.Select(position, 0);
      }
    }
  
    private void InitializeComponent()
    {
      this.edFilter = new DevExpress.XtraEditors.ButtonEdit();
      ((System.ComponentModel.ISupportInitialize)(this.edFilter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edFilter.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // edFilter
      // 
      this.edFilter.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      this.edFilter.EnterMoveNextControl = true;
      this.edFilter.Location = new System.Drawing.Point(0, 0);
      this.edFilter.Margin = new Padding(0);
      this.edFilter.Name = "edFilter";
      this.edFilter.Properties.NullValuePromptShowForEmptyValue = true;
      this.edFilter.Size = new System.Drawing.Size(228, 20);
      this.edFilter.TabIndex = 1;
      this.edFilter.ToolTip = "Type filter string here.";
      this.edFilter.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnEdFilterButtonClick);
      this.edFilter.EditValueChanged += new EventHandler(this.OnEdFilterEditValueChanged);
      this.edFilter.EditValueChanging += new ChangingEventHandler(this.OnEdFilterEditValueChanging);
      this.edFilter.KeyDown += new KeyEventHandler(this.OnEdFilterKeyDown);
      this.edFilter.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OnEdFilterPreviewKeyDown);
      // 
      // FilterControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.edFilter);
      this.Name = "FilterControl";
      this.Size = new System.Drawing.Size(266, 24);
      ((System.ComponentModel.ISupportInitialize)(this.edFilter.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edFilter)).EndInit();
      this.ResumeLayout(false);
    }

    private void ReLocalize()
    {
      // Replaces the designer's tooltip with the localized resource text.
      edFilter.ToolTip = ControlsRes.FilterControl_edFilter_ToolTip;
    }
  }
}
