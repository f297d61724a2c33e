/*
 * Shows a borderless form with a see-through background that holds up to five drop targets (left,
 * right, top, bottom, middle) and reports which one is under the mouse. A caller builds it with
 * the targets it wants and a VisualStyle, then places and shows it over a screen rectangle with
 * ShowRelative. The caller then passes screen points to ScreenMouseMove, which returns 0 for none
 * or 1 to 5 for left, right, top, bottom and middle, and repaints when that answer changes.
 * Painting takes one of two paths chosen by _squares: boxed icons on a grey cross-shaped backing,
 * or shaded tabs with a curved inner edge around a central circle on a diamond. The hit rectangles
 * used by ScreenMouseMove are filled in by the drawing methods the first time each target is
 * painted, so hit-testing finds nothing until the form has painted once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Crownwood.DotNetMagic.Win32;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Top-level overlay form. Every drawing coordinate below is a client pixel inside its 105 by
	/// 105 client area; the largest used is 104, the bottom of the round bottom tab.
	/// </summary>
	public class DropIndicators : Form
	{
		// Instance fields
		private bool _squares;
		/// <summary>
		/// Whether a joined backing is drawn behind the targets: the cross polygon in the boxed
		/// path or the diamond in the round path. It is decided once, in the constructor, from
		/// which targets are shown.
		/// </summary>
		private bool _showSquares;
		private bool _showMiddle;
		private bool _showLeft;
		private bool _showRight;
		private bool _showTop;
		private bool _showBottom;
		/// <summary>
		/// Target under the mouse: 0 none, 1 left, 2 right, 3 top, 4 bottom, 5 middle. OnPaintForm
		/// compares it with each number to pick the highlighted target.
		/// </summary>
		private int _mouseIndex;
		private VisualStyle _style;
		/// <summary>
		/// Hit rectangles in client coordinates, empty until the matching target is first painted.
		/// Each draw method fills its own rectangle once and never changes it afterwards.
		/// </summary>
		private Rectangle _middleRect;
		private Rectangle _leftRect;
		private Rectangle _rightRect;
		private Rectangle _topRect;
		private Rectangle _bottomRect;
		/// <summary>
		/// Not assigned anywhere in this class; Dispose disposes it only when it is non-null.
		/// </summary>
		private Container components = null;

		// Constructor
		public DropIndicators(VisualStyle style)
		{
			// Remember settings
			_style = style;
			// Every target is shown and the joined backing is on. This matches what the other
			// constructor would decide for all five targets with squares set: count 5, with both a
			// horizontal and a vertical target.
			_squares = true;
			_showSquares = true;
			_showMiddle = true;
			_showLeft = true;
			_showRight = true;
			_showTop = true;
			_showBottom = true;
			_mouseIndex = 0;
			
			// Complete initialization
            InitializeComponent();
		}

		// Constructor
		public DropIndicators(bool squares, bool showMiddle, bool showLeft, bool showRight, bool showTop, bool showBottom, VisualStyle style)
		{
			// Remember settings
			_style = style;
			_squares = squares;
			_showMiddle = showMiddle;
			_showLeft = showLeft;
			_showRight = showRight;
			_showTop = showTop;
			_showBottom = showBottom;
			// Starts with nothing highlighted.
			_mouseIndex = 0;

			// Count number of shown indicators
			int count = 0;
			// The count of shown targets decides _showSquares below. In the round path (squares
			// false) the diamond is wanted only for two or more targets; with one target the field
			// keeps its default of false. In the boxed path the cross also needs at least one
			// horizontal and one vertical target. For example, left plus right gives a count of 2
			// but no top or bottom, so the field is false and DrawIndicatorSupport draws a smaller
			// backing for that case.
			if (_showMiddle) count++;
			if (_showLeft) count++;
			if (_showRight) count++;
			if (_showTop) count++;
			if (_showBottom) count++;
			
			// If choice of squares or arrows
			if (!squares)
			{
				// Only show squares if there is more than one indicator
				if (count > 1)
					_showSquares = true;
			}
			else
			{
				// Only plenty of space if more than one indicator
				if (count > 1)
				{
					// Is there space between Left<->Middle and Middle<->Right
					if ((_showLeft || _showRight) && (_showTop || _showBottom))
						_showSquares = true;
					else
						_showSquares = false;
				}
				else
					_showSquares = false;
			}

			// Complete initialization
            InitializeComponent();
		}

		/// <summary>
		/// Places the form over screenRect, given in screen coordinates, and shows it.
		/// PointToClient in ScreenMouseMove maps points against whatever Location this sets.
		/// </summary>
		public void ShowRelative(Rectangle screenRect)
		{
			// Centre of the target rectangle; integer division rounds the half sizes down.
			int middleY = screenRect.Y + screenRect.Height / 2;
			// A lone left, right, top or bottom target sits 10 pixels inside that edge of
			// screenRect; any other mix is centred. In the boxed path the cross spans 0 to 87, so
			// 43 is about half of it and 97 is 87 plus the 10-pixel gap: a right-only form at
			// Right - 97 puts the cross edge at Right - 10. In the round path, 50 and 52 match the
			// diamond centre (50,52). Example: screenRect (100,200,400,300) gives a middle of
			// (300,350) and a centred boxed form at (257,307).
			int middleX = screenRect.X + screenRect.Width / 2;

			// Just one indicator
			if (_showLeft && !_showRight && !_showMiddle && !_showTop && !_showBottom)
				Location = new Point(screenRect.Left + 10, middleY - (_squares ? 43 : 52));
			else if (!_showLeft && _showRight && !_showMiddle && !_showTop && !_showBottom)
				Location = new Point(screenRect.Right - (_squares ? 97 : 110), middleY - (_squares ? 43 : 52));
			else if (!_showLeft && !_showRight && !_showMiddle && _showTop && !_showBottom)
				Location = new Point(middleX - (_squares ? 43 : 50), screenRect.Top + 10);
			else if (!_showLeft && !_showRight && !_showMiddle && !_showTop && _showBottom)
				Location = new Point(middleX - (_squares ? 43 : 50), screenRect.Bottom - (_squares ? 97 : 110));
			else
				Location = new Point(middleX - (_squares ? 43 : 50), middleY - (_squares ? 43 : 52));

			// SW_SHOWNOACTIVATE shows the window without activating it, so activation and keyboard
			// focus stay where they were.
			User32.ShowWindow(Handle, (short)ShowWindowStyles.SW_SHOWNOACTIVATE);
		}

		/// <summary>
		/// Converts the screen point to client coordinates, finds the target under it and returns
		/// its number. It repaints only when the answer differs from the previous call.
		/// </summary>
		public int ScreenMouseMove(Point screenPoint)
		{
			Point clientPt = PointToClient(screenPoint);

			// Kept so the method can tell whether a repaint is needed.
			int oldState = _mouseIndex;
			// Reset first so that a point outside every rectangle reports 0.
			_mouseIndex = 0;

			// The checks run top, bottom, left, right with no else, so where rectangles overlap
			// the later check wins: right beats left, which beats bottom and top. A rectangle
			// still empty because its target was never painted never contains a point.
			if (_showTop && _topRect.Contains(clientPt))
				_mouseIndex = 3;

			if (_showBottom && _bottomRect.Contains(clientPt))
				_mouseIndex = 4;

			if (_showLeft && _leftRect.Contains(clientPt))
				_mouseIndex = 1;

			if (_showRight && _rightRect.Contains(clientPt))
				_mouseIndex = 2;

			// Middle is tested only when no edge target matched. An overlap such as the boxed
			// middle rectangle (23,23,40,40) with the left rectangle (0,29,29,29), x 23 to 28,
			// therefore resolves to the edge target.
			if ((_mouseIndex == 0) && _showMiddle && _middleRect.Contains(clientPt))
				_mouseIndex = 5;

			// Invalidate leads to OnPaintForm, which redraws the new highlight and clears the old
			// one.
			if (_mouseIndex != oldState)
				Invalidate();

			return _mouseIndex;
		}

		/// <summary>
		/// Clears any highlight. It does not repaint when nothing was highlighted.
		/// </summary>
		public void MouseReset()
		{
			if (_mouseIndex != 0)
			{
				_mouseIndex = 0;
				Invalidate();
			}
		}

		/// <summary>
		/// Disposes the component container when disposing managed resources, then lets the base
		/// form release its window.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// BackColor and TransparencyKey are both Silver, so every unpainted pixel, and any pixel
		/// painted exactly Silver, is see-through and only the indicators show. The form has no
		/// border, control box or taskbar entry. StartPosition.Manual makes the Location set by
		/// ShowRelative take effect. Paint is routed to OnPaintForm.
		/// </summary>
		private void InitializeComponent()
		{
			BackColor = Color.Silver;
			ClientSize = new Size(105, 105);
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.None;
			Location = new Point(100, 200);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DropIndicators";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.Manual;
			Text = "DropIndicators";
			TransparencyKey = Color.Silver;
			Paint += new PaintEventHandler(OnPaintForm);
		}

		/// <summary>
		/// Repaints the whole set from the current fields; each target's highlight flag is true
		/// only when _mouseIndex holds its number. _squares picks the boxed drawing
		/// (DrawIndicatorsArrow) or the round drawing (DrawIndicatorsShadow).
		/// </summary>
		private void OnPaintForm(object sender, PaintEventArgs e)
		{
			if (_squares)
				DrawIndicatorsArrow(e.Graphics, _showSquares, _showLeft, (_mouseIndex == 1), _showRight, (_mouseIndex == 2), _showTop, (_mouseIndex == 3), _showBottom, (_mouseIndex == 4), _showMiddle, (_mouseIndex == 5));
			else
				DrawIndicatorsShadow(e.Graphics, _showSquares, _showLeft, (_mouseIndex == 1), _showRight, (_mouseIndex == 2), _showTop, (_mouseIndex == 3), _showBottom, (_mouseIndex == 4), _showMiddle, (_mouseIndex == 5));
		}

		/// <summary>
		/// Boxed path: picks colours from the style, paints the grey backing, then each shown
		/// target. Each target gets the active colour as its base and the inactive colour as its
		/// second colour, so highlighting only adds dark edge lines. The middle is drawn last, over
		/// the others.
		/// </summary>
		private void DrawIndicatorsArrow(Graphics g, bool spaced, bool showLeft, bool activeLeft, bool showRight, bool activeRight, bool showTop, bool activeTop, bool showBottom, bool activeBottom, bool showMiddle, bool activeMiddle)
		{
			Color active;
			Color inactive;

			// Find colors for the current style
			switch (_style)
			{
				// The three Office 2007 styles and MediaPlayerBlue take their colours from
				// Office2007ColorTable; every other style uses the system caption colours.
				case VisualStyle.Office2007Blue:
				case VisualStyle.Office2007Silver:
				case VisualStyle.Office2007Black:
				case VisualStyle.MediaPlayerBlue:
					active = Office2007ColorTable.IndicatorsActive(_style);
					inactive = Office2007ColorTable.IndicatorsInactive(_style);
					break;
				default:
					active = SystemColors.ActiveCaption;
					inactive = SystemColors.InactiveCaption;
					break;
			}

			// Draw background
			DrawIndicatorSupport(g, spaced);

			// Draw each indicator
			if (showLeft)
				DrawLeftIndicator(g, active, inactive, activeLeft);

			if (showRight)
				DrawRightIndicator(g, active, inactive, activeRight);

			if (showTop)
				DrawTopIndicator(g, active, inactive, activeTop);

			if (showBottom)
				DrawBottomIndicator(g, active, inactive, activeBottom);

			if (showMiddle)
				DrawCenterIndicator(g, active, inactive, activeMiddle);
		}

		/// <summary>
		/// Round path: chooses colours as the boxed path does, adds a text colour, then draws the
		/// diamond and each shown target at fixed offsets with antialiasing. A highlighted target
		/// switches its whole fill to the active colour. The caller's SmoothingMode is saved and
		/// restored at the end, so antialiasing does not carry over to later drawing on the same
		/// Graphics.
		/// </summary>
		private void DrawIndicatorsShadow(Graphics g, bool spaced, bool showLeft, bool activeLeft, bool showRight, bool activeRight, bool showTop, bool activeTop, bool showBottom, bool activeBottom, bool showMiddle, bool activeMiddle)
		{
			SmoothingMode prevMode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			Color textColor;
			Color active;
			Color inactive;

			// Find src values for shading and text
			switch (_style)
			{
				case VisualStyle.Office2007Blue:
				case VisualStyle.Office2007Silver:
				case VisualStyle.Office2007Black:
				case VisualStyle.MediaPlayerBlue:
					active = Office2007ColorTable.IndicatorsActive(_style);
					inactive = Office2007ColorTable.IndicatorsInactive(_style);
					// In the Office styles the glyph tint reuses the active colour; other styles
					// use the caption text colour.
					textColor = active;
					break;
				default:
					active = SystemColors.ActiveCaption;
					inactive = SystemColors.InactiveCaption;
					textColor = SystemColors.ActiveCaptionText;
					break;
			}

			// Diamond centred at (50,52), drawn first so the targets sit on top of it.
			if (spaced)
				DrawLeftEdgeIndicator(g, 0, 0);

			// Left and right tabs are 42 pixels at y 31, spanning x 0 to 42 and 58 to 100. Top and
			// bottom sit at x 29 with y 0 and 62. The 32-pixel middle circle is at (34,36), so its
			// centre (50,52) matches the diamond's centre.
			if (showLeft)
				DrawLeftIndicator(g, activeLeft ? active : inactive, 0, 31, textColor);

			if (showRight)
				DrawRightIndicator(g, activeRight ? active : inactive, 58, 31, textColor);

			if (showTop)
				DrawTopIndicator(g, activeTop ? active : inactive, 29, 0, textColor);

			if (showBottom)
				DrawBottomIndicator(g, activeBottom ? active : inactive, 29, 62, textColor);

			// Middle indicator
			if (showMiddle)
				DrawMiddleIndicator(g, activeMiddle ? active : inactive, 34, 36, textColor);

			// Restores the mode saved at entry.
			g.SmoothingMode = prevMode;
		}

		/// <summary>
		/// Paints the grey backing for the boxed path. With drawBorder it fills the full cross.
		/// Otherwise it draws the first matching smaller shape, reading the _show fields rather
		/// than parameters. Thin gradient strips along the upper and left inner edges add shading
		/// before the outline is drawn over them.
		/// </summary>
		private void DrawIndicatorSupport(Graphics g, bool drawBorder)
		{
			// Define some colors we use
			Color support1 = Color.FromArgb(181, 181, 181);
			// Three greys: the darkest outlines the backing, the lightest fills it, and the
			// gradients run from the middle grey to the fill grey.
			Color support2 = Color.FromArgb(190, 190, 190);
			Color support3 = Color.FromArgb(228, 228, 228);

			// Create GDI+ objects
			using(Pen supportPen = new Pen(support1))
			using(SolidBrush fillSupport = new SolidBrush(support3))
			using(LinearGradientBrush brushGradH = new LinearGradientBrush(new Rectangle(-1, -1, 5, 5), support2, support3, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushGradV = new LinearGradientBrush(new Rectangle(-1, 23, 5, 5), support2, support3, LinearGradientMode.Vertical))
			using(LinearGradientBrush brushGradD = new LinearGradientBrush(new Rectangle(24, 25, 5, 5), support2, support3, LinearGradientMode.ForwardDiagonal))
			using(LinearGradientBrush brushGradD2 = new LinearGradientBrush(new Rectangle(28, -1, 5, 5), support2, support3, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushGradH2 = new LinearGradientBrush(new Rectangle(22, -1, 5, 5), support2, support3, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushGradV2 = new LinearGradientBrush(new Rectangle(-1, 22, 5, 5), support2, support3, LinearGradientMode.Vertical))
			using(LinearGradientBrush brushGradH3 = new LinearGradientBrush(new Rectangle(-1, -1, 5, 5), support2, support3, LinearGradientMode.Vertical))
			{
				// Do we want borders for the indicators?
				if (drawBorder)
				{
					// Sixteen-point cross. Its arms are 28 pixels wide, from 29 to 57, and reach 0
					// and 87 on each axis, with 6-pixel chamfers where the arms meet, for example
					// from (23,29) to (29,23). The same chamfer points are used by the highlight
					// lines in DrawCenterIndicator.
					Point[] arrow = new Point[]{new Point(0, 29), 
											   new Point(23, 29),
											   new Point(29, 23), 
											   new Point(29, 0),
											   new Point(57, 0), 
											   new Point(57, 23),
											   new Point(63, 29), 
											   new Point(87, 29),
											   new Point(87, 57), 
											   new Point(63, 57),
											   new Point(57, 63), 
											   new Point(57, 87),
											   new Point(29, 87), 
											   new Point(29, 63),
											   new Point(23, 57), 
											   new Point(0, 57)};

					// Fill the arrow
					g.FillPolygon(fillSupport, arrow);

					// Draw some border lines
					g.FillPolygon(brushGradH, new Point[]{new Point(1, 57), new Point(1, 30), new Point(4, 33), new Point(4, 57)});
					// Each strip is a 3-pixel-thick quadrilateral filled after the flat fill and
					// before the outline, so the outline stays on top.
					g.FillPolygon(brushGradV, new Point[]{new Point(1, 30), new Point(25, 30), new Point(27, 33), new Point(3, 33)});
					// Diagonal strip along the upper-left chamfer.
					g.FillPolygon(brushGradD, new Point[]{new Point(23, 30), new Point(30, 23), new Point(33, 26), new Point(26, 33)});
					g.FillPolygon(brushGradD2, new Point[]{new Point(30, 1), new Point(30, 24), new Point(33, 26), new Point(33, 4)});
					g.FillPolygon(brushGradH3, new Point[]{new Point(30, 1), new Point(57, 1), new Point(57, 4), new Point(33, 4)});
					g.FillPolygon(brushGradD2, new Point[]{new Point(30, 63), new Point(30, 87), new Point(33, 87), new Point(33, 66)});
					g.FillPolygon(brushGradV, new Point[]{new Point(63, 30), new Point(87, 30), new Point(87, 33), new Point(66, 33)});

					// Draw border over the edges
					g.DrawPolygon(supportPen, arrow);
				}
				else
				{
					// Do we need to draw the middle part
					if (_showLeft && _showRight)
					{
						// Create a 'middle' indicator rectangle
						Point[] rect2 = new Point[]{new Point(0, 29), 
												   new Point(23, 29),
												   new Point(29, 23), 
												   new Point(57, 23),
												   new Point(63, 29), 
												   new Point(87, 29),
												   new Point(87, 57),
												   new Point(63, 57),
												   new Point(57, 63), 
												   new Point(29, 63),
												   new Point(23, 57), 
												   new Point(0, 57)};

						// Fill the rect
						g.FillPolygon(fillSupport, rect2);
						
						// Draw some border lines
						g.FillPolygon(brushGradH, new Point[]{new Point(1, 57), new Point(1, 30), new Point(4, 33), new Point(4, 57)});
						g.FillPolygon(brushGradV, new Point[]{new Point(1, 30), new Point(25, 30), new Point(27, 33), new Point(3, 33)});
						g.FillPolygon(brushGradD, new Point[]{new Point(23, 30), new Point(30, 23), new Point(33, 26), new Point(26, 33)});
						// Strip under the raised top of the middle section, one pixel inside its
						// edge at y 23.
						g.FillPolygon(brushGradV2, new Point[]{new Point(30, 24), new Point(57, 24), new Point(60, 27), new Point(33, 27)});
						g.FillPolygon(brushGradV, new Point[]{new Point(63, 30), new Point(87, 30), new Point(87, 33), new Point(66, 33)});

						// Draw border over the edges
						g.DrawPolygon(supportPen, rect2);
					}
					else if (_showLeft)
					{
						// Left without right, which includes left plus middle, gets a plain box
						// over the left arm reaching x 31. DrawRectangle outlines one pixel wider
						// and taller than FillRectangle covers, so the outline frames the fill.
						g.FillRectangle(fillSupport, 0, 29, 31, 28);
						g.DrawRectangle(supportPen, 0, 29, 31, 28);
					}
					else if (_showRight)
					{
						// Right alone: the mirrored box from x 56 to 87.
						g.FillRectangle(fillSupport, 56, 29, 31, 28);
						g.DrawRectangle(supportPen, 56, 29, 31, 28);
					}
					else if (_showTop && _showBottom)
					{
						// Create a 'middle' indicator rectangle
						Point[] rect3 = new Point[]{new Point(23, 29), 
												   new Point(29, 23), 
												   new Point(29, 0),
												   new Point(57, 0), 
												   new Point(57, 23),
												   new Point(63, 29), 
												   new Point(63, 57),
												   new Point(57, 63), 
												   new Point(57, 87),
												   new Point(29, 87), 
												   new Point(29, 63),
												   new Point(23, 57)};

						// Vertical bar with the middle section's side bulges at x 23 and 63.
						g.FillPolygon(fillSupport, rect3);

						// Draw some border lines
						g.FillPolygon(brushGradD2, new Point[]{new Point(30, 1), new Point(30, 24), new Point(33, 26), new Point(33, 4)});
						g.FillPolygon(brushGradH3, new Point[]{new Point(30, 1), new Point(57, 1), new Point(57, 4), new Point(33, 4)});
						g.FillPolygon(brushGradD, new Point[]{new Point(23, 30), new Point(30, 23), new Point(33, 26), new Point(26, 33)});
						// Strip at x 24 to 27 down the left side of the middle bulge.
						g.FillPolygon(brushGradH2, new Point[]{new Point(24, 57), new Point(24, 30), new Point(27, 33), new Point(27, 60)});
						g.FillPolygon(brushGradD2, new Point[]{new Point(30, 63), new Point(30, 87), new Point(33, 87), new Point(33, 66)});

						// Draw border over the edges
						g.DrawPolygon(supportPen, rect3);
					}
					else if (_showTop)
					{
						// Top alone: a box from y 0 to 31.
						g.FillRectangle(fillSupport, 29, 0, 28, 31);
						g.DrawRectangle(supportPen, 29, 0, 28, 31);
					}
					else if (_showBottom)
					{
						// Bottom alone: a box from y 56 to 87.
						g.FillRectangle(fillSupport, 29, 56, 28, 31);
						g.DrawRectangle(supportPen, 29, 56, 28, 31);
					}
					else if (_showMiddle)
					{
						// Create a 'middle' indicator rectangle
						Point[] rect = new Point[]{new Point(23, 29), 
												  new Point(29, 23),
												  new Point(57, 23), 
												  new Point(63, 29),
												  new Point(63, 57), 
												  new Point(57, 63),
												  new Point(29, 63), 
												  new Point(23, 57)};

						// Fill the rect
						g.FillPolygon(fillSupport, rect);
						// Middle alone: only the octagon, with no gradient strips.
						g.DrawPolygon(supportPen, rect);
					}
				}
			}
		}

		#region ARROW

		/// <summary>
		/// Round-path backing: a diamond 80 pixels across with corners at (10,52), (50,12), (90,52)
		/// and (50,92); the first point is repeated to close the outline. It uses the system
		/// Control and ControlText colours whatever the style.
		/// </summary>
		private void DrawLeftEdgeIndicator(Graphics g, int offX, int offY)
		{
			Point[] rect ={
							  new Point(offX + 10, offY + 52),
							  new Point(offX + 50, offY + 12),
							  new Point(offX + 90, offY + 52),
							  new Point(offX + 50, offY + 92),
							  new Point(offX + 10, offY + 52)
						  };

			g.FillPolygon(SystemBrushes.Control, rect);
			g.DrawPolygon(SystemPens.ControlText, rect);
		}

		/// <summary>
		/// Boxed left target: a small box (x 4 to 27, y 33 to 53) with a two-line shadow below and
		/// to the right, a two-row gradient band at the top, a tinted left strip split off by a
		/// dotted line, and a left-pointing triangle. color drives the frame and band; textColor
		/// starts the band gradient and tints the strip.
		/// </summary>
		private void DrawLeftIndicator(Graphics g, Color color, Color textColor, bool active)
		{
			// Get values we need to use
			Color topLeft = ControlPaint.Dark(color);
			// Fixed light greys for the shadow lines, the same in every style.
			Color unbright1 = Color.FromArgb(190, 190, 190);
			Color unbright2 = Color.FromArgb(218, 218, 218);

			// Create GDI+ objects
			using(Pen darkPen = new Pen(topLeft))
			using(Pen leftPen = new Pen(topLeft))
			using(Pen bright1Pen = new Pen(unbright1))
			using(Pen bright2Pen = new Pen(unbright2))
			using(LinearGradientBrush brushLeftLight  = new LinearGradientBrush(new Rectangle(4, 33, 23, 1), ControlPaint.LightLight(textColor), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushLeftLight2 = new LinearGradientBrush(new Rectangle(4, 34, 23, 1), ControlPaint.Light(color), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushLeftLight3 = new LinearGradientBrush(new Rectangle(4, 35, 11, 1), Color.FromArgb(160, textColor), Color.FromArgb(64, textColor), LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushArrowText  = new LinearGradientBrush(new Rectangle(18, 40, 5, 8), topLeft, Color.FromArgb(175, topLeft), LinearGradientMode.Horizontal))
			{
				// Dark frame first, then shadow lines offset by one and two pixels, then fills
				// that start one pixel inside the frame.
				g.DrawLine(darkPen, 4, 33, 4, 53);
				g.DrawLine(darkPen, 27, 33, 27, 53);
				g.DrawLine(darkPen, 4, 53, 27, 53);
				g.DrawLine(darkPen, 4, 33, 27, 33);

				g.DrawLine(bright1Pen, 5, 54, 28, 54);
				g.DrawLine(bright1Pen, 28, 34, 28, 54);

				g.DrawLine(bright2Pen, 6, 55, 29, 55);
				g.DrawLine(bright2Pen, 29, 35, 29, 55);

				g.FillRectangle(brushLeftLight, 5, 34, 22, 1);
				g.FillRectangle(brushLeftLight2, 5, 35, 22, 1);

				// The window-colour body goes first, then the translucent tint over its left 11
				// pixels so the tint blends with it.
				g.FillRectangle(SystemBrushes.Window, 5, 36, 22, 17);
				g.FillRectangle(brushLeftLight3, 5, 36, 11, 17);

				// Same colour as the frame but dotted. It is a separate pen so darkPen stays solid
				// for the edge lines drawn below.
				leftPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				g.DrawLine(leftPen, 15, 37, 15, 52);

				// Triangle with its tip at (19,44) and its base at x 23.
				Point[] leftArrow = new Point[]{new Point(19, 44), 
											   new Point(23, 40), 
											   new Point(23, 48), 
											   new Point(19, 44)};

				g.FillPolygon(brushArrowText, leftArrow);

				// Draw edges?
				if (active)
				{
					// The highlight traces the outer edges of the cross's left arm (y 29, y 57, x
					// 0) and leaves the side toward the middle open.
					g.DrawLine(darkPen, 0, 29, 23, 29);
					g.DrawLine(darkPen, 0, 57, 23, 57);
					g.DrawLine(darkPen, 0, 29, 0, 57);
				}
			}

			// Set size on first use
			if (_leftRect.IsEmpty)
			{
				// The hit rectangle is set once, on first paint. With a middle target it stops at
				// x 28 and overlaps the middle rectangle at x 23 to 28; without one it stretches
				// to x 31.
				if (_showMiddle)
					_leftRect = new Rectangle(0, 29, 29, 29);
				else
					_leftRect = new Rectangle(0, 29, 32, 29);
			}
		}

		/// <summary>
		/// Mirror of DrawLeftIndicator: the box spans x 60 to 83, the tint covers the right 11
		/// pixels, the gradients run right to left (angle 180) and the triangle points right.
		/// </summary>
		private void DrawRightIndicator(Graphics g, Color color, Color textColor, bool active)
		{
			// Get values we need to use
			Color topLeft = ControlPaint.Dark(color);
			Color unbright1 = Color.FromArgb(190, 190, 190);
			Color unbright2 = Color.FromArgb(218, 218, 218);

			// Create GDI+ objects
			using(Pen darkPen = new Pen(topLeft))
			using(Pen leftPen = new Pen(topLeft))
			using(Pen bright1Pen = new Pen(unbright1))
			using(Pen bright2Pen = new Pen(unbright2))
			using(LinearGradientBrush brushRightLight  = new LinearGradientBrush(new Rectangle(60, 33, 23, 1), ControlPaint.LightLight(textColor), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushRightLight2 = new LinearGradientBrush(new Rectangle(60, 34, 23, 1), ControlPaint.Light(color), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushRightLight3 = new LinearGradientBrush(new Rectangle(71, 35, 11, 1), Color.FromArgb(160, textColor), Color.FromArgb(64, textColor), 180f))
			using(LinearGradientBrush brushArrowText   = new LinearGradientBrush(new Rectangle(68, 40, 5, 8), topLeft, Color.FromArgb(175, topLeft), 180f))
			{
				g.DrawLine(darkPen, 60, 33, 60, 53);
				g.DrawLine(darkPen, 83, 33, 83, 53);
				g.DrawLine(darkPen, 60, 53, 83, 53);
				g.DrawLine(darkPen, 60, 33, 83, 33);

				g.DrawLine(bright1Pen, 61, 54, 84, 54);
				g.DrawLine(bright1Pen, 84, 34, 84, 54);

				g.DrawLine(bright2Pen, 62, 55, 85, 55);
				g.DrawLine(bright2Pen, 85, 35, 85, 55);

				g.FillRectangle(brushRightLight, 61, 34, 22, 1);
				g.FillRectangle(brushRightLight2, 61, 35, 22, 1);

				g.FillRectangle(SystemBrushes.Window, 61, 36, 22, 17);
				// The tint starts at x 72, matching the dotted line at x 72.
				g.FillRectangle(brushRightLight3, 72, 36, 11, 17);

				leftPen.DashStyle = DashStyle.Dot;
				g.DrawLine(leftPen, 72, 37, 72, 52);

				Point[] rightArrow = new Point[]{new Point(69, 44), 
												new Point(65, 40),
												new Point(65, 48), 
												new Point(69, 44)};

				g.FillPolygon(brushArrowText, rightArrow);

				// Draw edges?
				if (active)
				{
					// Outer edges of the cross's right arm.
					g.DrawLine(darkPen, 87, 29, 63, 29);
					g.DrawLine(darkPen, 87, 57, 63, 57);
					g.DrawLine(darkPen, 87, 29, 87, 57);
				}
			}

			// Set size on first use
			if (_rightRect.IsEmpty)
			{
				// With a middle target the rectangle spans x 59 to 87 and overlaps the middle
				// rectangle (23 to 62) by four pixels; without one it starts at 56.
				if (_showMiddle)
					_rightRect = new Rectangle(59, 29, 29, 29);
				else
					_rightRect = new Rectangle(56, 29, 32, 29);
			}
		}

		/// <summary>
		/// Vertical counterpart for the top target: the box spans x 33 to 53 and y 4 to 27, the
		/// band runs across its top two rows, the upper nine rows are tinted, a dotted line crosses
		/// at y 15 and the triangle points up.
		/// </summary>
		private void DrawTopIndicator(Graphics g, Color color, Color textColor, bool active)
		{
			// Get values we need to use
			Color topLeft = ControlPaint.Dark(color);
			Color unbright1 = Color.FromArgb(190, 190, 190);
			Color unbright2 = Color.FromArgb(218, 218, 218);

			// Create GDI+ objects
			using(Pen darkPen = new Pen(topLeft))
			using(Pen leftPen = new Pen(topLeft))
			using(Pen bright1Pen = new Pen(unbright1))
			using(Pen bright2Pen = new Pen(unbright2))
			using(LinearGradientBrush brushTopLight  = new LinearGradientBrush(new Rectangle(33, 5, 20, 1), ControlPaint.LightLight(textColor), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushTopLight2 = new LinearGradientBrush(new Rectangle(33, 6, 20, 1), ControlPaint.Light(color), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushTopLight3 = new LinearGradientBrush(new Rectangle(34, 6, 19, 10), Color.FromArgb(160, textColor), Color.FromArgb(64, textColor), LinearGradientMode.Vertical))
			using(LinearGradientBrush brushArrowText  = new LinearGradientBrush(new Rectangle(39, 40, 8, 4), topLeft, Color.FromArgb(175, topLeft), LinearGradientMode.Vertical))
			{
				g.DrawLine(darkPen, 33, 4, 53, 4);
				g.DrawLine(darkPen, 53, 4, 53, 27);
				g.DrawLine(darkPen, 53, 27, 33, 27);
				g.DrawLine(darkPen, 33, 27, 33, 4);

				g.DrawLine(bright1Pen, 34, 28, 54, 28);
				g.DrawLine(bright1Pen, 54, 5, 54, 28);

				g.DrawLine(bright2Pen, 35, 29, 55, 29);
				g.DrawLine(bright2Pen, 55, 6, 55, 29);

				g.FillRectangle(brushTopLight, 34, 5, 19, 1);
				g.FillRectangle(brushTopLight2, 34, 6, 19, 1);

				g.FillRectangle(SystemBrushes.Window, 34, 7, 19, 20);
				g.FillRectangle(brushTopLight3, 34, 7, 19, 9);

				leftPen.DashStyle = DashStyle.Dot;
				g.DrawLine(leftPen, 35, 15, 53, 15);

				Point[] topArrow = new Point[]{new Point(43, 18), 
											  new Point(47, 23), 
											  new Point(39, 23), 
											  new Point(43, 18)};

				g.FillPolygon(brushArrowText, topArrow);

				// Draw edges?
				if (active)
				{
					// Outer edges of the cross's top arm.
					g.DrawLine(darkPen, 29, 0, 29, 23);
					g.DrawLine(darkPen, 57, 0, 57, 23);
					g.DrawLine(darkPen, 29, 0, 57, 0);
				}
			}

			// Set size on first use
			if (_topRect.IsEmpty)
			{
				// Without a middle target the rectangle extends down to y 31.
				if (_showMiddle)
					_topRect = new Rectangle(29, 0, 29, 29);
				else
					_topRect = new Rectangle(29, 0, 29, 32);
			}
		}

		/// <summary>
		/// Bottom counterpart: the box spans y 60 to 83, the tint and dotted line sit in its lower
		/// part, the tint and triangle gradients run upward (angle 270) and the triangle points
		/// down.
		/// </summary>
		private void DrawBottomIndicator(Graphics g, Color color, Color textColor, bool active)
		{
			// Get values we need to use
			Color topLeft = ControlPaint.Dark(color);
			Color unbright1 = Color.FromArgb(190, 190, 190);
			Color unbright2 = Color.FromArgb(218, 218, 218);

			// Create GDI+ objects
			using(Pen darkPen = new Pen(topLeft))
			using(Pen leftPen = new Pen(topLeft))
			using(Pen bright1Pen = new Pen(unbright1))
			using(Pen bright2Pen = new Pen(unbright2))
			using(LinearGradientBrush brushBotLight  = new LinearGradientBrush(new Rectangle(33, 61, 20, 1), ControlPaint.LightLight(textColor), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushBotLight2 = new LinearGradientBrush(new Rectangle(33, 62, 20, 1), ControlPaint.Light(color), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushBotLight3 = new LinearGradientBrush(new Rectangle(34, 72, 19, 11), Color.FromArgb(160, textColor), Color.FromArgb(64, textColor), 270f))
			using(LinearGradientBrush brushBotArrowText  = new LinearGradientBrush(new Rectangle(39, 66, 8, 4), topLeft, Color.FromArgb(175, topLeft), 270f))
			{
				g.DrawLine(darkPen, 33, 60, 53, 60);
				g.DrawLine(darkPen, 53, 60, 53, 83);
				g.DrawLine(darkPen, 53, 83, 33, 83);
				g.DrawLine(darkPen, 33, 83, 33, 60);

				g.DrawLine(bright1Pen, 34, 84, 54, 84);
				g.DrawLine(bright1Pen, 54, 61, 54, 84);

				g.DrawLine(bright2Pen, 35, 85, 55, 85);
				g.DrawLine(bright2Pen, 55, 61, 55, 85);

				g.FillRectangle(brushBotLight, 34, 61, 19, 1);
				g.FillRectangle(brushBotLight2, 34, 62, 19, 1);

				g.FillRectangle(SystemBrushes.Window, 34, 63, 19, 20);
				g.FillRectangle(brushBotLight3, 34, 73, 19, 10);
				leftPen.DashStyle = DashStyle.Dot;
				g.DrawLine(leftPen, 35, 73, 53, 73);

				Point[] topArrow = new Point[]{new Point(43, 71),
											  new Point(47, 67), 
											  new Point(40, 67),
											  new Point(43, 71)};

				g.FillPolygon(brushBotArrowText, topArrow);

				// Draw edges?
				if (active)
				{
					// Outer edges of the cross's bottom arm.
					g.DrawLine(darkPen, 29, 63, 29, 87);
					g.DrawLine(darkPen, 57, 63, 57, 87);
					g.DrawLine(darkPen, 29, 87, 57, 87);
				}
			}

			// Set size on first use
			if (_bottomRect.IsEmpty)
			{
				// With a middle target the rectangle covers y 59 to 87; without one it starts at
				// 56 and is 31 tall.
				if (_showMiddle)
					_bottomRect = new Rectangle(29, 59, 29, 29);
				else
					_bottomRect = new Rectangle(29, 56, 29, 31);
			}
		}

		/// <summary>
		/// Boxed middle target: an outlined body whose bottom is broken into tabs, a window-colour
		/// fill, a translucent tint with a dotted inner outline, and a two-grey shadow on the right
		/// and bottom joined by diagonals. Its hit rectangle, set once, is (23,23,40,40), the span
		/// between the cross's chamfers.
		/// </summary>
		private void DrawCenterIndicator(Graphics g, Color color, Color textColor, bool active)
		{
			// Get values we need to use
			Color topLeft = ControlPaint.Dark(color);
			Color unbright1 = Color.FromArgb(190, 190, 190);
			Color unbright2 = Color.FromArgb(218, 218, 218);

			// Create GDI+ objects
			using(Pen darkPen = new Pen(topLeft))
			using(Pen ctlTextPen = new Pen(topLeft))
			using(Pen bright1Pen = new Pen(unbright1))
			using(Pen bright2Pen = new Pen(unbright2))
			using(LinearGradientBrush brushTopLight  = new LinearGradientBrush(new Rectangle(32, 34, 21, 1), ControlPaint.LightLight(textColor), color, LinearGradientMode.Horizontal))
			using(LinearGradientBrush brushTopLight2 = new LinearGradientBrush(new Rectangle(32, 35, 21, 1), ControlPaint.Light(color), color, LinearGradientMode.Horizontal))
			using(SolidBrush brushIconText = new SolidBrush(Color.FromArgb(64, textColor)))
			{
				// The outline is traced segment by segment; below a line at y 50 the bottom edge
				// splits into separate tabs.
				g.DrawLine(darkPen, 32, 32, 54, 32);
				g.DrawLine(darkPen, 32, 32, 32, 53);
				g.DrawLine(darkPen, 32, 53, 33, 54);
				g.DrawLine(darkPen, 33, 54, 41, 54);
				g.DrawLine(darkPen, 41, 54, 42, 52);
				g.DrawLine(darkPen, 42, 52, 42, 50);
				g.DrawLine(darkPen, 42, 50, 54, 50);
				g.DrawLine(darkPen, 54, 32, 54, 53);
				g.DrawLine(darkPen, 54, 53, 53, 54);
				g.DrawLine(darkPen, 53, 54, 49, 54);
				g.DrawLine(darkPen, 49, 54, 48, 53);
				g.DrawLine(darkPen, 48, 53, 48, 50);
				g.DrawLine(darkPen, 48, 53, 47, 54);
				g.DrawLine(darkPen, 47, 54, 43, 54);
				g.DrawLine(darkPen, 43, 54, 42, 53);

				// Fill background of icon
				g.FillRectangle(brushTopLight, 33, 33, 21, 1);
				g.FillRectangle(brushTopLight2, 33, 34, 21, 1);

				// The window fill follows the same outline: one main block and smaller blocks for
				// the tabs.
				g.FillRectangle(SystemBrushes.Window, 33, 35, 21, 15);
				g.FillRectangle(SystemBrushes.Window, 33, 50, 9, 3);
				g.FillRectangle(SystemBrushes.Window, 33, 53, 9, 1);
				g.FillRectangle(SystemBrushes.Window, 43, 51, 5, 3);
				g.FillRectangle(SystemBrushes.Window, 49, 51, 5, 3);

				// Draw icon detail in text color
				g.FillRectangle(brushIconText, 34, 36, 19, 13);
				// Tint at alpha 64 over the body and the left tab.
				g.FillRectangle(brushIconText, 34, 49, 7, 3);
				g.FillRectangle(brushIconText, 35, 52, 5, 1);
				// Reuses the frame colour, dotted; darkPen stays solid for the highlight lines.
				ctlTextPen.DashStyle = DashStyle.Dot;
				g.DrawLine(ctlTextPen, 34, 37, 34, 52);
				g.DrawLine(ctlTextPen, 35, 52, 40, 52);
				g.DrawLine(ctlTextPen, 40, 51, 40, 49);
				g.DrawLine(ctlTextPen, 40, 51, 40, 48);
				g.DrawLine(ctlTextPen, 41, 48, 53, 48);
				g.DrawLine(ctlTextPen, 52, 47, 52, 36);
				g.DrawLine(ctlTextPen, 35, 36, 52, 36);

				// Shadow: one grey one pixel out and a lighter grey two pixels out, meeting at the
				// lower-right corner through short diagonals.
				g.DrawLine(bright1Pen, 55, 33, 55, 53);
				g.DrawLine(bright2Pen, 56, 34, 56, 53);

				g.DrawLine(bright1Pen, 33, 55, 53, 55);
				g.DrawLine(bright1Pen, 53, 55, 55, 53);

				g.DrawLine(bright2Pen, 34, 56, 53, 56);
				g.DrawLine(bright2Pen, 53, 56, 56, 53);

				// Draw edges?
				if (active)
				{
					// The highlight draws the four chamfer lines around the middle, using the same
					// points as the backing cross.
					g.DrawLine(darkPen, 23, 29, 29, 23);
					g.DrawLine(darkPen, 57, 23, 63, 29);
					g.DrawLine(darkPen, 63, 57, 57, 63);
					g.DrawLine(darkPen, 23, 57, 29, 63);
				}
			}

			// Set size on first use
			if (_middleRect.IsEmpty)
				_middleRect = new Rectangle(23, 23, 40, 40);
		}
		#endregion

		#region ROUND
		/// <summary>
		/// Round middle target: a 32-pixel shaded circle with the DrawPointDown glyph inset 9
		/// pixels; the glyph fill is the text colour at alpha 128.
		/// </summary>
		private void DrawMiddleIndicator(Graphics g, Color color, int x, int y, Color textColor)
		{
			using(SolidBrush brush = new SolidBrush(Color.FromArgb(128, textColor)))
			{
				DrawIndicatorBack(g, color, x, y, 32, 32);
				DrawPointDown(g, Pens.White, brush, x + 9, y + 9);
			}
		}

		/// <summary>
		/// Round left tab: the shape from DrawIndicatorBackLeft with the DrawPointLeft glyph at
		/// offset (13,14).
		/// </summary>
		private void DrawLeftIndicator(Graphics g, Color color, int x, int y, Color textColor)
		{
			using(SolidBrush brush = new SolidBrush(Color.FromArgb(128, textColor)))
			{
				DrawIndicatorBackLeft(g, color, x, y, 42, 42);
				DrawPointLeft(g, Pens.White, brush, x - 1 + 14, y + 14);
			}
		}

		/// <summary>
		/// Round right tab, with the DrawTipLeft glyph at offset (17,14).
		/// </summary>
		private void DrawRightIndicator(Graphics g, Color color, int x, int y, Color textColor)
		{
			using(SolidBrush brush = new SolidBrush(Color.FromArgb(128, textColor)))
			{
				DrawIndicatorBackRight(g, color, x, y, 42, 42);
				DrawTipLeft(g, Pens.White, brush, x + 3 + 14, y + 14);
			}
		}

		/// <summary>
		/// Round top tab, with the DrawTipRight glyph at offset (14,14).
		/// </summary>
		private void DrawTopIndicator(Graphics g, Color color, int x, int y, Color textColor)
		{
			using(SolidBrush brush = new SolidBrush(Color.FromArgb(128, textColor)))
			{
				DrawIndicatorBackTop(g, color, x, y, 42, 42);
				DrawTipRight(g, Pens.White, brush, x + 14, y + 14);
			}
		}

		/// <summary>
		/// Round bottom tab, with the DrawTipUp glyph at offset (14,16).
		/// </summary>
		private void DrawBottomIndicator(Graphics g, Color color, int x, int y, Color textColor)
		{
			using(SolidBrush brush = new SolidBrush(Color.FromArgb(128, textColor)))
			{
				DrawIndicatorBackBottom(g, color, x, y, 42, 42);
				DrawTipUp(g, Pens.White, brush, x + 14, y + 2 + 14);
			}
		}

		/// <summary>
		/// Draws a circle with a 3-pixel bevel ring. The full ellipse is filled with a diagonal
		/// gradient from a lighter to a darker shade, then an inner ellipse inset 3 pixels on each
		/// side is filled in the plain colour, then the outline is drawn. The shades add or
		/// subtract 35 per channel, clamped to 0 to 255: (200,230,250) gives (235,255,255) and
		/// (165,195,215).
		/// </summary>
		private void DrawIndicatorBack(Graphics g, Color color, int x, int y, int width, int height)
		{
			// Create drawing objects
			Color topLeft = Color.FromArgb(Math.Min(255, color.R + 35), Math.Min(255, color.G + 35), Math.Min(255, color.B + 35));
			Color bottomRight = Color.FromArgb(Math.Max(0, color.R - 35), Math.Max(0, color.G - 35), Math.Max(0, color.B - 35));
			using(LinearGradientBrush brushCircleBack = new LinearGradientBrush(new Rectangle(x, y, width, height), topLeft, bottomRight, LinearGradientMode.ForwardDiagonal))
				g.FillEllipse(brushCircleBack, x, y, width, height);

			using(SolidBrush brushCircleFront = new SolidBrush(color))
				g.FillEllipse(brushCircleFront, x + 3, y + 3, width - 6, height - 6);

			// After the outline, the first call records the hit rectangle, padding the circle by
			// 12 pixels on each side: at (34,36) with size 32 this gives (22,24,56,56).
			using(Pen circlePen = new Pen(color))
				g.DrawEllipse(circlePen, x, y, width, height);

			// Set size on first use
			if (_middleRect.IsEmpty)
				_middleRect = new Rectangle(x - 12, y - 12, width + 24, height + 24);
		}

		/// <summary>
		/// Builds the left tab as one closed path: the left half of a diamond whose right side is
		/// cut by an arc of a 42-pixel circle. For the call at (0,31) that circle's centre is
		/// (51,52), next to the middle circle's centre (50,52), so the tab curves around it. The
		/// path is filled flat, two thin strips get light and dark gradients, the outline is drawn,
		/// and the path bounds become the hit rectangle.
		/// </summary>
		private void DrawIndicatorBackLeft(Graphics g, Color color, int x, int y, int width, int height)
		{
			// Create drawing objects
			Color topLeft = Color.FromArgb(Math.Min(255, color.R + 35), Math.Min(255, color.G + 35), Math.Min(255, color.B + 35));
			Color bottomRight = Color.FromArgb(Math.Max(0, color.R - 35), Math.Max(0, color.G - 35), Math.Max(0, color.B - 35));

			// Integer halves; 42 gives 21.
			int halfHeight = height / 2;
			int halfWidth = width / 2;

			using(GraphicsPath circlePathBack = new GraphicsPath())
			{
				// A one-pixel vertical segment at the left tip starts the figure; the later
				// AddLine and AddArc calls are joined to it end to end.
				circlePathBack.AddLine(x + 0, y + halfHeight + 1, x + 0, y + halfHeight + 0);
				circlePathBack.AddLine(x + 0, y + halfHeight + 0, x + halfWidth, y + 0);
				circlePathBack.AddLine(x + halfWidth, y + 0, x + width - 10, y + halfHeight - 10);
				// Starts at -155 degrees and sweeps -52 degrees, forming the curved edge that
				// faces the middle circle.
				circlePathBack.AddArc(x + width - 12, y + 0, 42, 42, -155, -52);
				circlePathBack.AddLine(x + width - 10, y + halfHeight + 1 + 10, x + halfWidth, y + height + 1);
				circlePathBack.AddLine(x + halfWidth, y + height + 1, x + 0, y + halfHeight + 1);
				using (SolidBrush brushCircleFront = new SolidBrush(color))
					g.FillPath(brushCircleFront, circlePathBack);

				// The gradients are defined over small squares at the corners: a 4-pixel one at
				// the top-left running from the lighter shade to the base colour, and a 5-pixel
				// one just beyond the bottom-right running from the base colour to the darker
				// shade.
				using (LinearGradientBrush brushGradFill1 = new LinearGradientBrush(new Rectangle(x - 1, y - 1, 4, 4), topLeft, color, LinearGradientMode.ForwardDiagonal))
				using (LinearGradientBrush brushGradFill2 = new LinearGradientBrush(new Rectangle(x + width + 1, y + height + 1, 5, 5), color, bottomRight, LinearGradientMode.ForwardDiagonal))
				{
					// Two thin strips, one inside the upper-left diagonal and one inside the
					// lower-right diagonal, give the tab a raised look.
					using(GraphicsPath circlePathBackLeft = new GraphicsPath())
					using(GraphicsPath circlePathBackRight = new GraphicsPath())
					{
						circlePathBackLeft.AddLine(x + 0, y + halfHeight + 1, x + 0, y + halfHeight + 0);
						circlePathBackLeft.AddLine(x + 0, y + halfHeight + 0, x + halfWidth, y + 0);
						circlePathBackLeft.AddLine(x + halfWidth, y + 0, x + halfWidth + 3, y + 4);
						circlePathBackLeft.AddLine(x + halfWidth + 4, y + 4, x + 4, y + halfHeight + 4);
						circlePathBackRight.AddLine(x + halfWidth, y + height, x + width - 10, y + halfHeight + 1 + 10);
						circlePathBackRight.AddLine(x + width - 10, y + halfHeight + 1 + 10, x + width - 10 - 2, y + halfHeight + 1 + 10 - 6);
						circlePathBackRight.AddLine(x + width - 10 - 2, y + halfHeight + 1 + 10 - 6, x + halfWidth - 4, y + height - 3);
						circlePathBackRight.AddLine(x + halfWidth - 4, y + height - 3, x + halfWidth, y + height);
						g.FillPath(brushGradFill1, circlePathBackLeft);
						g.FillPath(brushGradFill2, circlePathBackRight);
					}
				}

				// Draw outer edge
				DrawCircleOutline(g, color, circlePathBack);

				// Set size on first use
				if (_leftRect.IsEmpty)
				{
					// The bounds of the whole path, truncated to ints, become the hit rectangle,
					// on the first paint only.
					RectangleF r = circlePathBack.GetBounds();
					_leftRect = new Rectangle((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height);
				}
			}
		}

		/// <summary>
		/// Mirror of DrawIndicatorBackLeft: the diamond's right half with the arc on its left side,
		/// from a circle placed 30 pixels left of x. For the call at (58,31) its centre is (49,52).
		/// </summary>
		private void DrawIndicatorBackRight(Graphics g, Color color, int x, int y, int width, int height)
		{
			// Create drawing objects
			Color topLeft = Color.FromArgb(Math.Min(255, color.R + 35), Math.Min(255, color.G + 35), Math.Min(255, color.B + 35));
			Color bottomRight = Color.FromArgb(Math.Max(0, color.R - 35), Math.Max(0, color.G - 35), Math.Max(0, color.B - 35));
			
			int halfHeight = height / 2;
			int halfWidth = width / 2;

			using(GraphicsPath circlePathBack = new GraphicsPath())
			{
				circlePathBack.AddLine(x + width + 0, y + halfHeight + 1, x + width + 0, y + halfHeight + 0);
				circlePathBack.AddLine(x + width + 0, y + halfHeight + 0, x + width - halfWidth, y + 0);
				circlePathBack.AddLine(x + width - halfWidth, y + 0, x + 10, y + halfHeight - 10);
				// Starts at -27 degrees and sweeps 52 degrees.
				circlePathBack.AddArc(x + 12 - 42, y + 0, 42, 42, -27, 52);
				circlePathBack.AddLine(x + 10, y + halfHeight + 1 + 10, x + width - halfWidth, y + height);
				circlePathBack.AddLine(x + width - halfWidth, y + height + 1, x + width + 0, y + halfHeight + 1);
				using (SolidBrush brushCircleFront = new SolidBrush(color))
					g.FillPath(brushCircleFront, circlePathBack);

				using (LinearGradientBrush brushGradFill1 = new LinearGradientBrush(new Rectangle(x - 1, y - 1, 4, 4), topLeft, color, LinearGradientMode.ForwardDiagonal))
				using (LinearGradientBrush brushGradFill2 = new LinearGradientBrush(new Rectangle(x + width + 1, y + height + 1, 5, 5), color, bottomRight, LinearGradientMode.ForwardDiagonal))
				{
					using(GraphicsPath circlePathBackLeft = new GraphicsPath())
					using(GraphicsPath circlePathBackRight = new GraphicsPath())
					{
						// Light strip inside the upper diagonal and dark strip inside the
						// lower-right diagonal, mirroring the left tab.
						circlePathBackLeft.AddLine(x + 10, y + halfHeight - 10, x + width - halfWidth, y + 0);
						circlePathBackLeft.AddLine(x + width - halfWidth, y + 0, x + width - halfWidth + 4, y + 4);
						circlePathBackLeft.AddLine(x + width - halfWidth + 4, y + 4, x + 10 + 3, y + halfHeight - 10 + 4);
						circlePathBackLeft.AddLine(x + 10 + 3, y + halfHeight - 10 + 4, x + 10, y + halfHeight - 10);
						circlePathBackRight.AddLine(x + width - halfWidth, y + height, x + width, y + halfHeight + 1);
						circlePathBackRight.AddLine(x + width, y + halfHeight + 1, x + width - 4, y + halfHeight - 3);
						circlePathBackRight.AddLine(x + width - 4, y + halfHeight - 3, x + width - halfWidth - 4, y + height - 4);
						circlePathBackRight.AddLine(x + width - halfWidth - 4, y + height - 4, x + width - halfWidth, y + height);
						g.FillPath(brushGradFill1, circlePathBackLeft);
						g.FillPath(brushGradFill2, circlePathBackRight);
					}
				}

				// Draw outer edge
				DrawCircleOutline(g, color, circlePathBack);

				// Set size on first use
				if (_rightRect.IsEmpty)
				{
					// Path bounds become the right hit rectangle on the first paint only.
					RectangleF r = circlePathBack.GetBounds();
					_rightRect = new Rectangle((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height);
				}
			}
		}

		/// <summary>
		/// Bottom tab: the lower half of a diamond with the arc across its top, from a circle
		/// placed 32 pixels above y. For the call at (29,62) its centre is (51,51).
		/// </summary>
		private void DrawIndicatorBackBottom(Graphics g, Color color, int x, int y, int width, int height)
		{
			// Create drawing objects
			Color topLeft = Color.FromArgb(Math.Min(255, color.R + 35), Math.Min(255, color.G + 35), Math.Min(255, color.B + 35));
			Color bottomRight = Color.FromArgb(Math.Max(0, color.R - 35), Math.Max(0, color.G - 35), Math.Max(0, color.B - 35));

			int halfHeight = height / 2;
			int halfWidth = width / 2;

			using(GraphicsPath circlePathBack = new GraphicsPath())
			{
				circlePathBack.AddLine(x + halfWidth - 1, y + height - 1, x + halfWidth, y + height - 1);
				circlePathBack.AddLine(x + halfWidth + 1, y + height - 1, x + width, y + height - halfHeight);
				circlePathBack.AddLine(x + width, y + height - halfHeight, x + width - 10, y + 10);
				// Starts at 65 degrees and sweeps 52 degrees.
				circlePathBack.AddArc(x + 1, y - 42 + 10, 42, 42, 65, 52);
				circlePathBack.AddLine(x + 10, y + 10, x + 0, y + height - halfHeight);
				circlePathBack.AddLine(x + 0, y + height - halfHeight, x + halfWidth - 1, y + height - 1);
				using (SolidBrush brushCircleFront = new SolidBrush(color))
					g.FillPath(brushCircleFront, circlePathBack);

				using (LinearGradientBrush brushGradFill1 = new LinearGradientBrush(new Rectangle(x - 1, y - 1, 4, 4), topLeft, color, LinearGradientMode.ForwardDiagonal))
				using (LinearGradientBrush brushGradFill2 = new LinearGradientBrush(new Rectangle(x + width, y + height, 5, 5), color, bottomRight, LinearGradientMode.ForwardDiagonal))
				{
					using(GraphicsPath circlePathBackLeft = new GraphicsPath())
					using(GraphicsPath circlePathBackRight = new GraphicsPath())
					{
						circlePathBackLeft.AddLine(x + 0, y + height - halfHeight, x + 10 + 3, y + 10 - 1);
						circlePathBackLeft.AddLine(x + 10 + 3, y + 10 - 1, x + 10 + 7, y + 10 + 2);
						circlePathBackLeft.AddLine(x + 10 + 7, y + 10 + 2, x + 4, y + height - halfHeight + 4);
						circlePathBackLeft.AddLine(x + 4, y + height - halfHeight + 4, x + 0, y + height - halfHeight);
						circlePathBackRight.AddLine(x + halfWidth, y + height - 1, x + width, y + height - halfHeight);
						circlePathBackRight.AddLine(x + width, y + height - halfHeight, x + width - 4, y + height - halfHeight - 4);
						circlePathBackRight.AddLine(x + width - 4, y + height - halfHeight - 4, x + halfWidth - 4, y + height - 4);
						circlePathBackRight.AddLine(x + halfWidth - 4, y + height - 4, x + halfWidth, y + height - 1);
						g.FillPath(brushGradFill1, circlePathBackLeft);
						g.FillPath(brushGradFill2, circlePathBackRight);
					}
				}

				// Draw outer edge
				DrawCircleOutline(g, color, circlePathBack);

				// Set size on first use
				if (_bottomRect.IsEmpty)
				{
					// Path bounds become the bottom hit rectangle on the first paint only.
					RectangleF r = circlePathBack.GetBounds();
					_bottomRect = new Rectangle((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height);
				}
			}
		}

		/// <summary>
		/// Top tab: the upper half of a diamond with the arc along its bottom, from a circle placed
		/// 32 pixels below y. For the call at (29,0) its centre is (50,53).
		/// </summary>
		private void DrawIndicatorBackTop(Graphics g, Color color, int x, int y, int width, int height)
		{
			// Create drawing objects
			Color topLeft = Color.FromArgb(Math.Min(255, color.R + 35), Math.Min(255, color.G + 35), Math.Min(255, color.B + 35));
			Color bottomRight = Color.FromArgb(Math.Max(0, color.R - 35), Math.Max(0, color.G - 35), Math.Max(0, color.B - 35));

			int halfHeight = height / 2;
			int halfWidth = width / 2;

			using(GraphicsPath circlePathBack = new GraphicsPath())
			{
				circlePathBack.AddLine(x + halfWidth - 1, y + 1, x + halfWidth, y + 1);
				circlePathBack.AddLine(x + halfWidth + 1, y + 1, x + width, y + halfHeight);
				circlePathBack.AddLine(x + width, y + halfHeight, x + width - 10, y + height - 10);
				// Starts at -65 degrees and sweeps -52 degrees.
				circlePathBack.AddArc(x + 0, y + height - 10, 42, 42, -65, -52);
				circlePathBack.AddLine(x + 10, y + height - 10, x + 0, y + halfHeight);
				circlePathBack.AddLine(x + 0, y + halfHeight, x + halfWidth - 1, y + 1);
				using (SolidBrush brushCircleFront = new SolidBrush(color))
					g.FillPath(brushCircleFront, circlePathBack);

				using (LinearGradientBrush brushGradFill1 = new LinearGradientBrush(new Rectangle(x - 1, y - 1, 4, 4), topLeft, color, LinearGradientMode.ForwardDiagonal))
				using (LinearGradientBrush brushGradFill2 = new LinearGradientBrush(new Rectangle(x + width + 1, y + height + 1, 5, 5), color, bottomRight, LinearGradientMode.ForwardDiagonal))
				{
					using(GraphicsPath circlePathBackLeft = new GraphicsPath())
					using(GraphicsPath circlePathBackRight = new GraphicsPath())
					{
						// The upper-left strip uses the same points as the left tab's strip.
						circlePathBackLeft.AddLine(x + 0, y + halfHeight + 1, x + 0, y + halfHeight + 0);
						circlePathBackLeft.AddLine(x + 0, y + halfHeight + 0, x + halfWidth, y + 0);
						circlePathBackLeft.AddLine(x + halfWidth, y + 0, x + halfWidth + 3, y + 4);
						circlePathBackLeft.AddLine(x + halfWidth + 4, y + 4, x + 4, y + halfHeight + 4);
						circlePathBackRight.AddLine(x + width, y + halfHeight, x + width - 10 - 3, y + height - 10 + 3);
						circlePathBackRight.AddLine(x + width - 10 - 3, y + height - 10 + 3, x + width - 10 - 7, y + height - 10 - 1);
						circlePathBackRight.AddLine(x + width - 10 - 7, y + height - 10 - 1, x + width - 4, y + halfHeight - 4);
						circlePathBackRight.AddLine(x + width - 4, y + halfHeight - 4, x + width, y + halfHeight);
						g.FillPath(brushGradFill1, circlePathBackLeft);
						g.FillPath(brushGradFill2, circlePathBackRight);
					}
				}

				// Draw outer edge
				DrawCircleOutline(g, color, circlePathBack);

				// Set size on first use
				if (_topRect.IsEmpty)
				{
					// Path bounds become the top hit rectangle on the first paint only.
					RectangleF r = circlePathBack.GetBounds();
					_topRect = new Rectangle((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height);
				}
			}
		}

		/// <summary>
		/// Glyph for the round left tab: a 12 by 14 outline with a filled band 4 wide along its
		/// left edge and a small mark drawn from short lines in the open part. The pen and fill
		/// come from the caller.
		/// </summary>
		private void DrawPointLeft(Graphics g, Pen borderPen, Brush fill, int x, int y)
		{
			g.DrawRectangle(borderPen, x, y, 12, 14);
			g.DrawRectangle(borderPen, x, y, 4, 14);

			g.FillRectangle(fill, x + 1, y + 1, 3, 13);

			g.DrawLine(borderPen, x + 6, y + 5 + 2, x + 6 + 4, y + 5 + 2);
			g.DrawLine(borderPen, x + 6 + 1, y + 5 + 1, x + 6 + 2, y + 5 + 1);
			g.DrawLine(borderPen, x + 6 + 1, y + 5 + 3, x + 6 + 2, y + 5 + 3);
			g.DrawLine(borderPen, x + 6 + 2, y + 5, x + 6 + 2, y + 5 + 4);
		}

		/// <summary>
		/// The same glyph mirrored, with the band along the right edge.
		/// </summary>
		private void DrawTipLeft(Graphics g, Pen borderPen, Brush fill, int x, int y)
		{
			g.DrawRectangle(borderPen, x, y, 12, 14);
			g.DrawRectangle(borderPen, x + 12 - 4, y, 4, 14);

			g.FillRectangle(fill, x + 12 - 4 + 1, y + 1, 3, 13);

			g.DrawLine(borderPen, x + 12 - 6, y + 5 + 2, x + 12 - 6 - 4, y + 5 + 2);
			g.DrawLine(borderPen, x + 12 - 6 - 1, y + 5 + 1, x + 12 - 6 - 2, y + 5 + 1);
			g.DrawLine(borderPen, x + 12 - 6 - 1, y + 5 + 3, x + 12 - 6 - 2, y + 5 + 3);
			g.DrawLine(borderPen, x + 12 - 6 - 2, y + 5, x + 12 - 6 - 2, y + 5 + 4);
		}

		/// <summary>
		/// Rotated version: a 14 by 12 outline with the band along the top edge.
		/// </summary>
		private void DrawTipRight(Graphics g, Pen borderPen, Brush fill, int x, int y)
		{
			g.DrawRectangle(borderPen, x, y, 14, 12);
			g.DrawRectangle(borderPen, x, y, 14, 4);

			g.FillRectangle(fill, x + 1, y + 1, 13, 3);

			g.DrawLine(borderPen, x + 5 + 2, y + 6, x + 5 + 2, y + 6 + 4);
			g.DrawLine(borderPen, x + 5 + 1, y + 6 + 1, x + 5 + 1, y + 6 + 2);
			g.DrawLine(borderPen, x + 5 + 3, y + 6 + 1, x + 5 + 3, y + 6 + 2);
			g.DrawLine(borderPen, x + 5, y + 6 + 2, x + 5 + 4, y + 6 + 2);
		}

		/// <summary>
		/// A 14 by 12 outline with the band along the bottom edge.
		/// </summary>
		private void DrawTipUp(Graphics g, Pen borderPen, Brush fill, int x, int y)
		{
			g.DrawRectangle(borderPen, x, y, 14, 12);
			g.DrawRectangle(borderPen, x, y + 12 - 4, 14, 4);

			g.FillRectangle(fill, x + 1, y + 12 - 4 + 1, 13, 3);

			g.DrawLine(borderPen, x + 5 + 2, y + 12 - 6, x + 5 + 2, y + 12 - 6 - 4);
			g.DrawLine(borderPen, x + 5 + 1, y + 12 - 6 - 1, x + 5 + 1, y + 12 - 6 - 2);
			g.DrawLine(borderPen, x + 5 + 3, y + 12 - 6 - 1, x + 5 + 3, y + 12 - 6 - 2);
			g.DrawLine(borderPen, x + 5, y + 12 - 6 - 2, x + 5 + 4, y + 12 - 6 - 2);
		}

		/// <summary>
		/// Glyph for the round middle target: a 14-pixel box traced line by line, with its bottom
		/// edge dipping at x+7 and an inner line at y+11 running from there to the right side.
		/// </summary>
		private void DrawPointDown(Graphics g, Pen borderPen, Brush fill, int x, int y)
		{
			g.DrawLine(borderPen, x, y, x, y + 13);
			g.DrawLine(borderPen, x, y + 13, x + 1, y + 14);
			g.DrawLine(borderPen, x + 1, y + 14, x + 6, y + 14);
			g.DrawLine(borderPen, x + 6, y + 14, x + 7, y + 13);
			g.DrawLine(borderPen, x + 7, y + 13, x + 8, y + 14);
			g.DrawLine(borderPen, x + 8, y + 14, x + 13, y + 14);
			g.DrawLine(borderPen, x + 13, y + 14, x + 14, y + 13);
			g.DrawLine(borderPen, x + 14, y + 13, x + 14, y + 0);
			g.DrawLine(borderPen, x + 14, y + 0, x + 0, y + 0);
			g.DrawLine(borderPen, x + 7, y + 13, x + 7, y + 13 - 2);
			g.DrawLine(borderPen, x + 7, y + 13 - 2, x + 14, y + 13 - 2);
			// The fills stop one pixel inside the outline, and the lower-right part under the
			// inner line is left unfilled.
			g.FillRectangle(fill, x + 1, y + 1, 13, 10);
			g.FillRectangle(fill, x + 1, y + 13 - 2, 6, 3);
		}

		/// <summary>
		/// Outlines a tab path in its base colour, drawn last so the edge covers the ends of the
		/// gradient strips.
		/// </summary>
		private void DrawCircleOutline(Graphics g, Color color, GraphicsPath indicatorPath)
		{
			using(Pen outlinePen = new Pen(color))
				g.DrawPath(outlinePen, indicatorPath);
		}
		#endregion
	}
}
