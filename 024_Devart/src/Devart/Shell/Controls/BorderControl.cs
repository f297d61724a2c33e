using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell.Common;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Represents a control filled with the border color of the current visual style.
	/// </summary>
	public class BorderControl : ScalableControl
	{

		/// <summary>
		/// Initializes a new instance of <see cref="BorderControl"/>
		/// </summary>
		public BorderControl()
		{
			TabStop = false;
			IVisualStyleService vss = ServiceManager.TryGetService<IVisualStyleService>();
			if (vss != null)
			{
				vss.StyleChanged += VisualStyleServiceOnStyleChanged;
				VisualStyleServiceOnStyleChanged(vss, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="BorderControl"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			IVisualStyleService vss = ServiceManager.TryGetService<IVisualStyleService>();
			if (vss != null)
				vss.StyleChanged -= VisualStyleServiceOnStyleChanged;
		}
		private void VisualStyleServiceOnStyleChanged(object sender, EventArgs e)
		{
			BackColor = ((IVisualStyleService)sender).GetColor(SkinColors.Border);
		}
	}
}
