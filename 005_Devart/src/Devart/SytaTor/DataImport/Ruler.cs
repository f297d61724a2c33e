/*
 * Draws a horizontal character ruler above a text preview. Each paint fills a vertical gradient,
 * draws a baseline with a tick per character cell (taller and numbered every tenth character),
 * then draws a small triangle for each visible marker in the owner's Markers list. Pixel positions
 * come from ScaleMetrics, which must be set before the first paint, and from a scroll offset
 * counted in whole characters. Colours come from the DevExpress skin or system colours and are
 * recomputed when the shell's visual style service raises StyleChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace Devart.SytaTor.DataImport
{
	#region Ruler

	/// <summary>
	/// Implements a horizontal ruler for TextPreviewControl.
	/// </summary>
	internal class Ruler : ScrollableControl
	{
		private Color backColor;
		private Color secondBackColor;
		private Color textColor;
		private Color penColor;
		private TextPreviewControl owner;

		/// <summary>
		/// Width is pixels per character and Height is the label height; painting throws while this
		/// is empty.
		/// </summary>
		Size scaleMetrics = Size.Empty;
		int maxLength;

		Bitmap buffer;

		/// <summary>
		/// Initialize a new instance.
		/// </summary>
		/// <param name="owner"></param>
		public Ruler(TextPreviewControl owner)
		{
			this.owner = owner;

			this.DoubleBuffered = true;

			TabStop = false;

			Devart.Shell.IVisualStyleService visualStyleService = Devart.Shell.ServiceManager.TryGetService<Devart.Shell.IVisualStyleService>();
			if (visualStyleService != null)
				visualStyleService.StyleChanged += StyleChanged;

			SetColors();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribing keeps the service's event from holding a reference to this
				// disposed control.
				Devart.Shell.IVisualStyleService visualStyleService = Devart.Shell.ServiceManager.TryGetService<Devart.Shell.IVisualStyleService>();
				if (visualStyleService != null)
					visualStyleService.StyleChanged -= StyleChanged;

				if (this.owner != null)
					this.owner = null;

				if (buffer != null)
				{
					buffer.Dispose();
					buffer = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets or sets a maximum length of data.
		/// </summary>
		public int MaxLength
		{
			get { return maxLength; }
			set
			{
				// Repaints only when the value changes.
				if (this.maxLength != value)
				{
					this.maxLength = value;
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Gets and sets ScaleMetrics.
		/// </summary>
		public Size ScaleMetrics
		{
			get { return scaleMetrics; }
			set { this.scaleMetrics = value; }
		}

		/// <summary>
		/// Raises a Paint event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (scaleMetrics.IsEmpty)
				throw new InvalidOperationException("scaleMetrics not initalized.");

			base.OnPaint(e);

			GraphicsCache cache = new DevExpress.Utils.Drawing.GraphicsCache(e.Graphics);

			DrawBackground(cache, ClientRectangle);

			DrawLines(cache, ClientRectangle);

			DrawMarkers(cache, owner.Markers);
		}

		/// <summary>
		/// Draw markers
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="markers"></param>
		void DrawMarkers(GraphicsCache cache, List<Marker> markers)
		{
			int sx = scaleMetrics.Width;
			// ScrollX is negated and rounded toward zero to a whole multiple of the character
			// width.
			int scrollx = -ScrollX / sx * sx;

			Pen markerPen = (Pen)System.Drawing.SystemPens.ControlText.Clone();
			SolidBrush markerBrush = new SolidBrush(SystemColors.Control);

			foreach (Marker marker in markers)
			{
				if (!marker.Visible)
					continue;

				// Position is in characters; markers outside the client area shifted by the scroll
				// offset are not drawn. Example: sx = 8, scrollx = 80 and Position = 12 give 96,
				// which is inside the shifted area, so the marker is drawn at x = 16.
				int markerPosition = marker.Position * sx;
				Rectangle scrollBounds = ClientRectangle;
				scrollBounds.Offset(scrollx, 0);

				if (scrollBounds.Contains(markerPosition, 0))
				{
					markerPosition -= scrollx;
					int y = Height - 1;
					Point[] points;
					// A triangle with its tip on the bottom edge and a 10-pixel base 5 pixels
					// higher.
					points = new Point[] {
						new Point(markerPosition, y) ,
						new Point(markerPosition - 5, y - 5) ,
						new Point(markerPosition + 5, y - 5)
					};

					cache.Graphics.FillPolygon(markerBrush, points);
					cache.Graphics.DrawPolygon(markerPen, points);
				}
			}

			markerPen.Dispose();
			markerBrush.Dispose();

		}

		/// <summary>
		/// Draw background
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="rect"></param>
		void DrawBackground(GraphicsCache cache, Rectangle rect)
		{
			if (rect.IsEmpty)
				return;

			var gstyle = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			// Fades vertically from backColor to secondBackColor; in dark skins the two are equal,
			// so the fill is flat.
			var b = new System.Drawing.Drawing2D.LinearGradientBrush(rect, this.backColor, this.secondBackColor, gstyle);
			cache.FillRectangle(b, rect);
			b.Dispose();
		}

		/// <summary>
		/// Draw line and texts.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="rect"></param>
		void DrawLines(GraphicsCache cache, Rectangle rect)
		{
			Pen lineColor = new Pen(penColor);
			cache.Graphics.DrawLine(
				lineColor,
				0, rect.Height - 1,
				rect.Width, rect.Height - 1
			);

			// Index of the first visible character. Example: width 8 and ScrollX = -80 give 10, so
			// the tick at i = 0 is tall and labelled "10".
			int position = -ScrollX / this.scaleMetrics.Width;
			int width = scaleMetrics.Width;

			for (int i = 0; i < rect.Width; i += width)
			{
				// Position 0 never counts as a tenth mark, so no "0" label is drawn.
				bool even = position > 0 && position % 10 == 0;
				int height = even ? 5 : 3;

				cache.Graphics.DrawLine(lineColor,
					i, this.ClientRectangle.Height - 1,
					i, this.ClientRectangle.Height - height - 1);

				if (even)
				{
					DrawString(cache, position.ToString(System.Globalization.CultureInfo.CurrentCulture), i,
						ClientRectangle.Height - scaleMetrics.Height - height);
				}
				position++;
			}

			lineColor.Dispose();
		}

		/// <summary>
		/// Draws string.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="s"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		void DrawString(GraphicsCache cache, string s, int x, int y)
		{
			SolidBrush b = new SolidBrush(this.textColor);
			// The label box is centred on x, as wide as the digit count times the character width,
			// and 20 pixels high.
			int width = s.Length * scaleMetrics.Width;
			Rectangle dest = new Rectangle(x - width / 2, y, width, 20);

			StringFormat sf = new StringFormat();
			cache.DrawString(s, this.Font, b, dest, sf);

			b.Dispose();
		}

		#region Color style support
		void SetColors()
		{
			if (UserLookAndFeel.Default.Style == LookAndFeelStyle.Skin)
			{
				Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
				// Skins whose names end in Dark or Black get a flat background; other skins get a
				// gradient from a translucent to a solid control colour.
				if (skin.Name.EndsWith("Dark") || skin.Name.EndsWith("Black"))
				{
					backColor = secondBackColor = skin.Colors["Control"];
					textColor = skin.Colors["MenuText"];
					penColor = skin.Colors["DisabledText"];
				}
				else
				{
					backColor = Color.FromArgb(100, skin.Colors["Control"]);
					secondBackColor = skin.Colors["Control"];
					penColor = skin.Colors["DisabledText"];
					textColor = skin.Colors["MenuText"];
				}
			}
			else
			{
				backColor = Color.FromArgb(100, SystemColors.Control); ;
				secondBackColor = SystemColors.Control;
				textColor = SystemColors.ControlText;
				penColor = SystemColors.ControlText;
			}
		}

		private void StyleChanged(object sender, EventArgs e)
		{
			SetColors();
			// After recolouring, the control's size-change handling is run again.
			OnSizeChanged(EventArgs.Empty);
		}

		#endregion

	}
	#endregion
}
