/*
 * A grid lookup popup with OK and Cancel buttons and a caption label under the grid, which also
 * serves large-object data to the data view service through ILobDataProvider. While it is visible
 * it turns focused row and column changes into LobDataChanged events and is the service's active
 * provider. When it is hidden it raises Dismiss and unhooks those handlers. If focus is still
 * inside the editor's parent, the active provider passes to that parent's parent. Closing tells
 * the service to close this provider, then raises PopupClosing. The view-info class turns off the
 * top size bar.
 */
namespace Devart.SytaTor
{
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Popup;
	using Devart.SytaTor;
	using Devart.Shell;
	using System;
	using System.Windows.Forms;

	internal class LookUpPopupForm: DevExpress.XtraEditors.Popup.PopupGridLookUpEditForm, Devart.SytaTor.ILobDataProvider
	{
		private LabelControl captionLabel;

		public LookUpPopupForm(DevExpress.XtraEditors.GridLookUpEdit ownerEdit)
			:base(ownerEdit)
		{
			// Shows the OK button and draws the close button as a caption-style button, so the
			// popup has an explicit OK/Cancel pair.
			this.fShowOkButton = true;
			this.fCloseButtonStyle = DevExpress.XtraEditors.Popup.BlobCloseButtonStyle.Caption;
			this.OkButton.Text = GlossaryRes.OkButton;
			this.CloseButton.Text = GlossaryRes.CancelButtonText;
			this.View.OptionsBehavior.AllowIncrementalSearch = true;
			this.captionLabel = new LabelControl();
			// Direct cast: an owner whose Properties is not l2A makes construction throw
			// InvalidCastException. The label's text and tooltip get the same string, so text cut
			// off by AutoEllipsis can still be read in full.
			l2A name = (l2A) this.Properties;
			this.captionLabel.Text = this.captionLabel.ToolTip = name.u2f().JFB();
			this.captionLabel.AutoEllipsis = true;
			this.captionLabel.Appearance.Image = ServiceManager.Images.GetImage(1009);
			this.captionLabel.Appearance.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.captionLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.captionLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.captionLabel.ImageAlignToText = ImageAlignToText.LeftCenter;
			this.captionLabel.AutoSizeMode = LabelAutoSizeMode.None;
			this.Controls.Add(this.captionLabel);
		}

		protected override void Dispose(bool disposing)
		{
			DataLookUpEdit name = this.OwnerEdit as DataLookUpEdit;
			// The wait indicator belongs to the owner editor and may be parented here for a while;
			// it is detached first so disposing this form's child controls does not dispose it
			// too.
			if (name != null && name.WaitIndicator != null && name.WaitIndicator.Parent == this)
			{
				this.Controls.Remove(name.WaitIndicator);
			}
			base.Dispose(disposing);
		}

		public override bool AllowMouseClick(Control control, System.Drawing.Point mousePosition)
		{
			// Every click is accepted, whatever the control or position.
			return true;
		}

		protected override void ClosePopup(DevExpress.XtraEditors.PopupCloseMode closeMode)
		{
			// Order matters: the base closes the popup, then listeners and the service are told,
			// and only then is the form itself closed.
			base.ClosePopup(closeMode);
			this.OnPopupClosing();
			base.Close();
		}

		protected override bool AllowGridKeys
		{
			get
			{
				return true;
			}
		}

		protected override void UpdateControlPositionsCore()
		{
			base.UpdateControlPositionsCore();
			this.captionLabel.Left = 8;
			// The label spans from 8px to 8px short of the OK button; with OkButton.Left = 200 its
			// width is 200 - 8 - 8 = 184.
			this.captionLabel.Width = this.OkButton.Left - this.captionLabel.Left - 8;
			this.captionLabel.Top = this.Grid.Bottom;
			// Fills the strip between the grid's bottom edge and the bottom of the client area.
			this.captionLabel.Height = base.ClientSize.Height - this.Grid.Bottom;
		}

		protected override void SetupButtons()
		{
			base.SetupButtons();
			// Sets the Caption style again after the base setup runs, so it also holds whenever
			// the buttons are set up again.
			this.fCloseButtonStyle = DevExpress.XtraEditors.Popup.BlobCloseButtonStyle.Caption;
		}

		protected override DevExpress.XtraEditors.Popup.PopupBaseFormViewInfo CreateViewInfo()
		{
			return new LookUpPopupFormViewInfo(this);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			IDataViewService name = ServiceManager.TryGetService<IDataViewService>();
			if (base.Visible)
			{
				// Handlers are added on show and removed on hide, which keeps them from piling up
				// over repeated openings. Removal with a new delegate works because delegates
				// compare by target and method.
				this.View.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.OnFocusChanged);
				this.View.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.OnFocusChanged);
				if (name != null)
				{
					name.ActiveLobDataControl = this;
				}
				return;
			}
			this.RaiseDismiss();
			this.View.FocusedColumnChanged -= new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.OnFocusChanged);
			this.View.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.OnFocusChanged);
			// The active provider is handed back only when focus is still within the owner's
			// parent. Otherwise the service's current provider is left as it is.
			if (this.OwnerEdit.Parent != null && this.OwnerEdit.Parent.ContainsFocus && name != null)
			{
				name.ActiveLobDataControl = this.OwnerEdit.Parent.Parent as ILobDataProvider;
			}
		}

		private void OnPopupClosing()
		{
			ServiceManager.GetService<IDataViewService>().CloseLobProvider(this);
			if (this.PopupClosing != null)
			{
				this.PopupClosing(this, EventArgs.Empty);
			}
		}

		internal event EventHandler PopupClosing;

		public event EventHandler<EventArgs> Dismiss;

		public event EventHandler<Devart.SytaTor.LobDataChangedEventArgs> LobDataChanged;

		private void OnFocusChanged(object sender, EventArgs e)
		{
			this.RaiseLobDataChanged();
		}

		private void RaiseDismiss()
		{
			if (this.Dismiss != null)
			{
				this.Dismiss(this, EventArgs.Empty);
			}
		}

		private void RaiseLobDataChanged()
		{
			if (this.LobDataChanged != null)
			{
				this.LobDataChanged(this, new LobDataChangedEventArgs(false));
			}
		}

		Devart.SytaTor.ILobData Devart.SytaTor.ILobDataProvider.CurrentLobData
        {
			get
            {
				if (this.Grid == null)
				{
					return null;
				}
				// Without a grid, a focused column view or a focused column, there is no current
				// value and null is returned.
				DevExpress.XtraGrid.Views.Base.ColumnView name = this.Grid.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView;
				if (name == null || name.FocusedColumn == null)
				{
					return null;
				}
				return ((DataGridControl) this.Grid).CurrentLobValue;
			}
		}
	}

	internal class LookUpPopupFormViewInfo: DevExpress.XtraEditors.Popup.CustomBlobPopupFormViewInfo
	{
		public LookUpPopupFormViewInfo(DevExpress.XtraEditors.Popup.PopupBaseForm form)
			:base(form)
		{
		}

		/// <summary>
		/// Always false, so no size bar is drawn at the top. The setter still passes the value to
		/// the base, but the getter ignores it.
		/// </summary>
		public override bool IsTopSizeBar
		{
			get
			{
				return false;
			}
			set
			{
				base.IsTopSizeBar = value;
			}
		}
	}
}
