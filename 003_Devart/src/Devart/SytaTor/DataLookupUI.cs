/*
 * Shows a grid lookup's dropdown as a popup form with OK and Cancel buttons and a label under the
 * grid naming the referenced table, and lets that popup act as the active large-object data
 * source. While the popup is visible it registers itself with the data view service and reports
 * every focused row or column change as a LobDataChanged event. When hidden it raises Dismiss,
 * drops those handlers and may hand the active source back to the hosting control. Closing tells
 * the service to release this provider, then raises PopupClosed. A small view-info class turns off
 * the top size bar.
 */
#region Using directives


using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.Shell;

#endregion

namespace Devart.SytaTor {
  class DataPopupGridLookUpEditForm : PopupGridLookUpEditForm, ILobDataProvider {
    LabelControl label;

    internal event EventHandler PopupClosed;
    public event EventHandler<EventArgs> Dismiss;
    public event EventHandler<LobDataChangedEventArgs> LobDataChanged;

    /// <summary>
    /// Yields null when there is no grid or no focused column; otherwise the grid, which must be a
    /// DataGridControl, supplies the value.
    /// </summary>
    ILobData ILobDataProvider.CurrentLobData {
      get {
        if (Grid == null)
          return null;

        ColumnView columnView = Grid.FocusedView as ColumnView;
        if (columnView == null || columnView.FocusedColumn == null)
          return null;

        return ((DataGridControl)Grid).CurrentLobValue;
      }
    }

    public DataPopupGridLookUpEditForm(GridLookUpEdit ownerEdit)
      : base(ownerEdit) {
      this.fShowOkButton = true;
      this.fCloseButtonStyle = BlobCloseButtonStyle.Caption;
      this.OkButton.Text = GlossaryRes.OkButton;
      this.CloseButton.Text = GlossaryRes.CancelButtonText;
      this.View.OptionsBehavior.AllowIncrementalSearch = true;

      label = new LabelControl();
      // The cast throws unless the editor's properties are a RepositoryItemDataGridLookup. Text
      // and tooltip share one value, so text cut off by AutoEllipsis can still be read in the
      // tooltip.
      var lookup = (RepositoryItemDataGridLookup)Properties;
      label.Text = label.ToolTip = lookup.Constraint.RefTableInfo;
      label.AutoEllipsis = true;
      label.Appearance.Image = ServiceManager.Images.GetImage(1009);
      label.Appearance.ImageAlign = ContentAlignment.MiddleLeft;
      label.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      label.Appearance.TextOptions.VAlignment = VertAlignment.Center;
      label.ImageAlignToText = ImageAlignToText.LeftCenter;
      label.AutoSizeMode = LabelAutoSizeMode.Horizontal;

      Controls.Add(label);
    }

    protected override void Dispose(bool disposing) {
      DataGridLookup owner = OwnerEdit as DataGridLookup;
      // Disposing a form disposes its child controls, so the owner's wait control is detached
      // first, and only when this form currently hosts it.
      if (owner != null && owner.waitControl != null && owner.waitControl.Parent == this)
        Controls.Remove(owner.waitControl);

      base.Dispose(disposing);
    }

    public override bool AllowMouseClick(Control control, Point mousePosition) {
      return true;
    }

    protected override void ClosePopup(PopupCloseMode closeMode) {
      // The base close runs first, then listeners are notified, then the form itself is closed.
      base.ClosePopup(closeMode);
      OnPopupClosed();
      this.Close();
    }


    protected override bool AllowGridKeys {
      get { return true; }
    }

    protected override void UpdateControlPositionsCore() {
      base.UpdateControlPositionsCore();

      label.Left = 8;
      // Keeps 8 pixel margins: with OkButton.Left at 200 the label spans 8 to 192, a width of 184,
      // filling the strip below the grid.
      label.Width = OkButton.Left - label.Left - 8;
      label.Top = Grid.Bottom;
      label.Height = ClientSize.Height - Grid.Bottom;
    }

    protected override void SetupButtons() {
      base.SetupButtons();
      // Set again after the base setup so the buttons keep caption style.
      this.fCloseButtonStyle = BlobCloseButtonStyle.Caption;
    }

    protected override PopupBaseFormViewInfo CreateViewInfo() {
      return new DataLookupFormViewInfo(this);
    }

    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);
      IDataViewService viewService = ServiceManager.TryGetService<IDataViewService>();
      if (Visible) {
        // Row and column moves share one handler, and removing it on hide stops handlers piling up
        // over repeated shows.
        this.View.FocusedColumnChanged += FocusedColumnChanged;
        this.View.FocusedRowChanged += FocusedColumnChanged;

        if (viewService != null) {
          viewService.ActiveLobDataControl = this;
        }
      }
      else {
        OnDismiss();

        this.View.FocusedColumnChanged -= FocusedColumnChanged;
        this.View.FocusedRowChanged -= FocusedColumnChanged;

        // Control goes back only when the owner's parent holds focus; the grandparent becomes null
        // if it is not a provider.
        if (viewService != null && OwnerEdit.Parent != null && OwnerEdit.Parent.ContainsFocus) {
          viewService.ActiveLobDataControl = OwnerEdit.Parent.Parent as ILobDataProvider;
        }
      }
    }

    void OnPopupClosed() {
      ServiceManager.GetService<IDataViewService>().CloseLobProvider(this);

      if (PopupClosed != null)
        PopupClosed(this, EventArgs.Empty);
    }

    private void FocusedColumnChanged(object sender, EventArgs e) {
      OnLobDataChanged();
    }

    void OnDismiss() {
      if (Dismiss != null)
        Dismiss(this, EventArgs.Empty);
    }

    void OnLobDataChanged() {
      if (LobDataChanged != null)
        LobDataChanged(this, new LobDataChangedEventArgs(false));
    }
  }


  #region FormViewInfo
  internal class DataLookupFormViewInfo : CustomBlobPopupFormViewInfo {
    public DataLookupFormViewInfo(PopupBaseForm form)
      : base(form) {
    }
    /// <summary>
    /// The getter always reports no top size bar; the setter still stores into the base.
    /// </summary>
    public override bool IsTopSizeBar {
      get {
        return false;
      }
      set {
        base.IsTopSizeBar = value;
      }
    }
  }
  #endregion
}
