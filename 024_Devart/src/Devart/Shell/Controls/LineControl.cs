using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// A user interface item that performs a trivial task of displaying the line.
	/// </summary>
	public class LineControl : LabelControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LineControl"/> class
		/// </summary>
		public LineControl()
		{
			AutoSizeMode = LabelAutoSizeMode.None;
			LineStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			LineLocation = LineLocation.Center;
			LineVisible = true;
			TabStop = false;
		}

		/// <summary>
		/// Creates the view-info object associated with this object.
		/// </summary>
		/// <returns>The view-info object that draws the line.</returns>
		protected override BaseStyleControlViewInfo CreateViewInfo()
		{
			return new LabelLine(this);
		}

		private class LabelLine : LabelControlViewInfo
		{
			public LabelLine(BaseStyleControl Owner) : base(Owner)
			{
			}

			protected override void CalcContentRect(System.Drawing.Rectangle r)
			{
				base.CalcContentRect(r);
				// Only horizontal lines at the default or centre position are drawn through the
				// middle.
				if (OwnerControl.LineLocation == LineLocation.Default ||
					OwnerControl.LineLocation == LineLocation.Center)
				{
					if (OwnerControl.LineOrientation != LabelLineOrientation.Vertical)
					{
						CalcCenterLineRect();
						// Copies the new line points into the paint arguments, since
						// CalcContentRect runs after they were built.
						LabelInfoArgs.Assign(this);
					}
				}
			}

			private void CalcCenterLineRect()
			{
				// The line is drawn at half the control height, so a 20-pixel control draws it at
				// y = 10.
				int index = OwnerControl.Height / 2;
				this.Line1[0] = new System.Drawing.Point(this.PaddedRect.Left, index);
				// With no text, one line runs the full padded width and the second segment is
				// emptied.
				if (EmptyLabel)
				{
					this.Line1[1] = new System.Drawing.Point(this.PaddedRect.Right, index);
					this.Line2[0] = this.Line2[1] = System.Drawing.Point.Empty;
				}
				else
				{
					this.Line1[1] = new System.Drawing.Point(this.Line1[1].X, index);
					this.Line2[0] = new System.Drawing.Point(this.Line2[0].X, index);
					this.Line2[1] = new System.Drawing.Point(this.Line2[1].X, index);
				}
			}
		}
	}
}
