/*
 * Adds a refresh mode to a combo box with an active item. Pressing that item saves the previous
 * selection, raises StartRefresh and shows a spinner with a wait message over the text area. A 100
 * ms timer polls the IsRefreshing handler. When it reports false, the spinner is hidden, the saved
 * selection restored and polling stops. While refreshing, the first button becomes a delete button
 * and any button press cancels instead. The repository item skips object initialization during a
 * refresh.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;

namespace Devart.Shell.Controls {
  public class RefreshableComboBoxWithActiveItem : ComboBoxWithActiveItem {

    /// <summary>
    /// Links the editor, its repository item, the image combo view info that shows text beside
    /// images, and the painter under one name.
    /// </summary>
    public static EditorClassInfo RefreshableComboBoxClassInfo = new EditorClassInfo(
      "RefreshableComboBoxWithActiveItem", // Name
      typeof(RefreshableComboBoxWithActiveItem), 
      typeof(RepositoryItemRefreshableComboBoxWithActiveItem),
      typeof(ImageComboBoxEditViewInfoEx), 
      new ImageComboBoxEditPainter(), 
      false, 
      EditImageIndexes.ComboBoxEdit, // Default editor image index (used in design-time)
      typeof(DevExpress.Accessibility.ComboBoxEditAccessible));

    private LoadingCircle loadingCircle;
    private LabelControl labelTextMask;
    private Timer timerTimeout;
    private object FOldValue;
    private bool FInRefresh;

    public RefreshableComboBoxWithActiveItem(string waitMessage) {
      loadingCircle = new LoadingCircle();
      loadingCircle.BackColor = this.BackColor;
      loadingCircle.NumberSpoke = 10;
      loadingCircle.InnerCircleRadius = 3;
      loadingCircle.RotationSpeed = 50;
      loadingCircle.SpokeThickness = 1;
      loadingCircle.Active = false;
      loadingCircle.Visible = false;
      this.Controls.Add(loadingCircle);

      labelTextMask = new LabelControl();
      labelTextMask.AutoSizeMode = LabelAutoSizeMode.Vertical;
      labelTextMask.BackColor = this.BackColor;
      labelTextMask.Visible = false;
      labelTextMask.Text = waitMessage;
      this.Controls.Add(labelTextMask);

      // The timer starts with the control, so a refresh begun elsewhere is picked up and shown on
      // the next tick.
      timerTimeout = new Timer();
      timerTimeout.Interval = 100;
      timerTimeout.Tick += this.TimerTimeoutTick;
      timerTimeout.Start();
    }

    internal void ToogleLoadingAnimation(bool itEnabled) {
      // Layout runs only when entering refresh, since the flag is tested here and set only at the
      // end. Example: a 200×16 mask box at (3, 3) gives a 16×16 spinner there with outer radius 8,
      // and a 184×16 label at (19, 3).
      if(itEnabled && !IsInRefresh) {
        SelectedText = string.Empty;
        this.EditValue = string.Empty;
        loadingCircle.Size = new Size(ViewInfo.MaskBoxRect.Height, ViewInfo.MaskBoxRect.Height);
        loadingCircle.Location = new Point(ViewInfo.MaskBoxRect.Left, ViewInfo.MaskBoxRect.Top); // Can not use DockStyle because in Form OnCreateControl this.MaskBox=null
        loadingCircle.OuterCircleRadius = loadingCircle.Height / 2;
        loadingCircle.BringToFront();
        labelTextMask.Size = new Size(ViewInfo.MaskBoxRect.Width - loadingCircle.Width, ViewInfo.MaskBoxRect.Height);
        labelTextMask.Location = new Point(loadingCircle.Left+loadingCircle.Width, ViewInfo.MaskBoxRect.Top);
        labelTextMask.BringToFront();
      }
      Properties.Buttons[0].Kind = itEnabled ? ButtonPredefines.Delete : ButtonPredefines.DropDown;
      loadingCircle.Visible = loadingCircle.Active = itEnabled;
      labelTextMask.Visible = itEnabled;
      FInRefresh = itEnabled;
    }

    internal bool IsInRefresh {
      // True only between ToogleLoadingAnimation(true) and ToogleLoadingAnimation(false), because
      // it reads the flag that ToogleLoadingAnimation sets.
      get { return FInRefresh; }
    }

    protected override EditorClassInfo EditorClassInfo {
      get { return RefreshableComboBoxClassInfo; }
    }

    public event Func<bool> IsRefreshing;
    public event EventHandler<EventArgs> StartRefresh;
    public event EventHandler<EventArgs> Canceled;

    protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo) {
      if(this.IsInRefresh) {
        this.OnCancel();
        return;
      }
      base.OnPressButton(buttonInfo);
    }

    protected virtual void OnCancel() {
      if(!this.IsInRefresh) return;
      timerTimeout.Stop();
      if(this.IsInRefresh) {
        this.ToogleLoadingAnimation(false);
        if(FOldValue != null) {
          this.SelectedItem = FOldValue;
          FOldValue = null;
        }
      }
      // Canceled is raised only if an IsRefreshing handler still reports work in progress; with
      // several handlers, the last one's result decides.
      if(this.IsRefreshing != null && this.IsRefreshing()) {
        if(Canceled != null) {
          Canceled(this, EventArgs.Empty);
        }
      }
    }

    protected virtual void OnStartRefresh() {
      if(StartRefresh != null) {
        StartRefresh(this, EventArgs.Empty);
      }
    }

    protected override void OnActiveItemPressed(object oldValue) {
      base.OnActiveItemPressed(oldValue);
      // The previous value is saved before the animation starts, so cancel or completion can
      // restore it.
      FOldValue = oldValue;
      this.ToogleLoadingAnimation(true);
      this.OnStartRefresh();
      timerTimeout.Start(); // Can be already stoped
    }

    private void TimerTimeoutTick(object sender, EventArgs e) {
      // With no IsRefreshing handler, the timer keeps ticking without changing anything.
      if(this.IsRefreshing == null) return;
      if(IsRefreshing()) {
        if(!this.IsInRefresh) {
          this.ToogleLoadingAnimation(true);
        }
      } else {
        if(this.IsInRefresh) {
          this.ToogleLoadingAnimation(false);
          if(FOldValue != null) {
            this.SelectedItem = FOldValue;
            FOldValue = null;
          }
        }
        // Polling stops once refreshing ends, whether or not the animation was shown.
        timerTimeout.Stop();
      }
    }
  }

  public class RepositoryItemRefreshableComboBoxWithActiveItem : RepositoryItemComboBoxWithActiveItem {

    protected override EditorClassInfo EditorClassInfo {
      get { return RefreshableComboBoxWithActiveItem.RefreshableComboBoxClassInfo; }
    }

    protected override bool InitializeObjectsInternal() {
      RefreshableComboBoxWithActiveItem edit = this.OwnerEdit as RefreshableComboBoxWithActiveItem;
      // During a refresh, base initialization is skipped and false is returned; an item not owned
      // by this editor initializes normally.
      return (edit == null || !edit.IsInRefresh) && base.InitializeObjectsInternal();
    }
  }
}
