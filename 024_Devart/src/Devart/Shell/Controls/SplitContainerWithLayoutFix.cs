using System;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Container with layout fix. Always - and this is a bug from Microsoft - always uses SplitterWidth to calculate
	/// splitter size even if it is located vertically.
	/// </summary>
	public class SplitContainerWithLayoutFix : SplitContainer
	{
        /// <summary>
        /// Before the base resize, when the minimum sizes plus splitter width no longer fit, panels
        /// are stretched across the other dimension so they still fill the control.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (Orientation == Orientation.Vertical)
                if (Panel1MinSize + SplitterWidth + Panel2MinSize >= this.ClientSize.Width)
                    Panel1.Height = Panel2.Height = this.ClientSize.Height;
            if (Orientation == Orientation.Horizontal)
                if (Panel1MinSize + SplitterWidth + Panel2MinSize >= this.ClientSize.Height)
                    Panel1.Width = Panel2.Width = this.ClientSize.Width;
            base.OnResize(e);
        }
    }
}
