/*
 * A closable information bar: a label shows Text beside an information icon, and the close button
 * raises Closed with the panel as sender. The panel's height follows the auto-sizing table layout
 * that holds the label and button. Background and text colours come from the visual style service
 * when one is available.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Controls {
	/// <summary>
	/// InfoPanel control.
	/// </summary>
	public partial class InfoPanel : ScalableControl {
		/// <summary>
		/// Cached lazily by whichever colour getter first finds the service; until then each getter
		/// looks it up again.
		/// </summary>
		private IVisualStyleService visualStyleService;
		private EventHandler closed;

		/// <summary>
		/// Returns a new instance of the <see cref="InfoPanel"/> class.
		/// </summary>
		public InfoPanel() {
			InitializeComponent();
			// The icon is set only when an image service exists; otherwise the label shows text
			// alone.
			if (ServiceManager.Images != null) {
				lbInfo.Appearance.ImageList = ServiceManager.Images.ImageList;
				lbInfo.Appearance.ImageIndex = ServiceManager.Images.GetImageIndex((int)SvgImageNames.Information, SkinColors.InfoBarBackground);
				lbInfo.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftTop;
			}
			// The layout grows and shrinks with the label's wrapped text, so copying its height
			// keeps the panel as tall as its content.
			tlpLayout.SizeChanged += tlpLayout_SizeChanged;
		}

		#region Properties

		/// <inheritdoc />
		public override string Text {
			get { return lbInfo.Text; }
			set { lbInfo.Text = value; }
		}

		/// <inheritdoc />
		public override Color BackColor {
			// Only the getter is overridden: a value set on BackColor is reported only when no
			// style service can be found.
			get {
				if (visualStyleService == null) {
					visualStyleService = ServiceManager.GetService<IVisualStyleService>();
				}
				if (visualStyleService != null) {
					return visualStyleService.GetColor(SkinColors.InfoBarBackground);
				}
				return base.BackColor;
			}
		}

		/// <inheritdoc />
		public override Color ForeColor {
			get {
				if (visualStyleService == null) {
					visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
				}
				if (visualStyleService != null) {
					return visualStyleService.GetColor(SkinColors.InfoBarForeColor);
				}
				return base.ForeColor;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the current control can be closed.
		/// </summary>
		public bool CanClose {
			// True only while the button is both visible and enabled; the setter changes
			// visibility alone, so a disabled button still reads false after setting true.
			get { return btClose.Visible && btClose.Enabled; }
			set { btClose.Visible = value; }
		}

		#endregion

		#region Handler

		private void btClose_Click(object sender, EventArgs e) {
			OnClosed();
		}

		#endregion Handler

		#region Events

		private void OnClosed() {
			if (closed != null) {
				closed(this, EventArgs.Empty);
			}
		}

		#endregion Events

		private void tlpLayout_SizeChanged(object sender, EventArgs e) {
			Height = tlpLayout.Height;
		}

		/// <summary>
		/// Occurs when the <see cref="InfoPanel"/> instance was closed.
		/// </summary>
		public event EventHandler Closed {
			// Lock-free subscription: if another thread changes the field between the read and the
			// swap, CompareExchange returns the newer value and the loop retries against it.
			add {
				EventHandler eventHandler = closed;
				EventHandler comparand;
				do {
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref closed, value2, comparand);
				}
				while (eventHandler != comparand);
			}
			remove {
				EventHandler eventHandler = closed;
				EventHandler comparand;
				do {
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref closed, value2, comparand);
				}
				while (eventHandler != comparand);
			}
		}

		#region Resources

		/// <inheritdoc />
		protected override void Dispose(bool disposing) {
			// components is the designer container; base disposal then releases the child
			// controls.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Resources
	}
}
