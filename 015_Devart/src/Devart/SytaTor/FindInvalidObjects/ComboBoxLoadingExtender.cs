/*
 * Overlays a spinning loading circle and an "opening connection" label on a DevExpress combo box
 * while it is busy, and keeps the box from being used until loading ends. The constructor adds
 * both overlays hidden. ShowLoading sizes them to the editor's text area, saves the null-value
 * prompt, cancels popups and disables the action button, and HideLoading undoes those changes.
 * Calls are meant to pair, ShowLoading then HideLoading, because the prompt HideLoading restores
 * is the one ShowLoading saved.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Devart.SytaTor;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.FindInvalidObjects
{
	class ComboBoxLoadingExtender
	{
		private LoadingCircle loadingCircle;
		private LabelControl label;
		/// <summary>
		/// Prompt text saved by ShowLoading and cleared in the editor while loading, so it does not
		/// show under the label; HideLoading puts it back.
		/// </summary>
		private string nullValuePrompt;

		private ComboBoxAccessor accessor;

		public ComboBoxLoadingExtender(ComboBoxEdit comboBoxUp)
		{
			Accessor = new ComboBoxAccessor(comboBoxUp);

			loadingCircle = new LoadingCircle();
			loadingCircle.BackColor = comboBoxUp.BackColor;
			loadingCircle.NumberSpoke = 30;
			loadingCircle.InnerCircleRadius = WinUtils.Scale(3);
			loadingCircle.RotationSpeed = 50;
			loadingCircle.SpokeThickness = WinUtils.Scale(1);
			loadingCircle.Active = false;
			loadingCircle.Visible = false;
			// Both overlays are children of the combo box, so the locations set in ShowLoading are
			// in its client coordinates.
			comboBoxUp.Controls.Add(loadingCircle);

			label = new LabelControl();
			label.AutoSizeMode = LabelAutoSizeMode.None;
			label.Appearance.TextOptions.VAlignment = VertAlignment.Top;
			label.Padding = new Padding(4, 0, 0, 0);
			label.BackColor = comboBoxUp.BackColor;
			label.Enabled = false;
			label.Visible = false;
			label.Text = DbStringsRes.OpeningConnection;
			comboBoxUp.Controls.Add(label);
		}

		private ComboBoxAccessor Accessor
		{
			get { return accessor; }
			set { accessor = value; }
		}

		public void ShowLoading()
		{
			ButtonEditViewInfo viewInfo = Accessor.ViewInfo;

			// Sizes come from the editor's mask box rectangle: with a height of 20 the circle is
			// 19 by 19, sits one pixel below the top, and gets an outer radius of 19 / 2 - 1 = 8
			// by integer division.
			loadingCircle.Size = new Size(viewInfo.MaskBoxRect.Height - 1, viewInfo.MaskBoxRect.Height - 1);
			loadingCircle.Location = new Point(viewInfo.MaskBoxRect.Left, viewInfo.MaskBoxRect.Top + 1);
			loadingCircle.OuterCircleRadius = loadingCircle.Height / 2 - 1;

			// The label fills the rest of the text area to the right of the circle, so a width of
			// 120 with a 19-pixel circle leaves it 101 wide.
			label.Size = new Size(viewInfo.MaskBoxRect.Width - loadingCircle.Width, viewInfo.MaskBoxRect.Height);
			label.Location = new Point(loadingCircle.Left + loadingCircle.Width, viewInfo.MaskBoxRect.Top);

			nullValuePrompt = Accessor.Properties.NullValuePrompt;

			// BeginUpdate and EndUpdate group the property changes so the editor applies them
			// together.
			Accessor.Properties.BeginUpdate();
			Accessor.Properties.QueryPopUp += OnQueryPopUp;
			Accessor.Properties.Buttons[Accessor.Properties.ActionButtonIndex].Enabled = false;
			Accessor.Properties.NullValuePrompt = null;
			Accessor.Properties.EndUpdate();

			loadingCircle.Visible = loadingCircle.Active = label.Visible = true;
		}

		public void HideLoading()
		{
			Accessor.Properties.BeginUpdate();
			Accessor.Properties.Buttons[Accessor.Properties.ActionButtonIndex].Enabled = true;
			Accessor.Properties.NullValuePrompt = nullValuePrompt;
			Accessor.Properties.QueryPopUp -= OnQueryPopUp;
			Accessor.Properties.EndUpdate();

			loadingCircle.Visible = loadingCircle.Active = label.Visible = false;
		}

		private void OnQueryPopUp(object sender, CancelEventArgs e)
		{
			// Cancelling QueryPopUp keeps the drop-down list closed for as long as this handler is
			// attached, from ShowLoading to HideLoading.
			e.Cancel = true;
		}

		private class ComboBoxAccessor
		{
			private ComboBoxEdit comboBox;

			public ComboBoxAccessor(ComboBoxEdit comboBoxUp)
			{
				ComboBox = comboBoxUp;
			}

			public ButtonEditViewInfo ViewInfo
			{
				// The view info is fetched by member name through Accessor.Get, so this relies on
				// the editor having a member called EditViewInfo.
				get { return Devart.Shell.Common.Utils.Accessor.Get<ButtonEditViewInfo>(ComboBox, "EditViewInfo"); }
			}

			public RepositoryItemComboBox Properties
			{
				get { return ComboBox.Properties; }
			}

			private ComboBoxEdit ComboBox
			{
				get { return comboBox; }
				set { comboBox = value; }
			}
		}
	}
}
