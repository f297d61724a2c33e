using System;

using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;

using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor
{
	/// <summary>
	/// Abstract editor for working with Large OBject fields
	/// </summary>
	public class LobEdit : PopupContainerEdit
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of LobEdit class
		/// </summary>
		public LobEdit()
			: base()
		{
		}
		#endregion

		#region Initializing
		/// <summary>
		/// Gets the repository item instance
		/// </summary>
		new public IRepositoryItemLobEdit Properties
		{
			get { return base.Properties as IRepositoryItemLobEdit; }
		}
		#endregion

		#region Accessing methods
		/// <summary>
		/// A single view is shared by all LobEdit editors; it is reparented into each popup when
		/// opened and detached when closed.
		/// </summary>
		private static Lazy<DataViewerControl> popupView = new Lazy<DataViewerControl>(() =>
		{
			var lobView = new DataViewerControl(false);
			lobView.SetEmbedded(true);
			return lobView;
		});

		/// <summary>
		/// Gets the shared lob view shown in the popup
		/// </summary>
		internal static DataViewerControl PopupView
		{
			get { return popupView.Value; }
		}

        public void ShowEditorForm()
        {
			var dataViewService = ServiceManager.TryGetService<IDataViewService>();
            // TryGetService may return null when no data view service is registered.
            if (dataViewService != null)
                dataViewService.ShowDataViewer();
        }
		#endregion
		#region Base overrides
		/// <summary>
		/// Overriden to customize popup
		/// </summary>
		public override void ShowPopup()
		{
			RepositoryItemLobEdit lobEditItem = (RepositoryItemLobEdit)Properties;

			// The popup control is created once per repository item, at least as wide as the
			// editor.
			if (lobEditItem.PopupControl == null)
			{
				lobEditItem.PopupControl = new PopupContainerControl();
				// set up popup
				Size controlSize = lobEditItem.PopupControl.ClientSize;
				controlSize.Width = Math.Max(controlSize.Width, ClientSize.Width);
				lobEditItem.PopupControl.ClientSize = controlSize;
			}

			PopupView.Parent = lobEditItem.PopupControl;// popup control;
			PopupView.Dock = DockStyle.Fill;

			ILobData lob = Properties.DefaultLobData;
			// A fresh Initialize clears the modified flag, so only changes made in this popup
			// count when it closes.
			lob.Initialize(EditValue);

			// init
			PopupView.BeginEdit(lob, null, lobEditItem.ReadOnly);
			// The handlers are removed in OnPopupClosed; otherwise the shared view would keep
			// calling editors that are already closed.
			PopupView.ApplyPressed += OnPopupSaved;
			PopupView.CancelPressed += OnPopupCanceled;

			Size size = PopupView.Parent.Size;
			PopupView.Parent.Size = lobEditItem.OnQueryPopupSize(size);

			((IKeyboardProcessor)ServiceManager.GetService<IShortcutManager>()).ExternalTarget = PopupView;
			base.ShowPopup();
		}

		/// <summary>
		/// Determines whether the editor specific popup can be shown at the moment - wraps CanShowPopup member
		/// </summary>
		protected override bool CanShowPopup
		{
			get { return base.CanShowPopup; }
		}

		private void OnPopupCanceled(object sender, DataViewerControl.HandledEventArgs e)
		{
			e.Handled = true;
			this.DoClosePopup(PopupCloseMode.Cancel);
		}

		private void OnPopupSaved(object sender, DataViewerControl.HandledEventArgs e)
		{
			e.Handled = true;

			// Changes are applied before validation, and the popup stays open while data cannot be
			// stored in the chosen charset.
			PopupView.ApplyChanges();
			if (PopupView.ContainsInvalidData)
			{
				ServiceManager.Messages.ShowError(PopupView, DataEditorSR.ErrorInvalidData);
				return;
			}

			this.DoClosePopup(PopupCloseMode.Normal);
		}

		/// <summary>
		/// Releases the popup view and applies its changes
		/// </summary>
		protected override void OnPopupClosed(PopupCloseMode closeMode)
		{
			((IKeyboardProcessor)ServiceManager.GetService<IShortcutManager>()).ExternalTarget = null;
			
			// save the last set-up popup size
			var pc = (RepositoryItemLobEdit)Properties;
			// The size is read before Parent is cleared further down.
			pc.OnPopupCloseSize(PopupView.Parent.Size);

			PopupView.ApplyPressed -= OnPopupSaved;
			PopupView.CancelPressed -= OnPopupCanceled;

			// EndEdit is called even on cancel, passing false so edits are thrown away.
			ILobData lob = PopupView.EndEdit(closeMode != PopupCloseMode.Cancel);
			
			// EditValue is written only for a modified, non-cancelled lob, so the cell is not
			// marked dirty without a change.
			if (lob.Modified && closeMode != PopupCloseMode.Cancel)
				EditValue = lob.Value;
			
			// Detaching the view lets the next editor's popup take it.
			PopupView.Parent = null;
			
			base.OnPopupClosed(closeMode);
		}

		/// <summary>
		/// Handles the mouse-click event over the editor`s buttons
		/// </summary>
		/// <param name="buttonInfo">Editor button object info args</param>
		protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			// The Right-kind button opens the separate data viewer instead of the popup.
			if (buttonInfo.Button.Kind == ButtonPredefines.Right)
			{
				ShowEditorForm();
				return;
			}
			base.OnClickButton(buttonInfo);
		}

		/// <summary>
		/// Provides shortcuts handling
		/// </summary>
		/// <param name="e">Key event args</param>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2)
			{
				ShowPopup();
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Does nothing. Avoids errors during in-place editing, when in-place editor is actually a LobEdit container
		/// </summary>
		protected override void UpdateMaskBoxProperties(bool always)
		{
			// The container editor may have no mask box, and the base method would fail without
			// one.
			if (MaskBox == null)
				return;
			
			base.UpdateMaskBoxProperties(always);
		}
		#endregion
	}
}
