/*
 * Paints toolbar-style commands (buttons, tabs, separators, grippers) with GDI+ for each supported
 * VisualStyle, and supplies the colour and text-measuring helpers they use. DrawButtonCommand and
 * DrawTabCommand paint in three passes: background, then image and text, then edge, so borders end
 * up on top. Each pass switches on VisualStyle and ItemState, and the Office2007 styles hand their
 * work to Office2007Renderer. Content layout measures the text and decides whether the image and
 * the text both fit along the chosen edge. It then calls ImageRect first, because TextRect needs
 * the image rectangle that ImageRect returns. Three marker images are loaded once into static
 * fields; CheckSize reads the check mark one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;

namespace jQO2
{
	/// <summary>
	/// Has no instance state: every member is static, and the only shared data are the three images
	/// set by the static constructor.
	/// </summary>
	internal class CommandPainter
	{
		#region Static Fields
		/// <summary>
		/// Its size is what CheckSize returns.
		/// </summary>
		private static yk96 checkMarkImage;
		private static yk96 radioCheckMarkImage;
		private static yk96 subMenuMarkImage;

		#endregion

		#region Construction
		/// <summary>
		/// Runs once, before the first use of any member. It loads the three marker bitmaps from
		/// embedded resources and wraps each in a yk96. If a load throws, the type initializer
		/// fails and every later use of the class fails with it.
		/// </summary>
		static CommandPainter()
		{
			Bitmap img1 = ResourceHelper.LoadBitmap(typeof(CommandPainter), "Crownwood.DotNetMagic.Resources.MenuCheckMark.bmp", new Point(0, 0));
			Bitmap img2 = ResourceHelper.LoadBitmap(typeof(CommandPainter), "Crownwood.DotNetMagic.Resources.MenuRadioCheckMark.bmp", new Point(0, 0));
			Bitmap img3 = ResourceHelper.LoadBitmap(typeof(CommandPainter), "Crownwood.DotNetMagic.Resources.MenuSubMenuMark.bmp", new Point(0, 0));

			checkMarkImage = new yk96(img1);
			radioCheckMarkImage = new yk96(img2);
			subMenuMarkImage = new yk96(img3);
		}

		#endregion

		#region Public

		/// <summary>
		/// The order matters: background first, content over it, edge last so nothing paints over
		/// the border. Only the first fifteen arguments to the back pass line up by meaning. From
		/// there on they bind by position: foreColor arrives as backColor, lightColor as
		/// pressedDarkColor, and so on down the list.
		/// </summary>
		public static void DrawButtonCommand(Graphics graphics, VisualStyle style, LayoutDirection direction, Rectangle rect, ItemState state,
			bool showFocus, TextEdge edge, Font font, Color foreFocusColor, Color foreColor,
			string text, yk96 image, ImageAttributes attr, Color lightColor, Color shadowColor,
			Color backColor, Color backDarkColor, Color backLightColor, Color backPressedColor, Color borderColor,
			ButtonStyle buttonStyle, bool toggleState, bool showLowlight, bool drawEdge,
			StringAlignment alignH, StringAlignment alignV)
		{
			// Draw background first
			DrawButtonCommandBack(graphics, style, direction, rect, state, foreColor, lightColor, shadowColor,
				backColor, backDarkColor, backLightColor, backPressedColor, borderColor, buttonStyle, toggleState);

			// Now draw content
			DrawButtonCommandContent(graphics, style, direction, rect, state, showFocus, edge, font,
				foreFocusColor, foreColor, text, image, attr, showLowlight, alignH, alignV, drawEdge);

			// Now draw edge last so it is ontop of any background and content
			DrawButtonCommandEdge(graphics, style, direction, rect, state, foreColor, lightColor, shadowColor,
				backColor, backDarkColor, backLightColor, backPressedColor, borderColor,
				buttonStyle, toggleState, drawEdge);
		}

		/// <summary>
		/// Fills only the background. In the Office2003/IDE2005 styles, a plain button in Normal
		/// state gets no fill, so whatever is already under it shows through. Styles and states not
		/// named in a switch leave the area untouched.
		/// </summary>
		public static void DrawButtonCommandBack(Graphics graphics, VisualStyle style, LayoutDirection direction, Rectangle rect, ItemState state,
			Color backColor, Color pressedDarkColor, Color pressedLightColor, Color hotDarkColor,
			Color hotLightColor, Color toggleDarkColor, Color toggleLightColor, Color borderColor,
			ButtonStyle buttonStyle, bool toggleState)
		{
			switch (style)
			{
				case VisualStyle.Plain:
					// A toggled Plain button at rest is shown as a 50% hatch of the back colour
					// and a lighter shade. Any other case gets a flat fill.
					if ((buttonStyle == ButtonStyle.ToggleButton) && toggleState && (state == ItemState.Normal))
					{
						using (HatchBrush b = new HatchBrush(HatchStyle.Percent50, backColor, ControlPaint.Light(backColor)))
							graphics.FillRectangle(b, rect);
					}
					else
					{
						using (SolidBrush b = new SolidBrush(backColor))
							graphics.FillRectangle(b, rect);
					}
					break;
				case VisualStyle.Office2003:
				case VisualStyle.IDE2005:
					// A LinearGradientBrush angle of 90 runs the gradient top to bottom, so
					// horizontal bars shade vertically. Vertical bars use 0 and shade left to
					// right.
					float angle = (direction == LayoutDirection.Horizontal) ? 90 : 0;

					// A toggled button always gets a gradient, dark to light. At rest it uses the
					// toggle colours; Pressed, HotTrack and Open share the pressed pair.
					if ((buttonStyle == ButtonStyle.ToggleButton) && toggleState)
					{
						// Depends on state for fill type
						if ((rect.Width > 0) && (rect.Height > 0))
						{
							switch (state)
							{
								case ItemState.Normal:
									using (Brush b = new LinearGradientBrush(rect, toggleDarkColor, toggleLightColor, angle))
										graphics.FillRectangle(b, rect);
									break;
								case ItemState.Pressed:
								case ItemState.HotTrack:
								case ItemState.Open:
									using (Brush b = new LinearGradientBrush(rect, pressedDarkColor, pressedLightColor, angle))
										graphics.FillRectangle(b, rect);
									break;
							}
						}
					}
					else
					{
						// Depends on state for fill type
						if ((rect.Width > 0) && (rect.Height > 0))
						{
							switch (state)
							{
								case ItemState.Normal:
									break;
								case ItemState.Pressed:
									using (Brush itemBrush = new LinearGradientBrush(rect, pressedDarkColor, pressedLightColor, angle))
										graphics.FillRectangle(itemBrush, rect);
									break;
								case ItemState.HotTrack:
								case ItemState.Open:
									using (Brush itemBrush = new LinearGradientBrush(rect, hotDarkColor, hotLightColor, angle))
										graphics.FillRectangle(itemBrush, rect);
									break;
							}
						}
					}
					break;
				case VisualStyle.Office2007Blue:
				case VisualStyle.Office2007Silver:
				case VisualStyle.Office2007Black:
				case VisualStyle.Office2007Seven:
					// Uses the same empty-rectangle guard as above before handing the whole back
					// pass to Office2007Renderer.
					if ((rect.Width > 0) && (rect.Height > 0))
						Office2007Renderer.DrawButtonCommandBack(graphics, style, direction, rect,
							state, buttonStyle, toggleState, true);
					break;
			}
		}

		public static void DrawButtonCommandContent(Graphics graphics, VisualStyle style, LayoutDirection direction, Rectangle rect, ItemState state,
			bool showFocus, TextEdge edge, Font font, Color foreFocusColor, Color foreColor,
			string text, yk96 image, ImageAttributes attr, bool showLowlight,
			StringAlignment alignH, StringAlignment alignV, bool drawEdge)
		{
			// Picks one of three layouts. With no usable image, only text is drawn. With no text,
			// only the image is drawn, centred. With both, they are laid out side by side along
			// the text edge.
			if ((image == null) || (image.AkfP() == null))
			{
				// Just text, no point measuring image stuff
				DrawText(graphics, style, direction, state, showFocus, rect, font,
					foreFocusColor, foreColor, alignH, alignV, text, drawEdge);
			}
			else if ((text == null) || (text.Length == 0))
			{
				// Just image, no point measuring text stuff
				DrawCommandImage(graphics, style, state, showFocus, rect, foreColor, image, attr, showLowlight);
			}
			else
			{
				// Find out total width/height of text we want to draw
				Size textSize = MeasureText(graphics, font, text);
				// rectEdge is the room along the layout axis, totalEdge is image plus text along
				// that axis, and imageEdge is the image alone. For a vertical bar, the axes swap,
				// because the text is drawn rotated.
				int rectEdge = 0;
				int totalEdge = 0;
				int imageEdge = 0;

				if (direction == LayoutDirection.Horizontal)
				{
					switch (edge)
					{
						case TextEdge.Left:
						case TextEdge.Right:
							rectEdge = rect.Width;
							totalEdge = image.MkfC(style).Width + textSize.Width;
							imageEdge = image.MkfC(style).Width;
							break;
						case TextEdge.Top:
						case TextEdge.Bottom:
							rectEdge = rect.Height;
							totalEdge = image.MkfC(style).Height + textSize.Height;
							imageEdge = image.MkfC(style).Height;
							break;
					}
				}
				else
				{
					switch (edge)
					{
						case TextEdge.Left:
						case TextEdge.Right:
							rectEdge = rect.Height;
							totalEdge = image.MkfC(style).Height + textSize.Width;
							imageEdge = image.MkfC(style).Width;
							break;
						case TextEdge.Top:
						case TextEdge.Bottom:
							rectEdge = rect.Width;
							totalEdge = image.MkfC(style).Width + textSize.Height;
							imageEdge = image.MkfC(style).Height;
							break;
					}
				}

				// We know have all the information we need
				if (rectEdge <= imageEdge)
				{
					// Not enough room for any text, so just draw the image
					DrawCommandImage(graphics, style, state, showFocus, rect, foreColor, image, attr, showLowlight);
				}
				else if (rectEdge <= totalEdge)
				{
					// No room for spacing, draw the image without a gap
					Rectangle imageRect = ImageRect(rect, image.MkfC(style), edge, direction, 0);
					// rectEdge is greater than imageEdge but no more than totalEdge. The image is
					// pushed against its side with a gap of 0, and the text takes whatever is
					// left, trimmed with an ellipsis if needed.
					DrawCommandImage(graphics, style, state, showFocus, imageRect, foreColor, image, attr, showLowlight);

					// Now the text
					Rectangle textRect = TextRect(rect, imageRect, edge, direction, 0);
					DrawText(graphics, style, direction, state, showFocus, textRect, font, foreFocusColor,
						foreColor, alignH, alignV, text, drawEdge);
				}
				else
				{
					// Image and Text can be draw in the space available, so
					// give some spacing thats a multiple of 3 so that the image and text
					// are centred in the drawing area
					int diff = (rectEdge - totalEdge) / 3;

					// The image is easy to draw
					Rectangle imageRect = ImageRect(rect, image.MkfC(style), edge, direction, diff);
					// Spare room is split into three equal gaps: outer edge, between image and
					// text, and far edge. Example: horizontal, TextEdge.Left, rect 0..100, image
					// width 16, text width 40. Then totalEdge is 56 and diff is (100-56)/3 = 14.
					// The image lands at x 70..86, and the text at x 14 with width 70-0-28 = 42.
					DrawCommandImage(graphics, style, state, showFocus, imageRect, foreColor, image, attr, showLowlight);

					// Now the text
					Rectangle textRect = TextRect(rect, imageRect, edge, direction, diff);
					// TextRect needs the imageRect just computed, because it measures the text
					// band from the image's near side.
					DrawText(graphics, style, direction, state, showFocus, textRect, font, foreFocusColor,
						foreColor, alignH, alignV, text, drawEdge);
				}
			}
		}

		public static void DrawButtonCommandEdge(Graphics graphics, VisualStyle style, LayoutDirection direction, Rectangle rect, ItemState state,
			Color foreColor, Color lightColor, Color shadowColor, Color backColor, Color backDarkColor, Color backLightColor, Color backPressedColor,
			Color borderColor, ButtonStyle buttonStyle, bool toggleState, bool drawEdge)
		{
			// GDI+ DrawRectangle with a one-pixel pen covers Width+1 by Height+1 pixels. Shrinking
			// by one keeps the outline inside rect.
			Rectangle inside = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);

			switch (style)
			{
				case VisualStyle.Office2003:
				case VisualStyle.IDE2005:
					// In these styles a toggled button always shows a border in borderColor,
					// whatever its state.
					if ((buttonStyle == ButtonStyle.ToggleButton) && toggleState)
						using (Pen p = new Pen(borderColor))
							graphics.DrawRectangle(p, inside);
					else
					{
						switch (state)
						{
							case ItemState.Normal:
								// drawEdge only affects the Normal state. It draws a faint
								// outline, taken from a darkened then lightened fore colour.
								if (drawEdge)
									using (Pen p = new Pen(ControlPaint.Light(ControlPaint.Dark(foreColor))))
										graphics.DrawRectangle(p, inside);
								break;
							case ItemState.HotTrack:
							case ItemState.Pressed:
							case ItemState.Open:
								using (Pen p = new Pen(borderColor))
									graphics.DrawRectangle(p, inside);
								break;
						}
					}
					break;
				case VisualStyle.Plain:
					// A toggled Plain button stays sunken in every state. Otherwise, hover and
					// Open look raised and Pressed looks sunken.
					if ((buttonStyle == ButtonStyle.ToggleButton) && toggleState)
						DrawSunkenBorder(graphics, inside, foreColor);
					else
					{
						switch (state)
						{
							case ItemState.Normal:
								if (drawEdge)
									ControlPaint.DrawBorder(graphics, inside, ControlPaint.Light(ControlPaint.Dark(foreColor)), ButtonBorderStyle.Solid);
								break;
							case ItemState.HotTrack:
							case ItemState.Open:
								DrawRaisedBorder(graphics, inside, foreColor);
								break;
							case ItemState.Pressed:
								DrawSunkenBorder(graphics, inside, foreColor);
								break;
						}
					}
					break;
				case VisualStyle.Office2007Blue:
				case VisualStyle.Office2007Silver:
				case VisualStyle.Office2007Black:
				case VisualStyle.Office2007Seven:
					// Office2007 styles draw an outline only for a standalone button at rest with
					// drawEdge set. The outline uses the full rect, not the inset one.
					if (drawEdge && buttonStyle == ButtonStyle.Standalone && state == ItemState.Normal)
						Office2007Renderer.DrawButtonBorder(graphics, style, rect);
					break;
			}
		}

		public static void DrawText(Graphics graphics, VisualStyle style, LayoutDirection direction, ItemState state, bool showFocus,
			Rectangle rect, Font font, Color foreFocusColor, Color foreColor, StringAlignment textAlignH,
			StringAlignment textAlignV, string wordText, bool drawEdge)
		{
			// Text is kept on a single line and trimmed with an ellipsis when it does not fit.
			// Alignment comes straight from the caller.
			using (StringFormat wordFormat = new StringFormat())
			{
				wordFormat.FormatFlags = StringFormatFlags.NoWrap;
				wordFormat.Alignment = textAlignH;
				wordFormat.LineAlignment = textAlignV;
				wordFormat.Trimming = StringTrimming.EllipsisCharacter;
				// With HotkeyPrefix.Show, an '&' is not drawn; the character after it is drawn
				// underlined.
				wordFormat.HotkeyPrefix = HotkeyPrefix.Show;

				if (direction == LayoutDirection.Vertical)
					wordFormat.FormatFlags |= StringFormatFlags.DirectionVertical;

				// When showFocus is true the text is drawn in a real colour. When false, it is
				// drawn in SystemColors.GrayText further down.
				if (showFocus)
				{
					Color fore;

					switch (style)
					{
						case VisualStyle.Office2007Blue:
						case VisualStyle.Office2007Silver:
						case VisualStyle.Office2007Black:
						case VisualStyle.Office2007Seven:
							// For Office2007 at rest with no edge, the style's inactive tab text
							// colour is used instead of foreFocusColor.
							if ((state == ItemState.Normal) && (!drawEdge))
								fore = Office2007ColorTable.TabInactiveTextColor(style, OfficeStyle.Light);
							else
								fore = foreFocusColor;
							break;
						default:
							fore = foreFocusColor;
							break;
					}

					// A pressed Plain item shifts its text one pixel right and down, matching the
					// one-pixel shift DrawCommandImage gives the image.
					if ((style == VisualStyle.Plain) && state == ItemState.Pressed)
						rect.Offset(1, 1);

					using (SolidBrush linkBrush = new SolidBrush(fore))
						graphics.DrawString(wordText, font, linkBrush, rect, wordFormat);
					return;
				}

				// A style outside these cases draws no text at all when showFocus is false.
				switch (style)
				{
					case VisualStyle.Plain:
						// Plain draws a white copy one pixel down-right first, then the grey text
						// over it, giving an etched look.
						Rectangle rectShadow = rect;
						rectShadow.Offset(1, 1);
						graphics.DrawString(wordText, font, Brushes.White, rectShadow, wordFormat);
						using (SolidBrush foreBrush = new SolidBrush(SystemColors.GrayText))
							graphics.DrawString(wordText, font, foreBrush, rect, wordFormat);
						return;
					case VisualStyle.IDE2005:
					case VisualStyle.Office2003:
					case VisualStyle.Office2007Blue:
					case VisualStyle.Office2007Silver:
					case VisualStyle.Office2007Black:
					case VisualStyle.Office2007Seven:
						using (SolidBrush foreBrush = new SolidBrush(SystemColors.GrayText))
							graphics.DrawString(wordText, font, foreBrush, rect, wordFormat);
						return;
				}
			}
		}

		public static void DrawCommandImage(Graphics g, VisualStyle style, ItemState state, bool showFocus, Rectangle rect,
			Color foreColor, yk96 image, ImageAttributes attr, bool showLowlight)
		{
			// The image size always comes from image.vkf2(). Which Image is drawn depends on
			// style, showFocus and state.
			switch (style)
			{
				case VisualStyle.Plain:
					if (!showFocus)
					{
						// With showFocus false, the ckfF() image is drawn first, shifted one pixel
						// right and down. Then mkfA(foreColor) is drawn at the unshifted place on
						// top.
						Rectangle shadowRect = new Rectangle(rect.Left + 1, rect.Top + 1,
							rect.Width - 1, rect.Height - 1);
						DrawImageCentred(g, shadowRect, image.vkf2(), image.ckfF(), attr);
						DrawImageCentred(g, rect, image.vkf2(), image.mkfA(foreColor), attr);
						return;
					}
					switch (state)
					{
						case ItemState.Normal:
						case ItemState.HotTrack:
						case ItemState.Open:
							DrawImageCentred(g, rect, image.vkf2(), image.AkfP(), attr);
							break;
						case ItemState.Pressed:
							// Pressed uses the same one-pixel shift as the text, so image and
							// caption move together.
							Rectangle bounceRect = new Rectangle(rect.Left + 1, rect.Top + 1,
								rect.Width - 1, rect.Height - 1);
							DrawImageCentred(g, bounceRect, image.vkf2(), image.AkfP(), attr);
							break;
					}
					break;
				case VisualStyle.Office2003:
				case VisualStyle.IDE2005:
				case VisualStyle.Office2007Blue:
				case VisualStyle.Office2007Silver:
				case VisualStyle.Office2007Black:
				case VisualStyle.Office2007Seven:
					// These styles draw the mkfA(foreColor) image when showFocus is false, and the
					// AkfP() image otherwise, with no pressed shift.
					if (!showFocus)
						DrawImageCentred(g, rect, image.vkf2(), image.mkfA(foreColor), attr);
					else if ((state == ItemState.Normal) ||
						(state == ItemState.Pressed) ||
						(state == ItemState.HotTrack) ||
						(state == ItemState.Open))
						DrawImageCentred(g, rect, image.vkf2(), image.AkfP(), attr);
					break;
			}
		}

		/// <summary>
		/// Centres image in rect at imageSize. Along any axis where the image is larger than rect,
		/// it is pinned to the rect's edge and clipped to the rect's size. A null image draws
		/// nothing.
		/// </summary>
		public static void DrawImageCentred(Graphics graphics, Rectangle rect, Size imageSize, Image image, ImageAttributes attr)
		{
			if (image != null)
			{
				// Find out difference between button drawing area and image width/height
				int xOffset = (int)Math.Round((decimal)(rect.Width - imageSize.Width) / 2, MidpointRounding.AwayFromZero);
				// Rounding is done in decimal with AwayFromZero, so a half pixel goes up. Example:
				// rect width 21, image width 16 gives 2.5, which becomes 3; rect width 24 gives
				// exactly 4.
				int yOffset = (int)Math.Round((decimal)(rect.Height - imageSize.Height) / 2, MidpointRounding.AwayFromZero);

				// Decide how big the destination rectangle will be.
				if ((rect.Width >= imageSize.Width) && (rect.Height >= imageSize.Height))
				{
					// Both axes fit. The source rectangle is the top-left imageSize area of the
					// image, drawn at its own size.
					Rectangle imageDest = new Rectangle(rect.Left + xOffset, rect.Top + yOffset, imageSize.Width, imageSize.Height);

					if (attr != null)
						graphics.DrawImage(image, imageDest, 0, 0, imageSize.Width, imageSize.Height, GraphicsUnit.Pixel, attr);
					else
						graphics.DrawImage(image, imageDest, 0, 0, imageSize.Width, imageSize.Height, GraphicsUnit.Pixel);
				}
				else
				{
					// At least one axis overflows. Only the overflowing axes lose their offset and
					// size; an axis that fits keeps its centring. Example: rect 10x30, image
					// 16x16. Width becomes 10 at x offset 0, and the y offset stays 7.
					int xDiff = imageSize.Width - rect.Width;
					int yDiff = imageSize.Height - rect.Height;

					// Not enough room for the image in at least one direction
					if (xDiff > 0)
					{
						xOffset = 0;
						imageSize.Width = rect.Width;
					}
					if (yDiff > 0)
					{
						yOffset = 0;
						imageSize.Height = rect.Height;
					}

					Rectangle imageDest = new Rectangle(rect.Left + xOffset, rect.Top + yOffset, imageSize.Width, imageSize.Height);

					// Here the source is the whole image while the destination is the reduced
					// rectangle, so GDI+ scales the image down to fit.
					if (attr != null)
						graphics.DrawImage(image, imageDest, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, attr);
					else
						graphics.DrawImage(image, imageDest, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel);
				}
			}
		}

		/// <summary>
		/// Same three-pass order as DrawButtonCommand. The content pass runs with no
		/// ImageAttributes, centred alignment and drawEdge false.
		/// </summary>
		public static void DrawTabCommand(Graphics graphics, VisualStyle style, LayoutDirection direction, Rectangle rect, ItemState state,
			bool showFocus, TextEdge edge, Font font, Color foreFocusColor, Color foreColor,
			string text, yk96 image, Color lightColor, Color shadowColor, Color backLightColor,
			Color backDarkColor, Color backColor, Color backPressedColor, OmitEdge omit)
		{
			// Draw background first
			DrawTabCommandBack(graphics, style, direction, rect, state, foreColor, lightColor, shadowColor,
				backLightColor, backDarkColor, backColor);

			// Now draw content
			DrawButtonCommandContent(graphics, style, direction, rect, state, showFocus, edge, font,
				foreFocusColor, foreColor, text, image, null, false,
				StringAlignment.Center, StringAlignment.Center, false);

			// Now draw edge last so it is ontop of any background and content
			DrawTabCommandEdge(graphics, style, direction, rect, state, foreColor, lightColor, shadowColor,
				backLightColor, backDarkColor, backPressedColor, omit);
		}

		/// <summary>
		/// Each Office2003/IDE2005 state has its own solid fill, passed in by the caller. Plain
		/// fills with foreColor in every state. Other styles paint no tab background.
		/// </summary>
		public static void DrawTabCommandBack(Graphics graphics, VisualStyle style, LayoutDirection direction, Rectangle rect, ItemState state,
			Color foreColor, Color lightColor, Color shadowColor, Color backLightColor, Color backDarkColor,
			Color backColor)
		{
			switch (style)
			{
				case VisualStyle.Office2003:
				case VisualStyle.IDE2005:
					switch (state)
					{
						case ItemState.Normal:
							using (SolidBrush b = new SolidBrush(foreColor))
								graphics.FillRectangle(b, rect);
							break;
						case ItemState.HotTrack:
							using (SolidBrush b = new SolidBrush(shadowColor))
								graphics.FillRectangle(b, rect);
							break;
						case ItemState.Pressed:
							using (SolidBrush b = new SolidBrush(lightColor))
								graphics.FillRectangle(b, rect);
							break;
						case ItemState.Open:
							using (SolidBrush b = new SolidBrush(backColor))
								graphics.FillRectangle(b, rect);
							break;
					}
					break;
				case VisualStyle.Plain:
					using (SolidBrush b = new SolidBrush(foreColor))
						graphics.FillRectangle(b, rect);
					break;
			}
		}

		/// <summary>
		/// Uses the same one-pixel inset as the button edge so the outline stays inside rect.
		/// </summary>
		public static void DrawTabCommandEdge(Graphics graphics, VisualStyle style, LayoutDirection direction, Rectangle rect, ItemState state,
			Color foreColor, Color lightColor, Color shadowColor, Color backLightColor, Color backDarkColor,
			Color backPressedColor, OmitEdge omit)
		{
			Rectangle inside = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);

			switch (style)
			{
				case VisualStyle.Plain:
					switch (state)
					{
						case ItemState.Normal:
							break;
						case ItemState.HotTrack:
							DrawRaisedBorder(graphics, inside, foreColor);
							break;
						case ItemState.Pressed:
						case ItemState.Open:
							DrawSunkenBorder(graphics, inside, foreColor);
							break;
					}
					break;
				case VisualStyle.Office2003:
				case VisualStyle.IDE2005:
					switch (state)
					{
						case ItemState.Normal:
							break;
						case ItemState.HotTrack:
						case ItemState.Pressed:
							using (Pen p = new Pen(backDarkColor))
								graphics.DrawRectangle(p, inside);
							break;
						case ItemState.Open:
							// An Open tab gets a full outline only when omit is None. Otherwise
							// each side is drawn as its own line, skipping the side named by omit
							// so that side stays open.
							if (omit == OmitEdge.None)
							{
								using (Pen p = new Pen(backPressedColor))
									graphics.DrawRectangle(p, inside);
							}
							else
							{
								using (Pen p = new Pen(backPressedColor))
								{
									if (omit != OmitEdge.Top)
										graphics.DrawLine(p, inside.Left, inside.Top, inside.Right, inside.Top);

									if (omit != OmitEdge.Bottom)
										graphics.DrawLine(p, inside.Left, inside.Bottom, inside.Right, inside.Bottom);

									if (omit != OmitEdge.Left)
										graphics.DrawLine(p, inside.Left, inside.Top, inside.Left, inside.Bottom);

									if (omit != OmitEdge.Right)
										graphics.DrawLine(p, inside.Right, inside.Top, inside.Right, inside.Bottom);
								}
							}
							break;
					}
					break;
			}
		}

		public static void DrawMenuCommand(Graphics g, VisualStyle style, Rectangle rect, ItemState state,
			bool showChecked, Font font, string text, Shortcut shortcut, bool showShortcut, bool showSubMenu,
			bool enabled, bool defItem, Size imageSize, yk96 image, Color backSelectedLight, Color backSelectedDark,
			Color backPressed, Color foreDisabled, Color foreShortcut, Color fore, Color backMenu,
			Color backMenuBorder)
		{
			int spaceOnRight = 0;

			if (showSubMenu)
			{
				// Room to contain the fixed check/radio image
				spaceOnRight = CheckSize.Width;

				// Plus small gap before the text
				spaceOnRight += TextGap * 2;
			}

			if (imageSize.Width <= 0)
				// No image present, so add the width of a check mark, so that
				// we can line up menu text with menu items that do show a check
				// mark.
				spaceOnRight = CheckSize.Width;
			else
				// Room to contain the icon image supplied by the user
				spaceOnRight += imageSize.Width;

			// Plus small gap before the text
			spaceOnRight += TextGap * 2;

			// Room to contain drop arrow or submenu arrow
			int spaceOnFar = CheckSize.Width;

			// Room for a small right hand gap
			spaceOnFar += TextGap;
		}

		/// <summary>
		/// In a horizontal layout the separator is a vertical line, and in a vertical layout a
		/// horizontal one. Styles not listed here draw nothing.
		/// </summary>
		public static void DrawSeparator(Graphics graphics, VisualStyle style, LayoutDirection layout, Rectangle bounds,
			Color lightColor, Color darkColor)
		{
			switch (style)
			{
				case VisualStyle.Plain:
					using (Pen gray = new Pen(lightColor))
					{
						using (Pen white = new Pen(darkColor))
						{
							if (layout == LayoutDirection.Horizontal)
							{
								// The line pair sits at the centre. Example: bounds Left 0, Width
								// 8 gives lineX 3, so the two lines are at x 3 and x 4. Two pixels
								// are trimmed at the top and three at the bottom.
								int lineX = bounds.Left + ((bounds.Width - 2) / 2);
								graphics.DrawLine(gray, lineX, bounds.Top + 2, lineX, bounds.Bottom - 3);
								graphics.DrawLine(white, lineX + 1, bounds.Top + 2, lineX + 1, bounds.Bottom - 3);
							}
							else
							{
								int lineY = bounds.Top + ((bounds.Height - 2) / 2);
								graphics.DrawLine(gray, bounds.Left + 2, lineY, bounds.Right - 3, lineY);
								graphics.DrawLine(white, bounds.Left + 2, lineY + 1, bounds.Right - 3, lineY + 1);
							}
						}
					}
					break;
				case VisualStyle.IDE2005:
					using (Pen gray = new Pen(lightColor))
					{
						if (layout == LayoutDirection.Horizontal)
						{
							int lineX = bounds.Left + ((bounds.Width - 2) / 2);
							// The inset is one tenth of the length. Example: Height 25 gives space
							// 2, so the line runs from Top+2 to Bottom-4.
							int space = bounds.Height / 10;
							graphics.DrawLine(gray, lineX, bounds.Top + space, lineX, bounds.Bottom - space - 2);
						}
						else
						{
							int lineY = bounds.Top + ((bounds.Height - 2) / 2);
							int space = bounds.Width / 10;
							graphics.DrawLine(gray, bounds.Left + space, lineY, bounds.Right - space - 2, lineY);
						}
					}
					break;
				case VisualStyle.Office2003:
					using (Pen gray = new Pen(lightColor))
					{
						using (Pen white = new Pen(darkColor))
						{
							if (layout == LayoutDirection.Horizontal)
							{
								int lineX = bounds.Left + ((bounds.Width - 2) / 2);
								int space = bounds.Height / 10;
								graphics.DrawLine(gray, lineX, bounds.Top + space, lineX, bounds.Bottom - space - 2);
								// The second line is offset one pixel across and down. It is also
								// one pixel longer at the far end than the first line.
								graphics.DrawLine(white, lineX + 1, bounds.Top + space + 1, lineX + 1, bounds.Bottom - space - 1);
							}
							else
							{
								int lineY = bounds.Top + ((bounds.Height - 2) / 2);
								int space = bounds.Width / 10;
								graphics.DrawLine(gray, bounds.Left + space, lineY, bounds.Right - space - 2, lineY);
								graphics.DrawLine(white, bounds.Left + space + 1, lineY + 1, bounds.Right - space - 1, lineY + 1);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Lightest shade on the left and top, dark on the right and bottom. DrawSunkenBorder uses
		/// the same four lines with the two pens swapped.
		/// </summary>
		public static void DrawRaisedBorder(Graphics g, Rectangle rect, Color color)
		{
			using (Pen p1 = new Pen(ControlPaint.LightLight(color)))
			{
				using (Pen p2 = new Pen(ControlPaint.Dark(color)))
				{
					g.DrawLine(p1, rect.Left, rect.Bottom, rect.Left, rect.Top);
					g.DrawLine(p1, rect.Left, rect.Top, rect.Right, rect.Top);
					g.DrawLine(p2, rect.Right, rect.Top, rect.Right, rect.Bottom);
					g.DrawLine(p2, rect.Right, rect.Bottom, rect.Left, rect.Bottom);
				}
			}
		}

		public static void DrawSunkenBorder(Graphics g, Rectangle rect, Color color)
		{
			using (Pen p1 = new Pen(ControlPaint.LightLight(color)))
			{
				using (Pen p2 = new Pen(ControlPaint.Dark(color)))
				{
					g.DrawLine(p2, rect.Left, rect.Bottom, rect.Left, rect.Top);
					g.DrawLine(p2, rect.Left, rect.Top, rect.Right, rect.Top);
					g.DrawLine(p1, rect.Right, rect.Top, rect.Right, rect.Bottom);
					g.DrawLine(p1, rect.Right, rect.Bottom, rect.Left, rect.Bottom);
				}
			}
		}

		/// <summary>
		/// When horizontal is false, the dots form a row across the width, centred vertically. When
		/// true, they form a column down the height, centred horizontally. The cross dimension must
		/// be at least 3 or nothing is drawn.
		/// </summary>
		public static void DrawGripper(Graphics g, VisualStyle visualStyle, Rectangle rect, Color dark, Color light,
			bool horizontal)
		{
			if (!horizontal)
			{
				if (rect.Height >= 3)
				{
					// Decide how many dots we can fit in the minimum width
					int dots = 0;
					// Example: Width 20 gives counter 12. That is over 3, so count is 12/4 = 3 and
					// dots is 3. The row width is 3+(3-1)*4 = 11, so start is (20-11)/2 = 4, and
					// the dots sit at x offsets 4, 8 and 12.
					int counter = rect.Width;
					counter -= 8;

					if (counter <= 3)
					{
						dots++;
						counter -= 3;
					}

					int count = counter / 4;
					dots += count;

					if (dots > 0)
					{
						int mid = (rect.Height - 3) / 2;
						int width = 3 + ((dots - 1) * 4);
						int start = (rect.Width - width) / 2;

						using (SolidBrush darkBrush = new SolidBrush(dark))
						{
							using (SolidBrush lightBrush = new SolidBrush(light))
							{
								for (int i = 0; i < dots; i++)
								{
									// Each dot is a light 2x2 square one pixel down-right, with a
									// dark 2x2 square drawn over it. Drawing in this order leaves
									// a light fringe on the lower-right. Dots repeat every 4
									// pixels.
									g.FillRectangle(lightBrush, rect.X + start + 1, rect.Y + mid + 1, 2, 2);
									g.FillRectangle(darkBrush, rect.X + start, rect.Y + mid, 2, 2);
									start += 4;
								}
							}
						}
					}
				}
			}
			else
			{
				if (rect.Width >= 3)
				{
					// Decide how many dots we can fit in the minimum height
					int dots = 0;
					// Same count and spacing as the row case, with width and height exchanged.
					int counter = rect.Height;
					counter -= 8;

					if (counter <= 3)
					{
						dots++;
						counter -= 3;
					}

					int count = counter / 4;
					dots += count;

					if (dots > 0)
					{
						int mid = (rect.Width - 3) / 2;
						int height = 3 + ((dots - 1) * 4);
						int start = (rect.Height - height) / 2;

						using (SolidBrush darkBrush = new SolidBrush(dark))
						{
							using (SolidBrush lightBrush = new SolidBrush(light))
							{
								for (int i = 0; i < dots; i++)
								{
									g.FillRectangle(lightBrush, rect.X + mid + 1, rect.Y + start + 1, 2, 2);
									g.FillRectangle(darkBrush, rect.X + mid, rect.Y + start, 2, 2);
									start += 4;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the Office2007 styles paint a button background here; every other style leaves the
		/// area as is.
		/// </summary>
		public static void DrawButtonBackground(Graphics g, Control c, VisualStyle style, Rectangle clientRect)
		{
			// Fill background according to style
			switch (style)
			{
				case VisualStyle.Office2007Blue:
				case VisualStyle.Office2007Silver:
				case VisualStyle.Office2007Black:
				case VisualStyle.Office2007Seven:
					Office2007Renderer.DrawButtonBackground(g, style, clientRect);
					break;
			}
		}

		/// <summary>
		/// Overload that fills the whole client area of c.
		/// </summary>
		public static void DrawGradientBackground(Graphics g, Control c, Color low, Color high, Color edge, bool useScreenDraw)
		{
			DrawGradientBackground(g, c, low, high, edge, useScreenDraw, c.ClientRectangle);
		}

		/// <summary>
		/// With useScreenDraw, the gradient runs left to right from edge to high, spread over the
		/// area of the owning form. Otherwise, r gets a flat fill in low. low is not used in the
		/// gradient case.
		/// </summary>
		public static void DrawGradientBackground(Graphics g, Control c, Color low, Color high, Color edge, bool useScreenDraw, Rectangle r)
		{
			// Fill background according to style
			if (useScreenDraw)
			{
				// Need the size of the topLevel form and position 
				// of this panel in client coordinates
				Form topForm = c.FindForm();
				// Turns the panel's client area into screen coordinates, so it can be re-expressed
				// relative to the form.
				Rectangle panelScreenRect = c.RectangleToScreen(c.ClientRectangle);

				Rectangle viewRect;
				if (topForm != null)
				{
					// viewRect is the panel's position inside the form, sized to the whole form.
					// If c has no form, its own client rectangle is used.
					viewRect = topForm.RectangleToClient(panelScreenRect);
					viewRect.Size = topForm.Size;
				}
				else
					viewRect = c.ClientRectangle;

				// Invert direction for positioning within brush area
				viewRect.X = -viewRect.X;
				// Negating the position makes the brush start at the form's origin as seen from
				// the panel. Example: a panel at (50,10) in a 400x300 form gets a brush over
				// (-50,-10,400,300). Each panel then paints its own slice of one form-wide
				// gradient.
				viewRect.Y = -viewRect.Y;

				// Drawing zero sized rectangles causes an exception
				if ((viewRect.Width > 0) && (viewRect.Height > 0))
				{
					// Skips the fill when the brush rectangle is empty, because
					// LinearGradientBrush throws for a zero width or height.
					using (LinearGradientBrush b = new LinearGradientBrush(viewRect, edge, high, 0f))
						g.FillRectangle(b, r);
				}
			}
			else
			{
				using (SolidBrush b = new SolidBrush(low))
					g.FillRectangle(b, r);
			}
		}

		/// <summary>
		/// When enabled, SystemColors.Highlight is returned as is, and any other colour is
		/// lightened once. The disabled colour comes from Nk93.ok9r with white and 130.
		/// </summary>
		public static Color SelectedBackColor(Color color_, bool enabled)
		{
			if (enabled)
			{
				// Color equality also compares whether a colour is a named or system colour. So
				// only a value obtained as SystemColors.Highlight takes this branch; a colour with
				// the same ARGB but no name does not.
				if (color_ == SystemColors.Highlight)
					return SystemColors.Highlight;
				else
					return ControlPaint.Light(color_);
			}
			else
				return Nk93.ok9r(color_, Color.White, 130);
		}

		/// <summary>
		/// SystemColors.Highlight maps to SystemColors.Window, and other colours get
		/// ControlPaint.LightLight. The disabled form uses Nk93.ok9r with white and 70.
		/// </summary>
		public static Color SelectedLightColor(Color color_, bool enabled)
		{
			if (enabled)
			{
				if (color_ == SystemColors.Highlight)
					return SystemColors.Window;
				else
					return ControlPaint.LightLight(color_);
			}
			else
				return Nk93.ok9r(color_, Color.White, 70);
		}

		/// <summary>
		/// The enabled result matches SelectedLightColor. When disabled, SelectedLightColor's
		/// disabled result is passed to Nk93.ok9r with menuBarStripe and 128.
		/// </summary>
		public static Color SelectedStripeColor(Color color_, Color menuBarStripe, bool enabled)
		{
			if (enabled)
			{
				if (color_ == SystemColors.Highlight)
					return SystemColors.Window;
				else
					return ControlPaint.LightLight(color_);
			}
			else
				return Nk93.ok9r(SelectedLightColor(color_, enabled), menuBarStripe, 128);
		}

		/// <summary>
		/// This and the next four helpers return the colour unchanged and ignore enabled.
		/// </summary>
		public static Color SelectedTextColor(Color color_, bool enabled)
		{
			return color_;
		}

		public static Color MenuTextColor(Color color_, bool enabled)
		{
			return color_;
		}

		public static Color MenuBorderColor(Color color_, bool enabled)
		{
			return color_;
		}

		public static Color TabTextColor(Color color_, bool enabled)
		{
			return color_;
		}

		public static Color TabBorderColor(Color color_, bool enabled)
		{
			return color_;
		}

		/// <summary>
		/// DarkEdgeColor and LightEdgeColor also ignore enabled: one always darkens the colour
		/// once, the other always lightens it once.
		/// </summary>
		public static Color DarkEdgeColor(Color color_, bool enabled)
		{
			return ControlPaint.Dark(color_);
		}

		public static Color LightEdgeColor(Color color_, bool enabled)
		{
			return ControlPaint.Light(color_);
		}

		/// <summary>
		/// Shortcut for the disabled branch of TextColor.
		/// </summary>
		public static Color DisabledTextColor(Color color_)
		{
			return TextColor(color_, false);
		}

		/// <summary>
		/// Enabled text keeps its colour. Disabled text is the result of Nk93.ok9r with white and
		/// 200.
		/// </summary>
		public static Color TextColor(Color color_, bool enabled)
		{
			if (enabled)
				return color_;
			else
				return Nk93.ok9r(color_, Color.White, 200);
		}

		/// <summary>
		/// SystemColors.Control maps to SystemColors.ControlDark; any other colour is darkened with
		/// ControlPaint.Dark. The disabled branch gives ControlPaint.Dark for every colour,
		/// including Control.
		/// </summary>
		public static Color SeparatorColor(Color color_, bool enabled)
		{
			if (enabled)
			{
				if (color_ == SystemColors.Control)
					return SystemColors.ControlDark;
				else
					return ControlPaint.Dark(color_);
			}
			else
				return ControlPaint.Dark(color_);
		}

		/// <summary>
		/// Truncates each float dimension and adds one, so the result never falls short. Example:
		/// 40.3 x 13.8 becomes 41 x 14.
		/// </summary>
		public static Size MeasureText(Graphics graphics, Font font, string text)
		{
			SizeF sizeF = graphics.MeasureString(text, font);
			return new Size((int)sizeF.Width + 1, (int)sizeF.Height + 1);
		}

		/// <summary>
		/// Measures the text's actual character extent inside a large 9999-pixel box. The width is
		/// the right edge of that extent plus one, and the height is the font's line height. A null
		/// text throws at text.Length.
		/// </summary>
		public static Size MeasureTextRange(Graphics graphics, Font font, string text)
		{
			RectangleF layoutRect = new RectangleF(0, 0, 9999, 9999);

			CharacterRange[] cr = new CharacterRange[1];
			cr[0] = new CharacterRange(0, text.Length);

			using (StringFormat format = new StringFormat())
			{
				format.SetMeasurableCharacterRanges(cr);
				layoutRect = graphics.MeasureCharacterRanges(text, font, layoutRect, format)[0].GetBounds(graphics);
			}

			return new Size((int)(layoutRect.Right + 1), (int)(font.GetHeight()));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Taken from the static check mark image loaded by the static constructor.
		/// </summary>
		public static Size CheckSize
		{
			get { return checkMarkImage.vkf2(); }
		}

		/// <summary>
		/// Fixed spacing of 2 pixels, used around menu text.
		/// </summary>
		public static int TextGap
		{
			get { return 2; }
		}

		#endregion

		#region Private

		/// <summary>
		/// Places an item of innerRect's size inside containerRect. It sits on the side opposite
		/// the text edge, gap pixels in from that side, and centred across the other axis. Example:
		/// TextEdge.Left with container 0..100, width 16 and gap 14 gives x 70.
		/// </summary>
		private static Rectangle ImageRect(Rectangle containerRect, Size innerRect, TextEdge edge, LayoutDirection direction, int gap)
		{
			// Transform the text edge depending on the direction of drawing
			if (direction == LayoutDirection.Vertical)
			{
				// For vertical drawing, the edge is rotated a quarter turn: Left becomes Top,
				// Right Bottom, Top Right and Bottom Left. TextRect applies the same mapping, so
				// the two always agree.
				switch (edge)
				{
					case TextEdge.Left:
						edge = TextEdge.Top;
						break;
					case TextEdge.Right:
						edge = TextEdge.Bottom;
						break;
					case TextEdge.Top:
						edge = TextEdge.Right;
						break;
					case TextEdge.Bottom:
						edge = TextEdge.Left;
						break;
				}
			}

			switch (edge)
			{
				// Text on top puts the image at the bottom, raised by gap. It is centred
				// horizontally; a container narrower than the item gives a negative offset.
				case TextEdge.Top:
					int x1 = (containerRect.Width - innerRect.Width) / 2;
					return new Rectangle(containerRect.Left + x1, (containerRect.Bottom - innerRect.Height) - gap,
						innerRect.Width, innerRect.Height);
				case TextEdge.Bottom:
					int x2 = (containerRect.Width - innerRect.Width) / 2;
					return new Rectangle(containerRect.Left + x2, containerRect.Top + gap, innerRect.Width, innerRect.Height);
				case TextEdge.Left:
					int y1 = (containerRect.Height - innerRect.Height) / 2;
					return new Rectangle((containerRect.Right - innerRect.Width) - gap, containerRect.Top + y1,
						innerRect.Width, innerRect.Height);
				default: // TextEdge.Right
					int y2 = (containerRect.Height - innerRect.Height) / 2;
					return new Rectangle(containerRect.Left + gap, containerRect.Top + y2, innerRect.Width, innerRect.Height);
			}
		}

		/// <summary>
		/// Returns the band between the container's text-side edge and the image rectangle. The
		/// band is inset by gap at both ends, so its length loses 2*gap. With a gap of 0 it runs
		/// right up to the image.
		/// </summary>
		private static Rectangle TextRect(Rectangle containerRect, Rectangle innerRect, TextEdge edge, LayoutDirection direction, int gap)
		{
			// Transform the text edge depending on the direction of drawing
			if (direction == LayoutDirection.Vertical)
			{
				switch (edge)
				{
					case TextEdge.Left:
						edge = TextEdge.Top;
						break;
					case TextEdge.Right:
						edge = TextEdge.Bottom;
						break;
					case TextEdge.Top:
						edge = TextEdge.Right;
						break;
					case TextEdge.Bottom:
						edge = TextEdge.Left;
						break;
				}
			}

			switch (edge)
			{
				case TextEdge.Top:
					// Top band: starts gap below the container top and ends gap above the image
					// top. The result is negative if the image reaches higher than that.
					return new Rectangle(containerRect.Left,
						containerRect.Top + gap,
						containerRect.Width,
						innerRect.Top - containerRect.Top - (gap * 2));
				case TextEdge.Bottom:
					return new Rectangle(containerRect.Left,
						innerRect.Bottom + gap,
						containerRect.Width,
						containerRect.Bottom - innerRect.Bottom - (gap * 2));
				case TextEdge.Left:
					return new Rectangle(containerRect.Left + gap,
						containerRect.Top,
						innerRect.Left - containerRect.Left - (gap * 2),
						containerRect.Height);
				default: // TextEdge.Right
					// Right band: starts gap after the image's right edge and runs to gap before
					// the container's right edge.
					return new Rectangle(innerRect.Right + gap,
						containerRect.Top,
						containerRect.Right - innerRect.Right - (gap * 2),
						containerRect.Height);
			}
		}

		#endregion
	}
}
