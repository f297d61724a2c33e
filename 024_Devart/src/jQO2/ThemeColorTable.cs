/*
 * Supplies the colours for drawing controls, choosing for each role either a fixed value from a
 * per-theme table or a value computed from the current SystemColors. Each public accessor takes a
 * VisualStyle and first calls EnsureThemeDetected to settle currentTheme. It then picks a branch
 * from that theme index and from whether the style is IDE2005. Detection is cached in
 * themeDetected until Reset is called or a colour-category user preference change clears the flag,
 * and the next accessor call then queries the theme again. The constructor subscribes to
 * SystemEvents.UserPreferenceChanged and Dispose removes that subscription, so each instance
 * should be disposed when it is no longer used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Crownwood.DotNetMagic.Common;
using Microsoft.Win32;

namespace jQO2
{
	/// <summary>
	/// Provides colours that follow the current Windows colour scheme.
	/// </summary>
	internal class ThemeColorTable :IDisposable
	{
		/// <summary>
		/// The first three theme values are positions into every Color[] table below, so each table
		/// holds exactly three entries in this order.
		/// </summary>
		private static int BlueTheme = 0;
		private static int OliveTheme = 1;
		private static int SilverTheme = 2;
		/// <summary>
		/// ClassicTheme is 3, one past the last table entry, so it never indexes an array; every
		/// accessor tests for it, or returns a system colour, before reaching a table lookup.
		/// </summary>
		private static int ClassicTheme = 3;
		/// <summary>
		/// False means currentTheme may be stale and must be recomputed by EnsureThemeDetected on
		/// the next accessor call.
		/// </summary>
		private bool themeDetected;
		/// <summary>
		/// Holds one of the four theme values above; it only reflects the system after
		/// EnsureThemeDetected has run.
		/// </summary>
		private int currentTheme;

		/// <summary>
		/// Fixed colours for the non-classic themes, indexed by currentTheme: entry 0 serves
		/// BlueTheme, 1 OliveTheme and 2 SilverTheme.
		/// </summary>
		private static Color[] BackColors =
			{
				Color.FromArgb(0xC3, 0xDA, 0xF9),
				Color.FromArgb(0xF1, 0xF0, 0xE3),
				Color.FromArgb(0xF2, 0xF2, 0xF7)
			};

		private static Color[] AlternateBackColors =
			{
				Color.FromArgb(0xC3, 0xDA, 0xF9),
				Color.FromArgb(0xF1, 0xF0, 0xE3),
				Color.FromArgb(0xF2, 0xF2, 0xF7)
			};

		private static Color[] DarkBackColors =
			{
				Color.FromArgb(0x9E, 0xBE, 0xF5),
				Color.FromArgb(0xD9, 0xD9, 0xA7),
				Color.FromArgb(0xD7, 0xD7, 0xE5)
			};

		private static Color[] BorderColors =
			{
				Color.FromArgb(0x59, 0x87, 0xD6),
				Color.FromArgb(0xAF, 0xC0, 0x82),
				Color.FromArgb(0xA8, 0xA7, 0xBF),
			};

		private static Color[] DarkBorderColors =
			{
				Color.FromArgb(0x03, 0x38, 0x93),
				Color.FromArgb(0x63, 0x7A, 0x44),
				Color.FromArgb(0x70, 0x6F, 0x91),
			};

		private static Color[] ActiveBorderColors =
			{
				Color.FromArgb(0x00, 0x2D, 0x96),
				Color.FromArgb(0x75, 0x8D, 0x5E),
				Color.FromArgb(0x7C, 0x7C, 0x94),
			};

		/// <summary>
		/// Several tables repeat the same value in all three slots, so for those roles the result
		/// does not vary among the three non-classic themes, only between them and the computed
		/// fallback.
		/// </summary>
		private static Color[] PressedColors =
			{
				Color.FromArgb(0xFE, 0x95, 0x4E),
				Color.FromArgb(0xFE, 0x95, 0x4E),
				Color.FromArgb(0xFE, 0x95, 0x4E),
			};

		private static Color[] PressedLightColors =
			{
				Color.FromArgb(0xFF, 0xD3, 0x8E),
				Color.FromArgb(0xFF, 0xD3, 0x8E),
				Color.FromArgb(0xFF, 0xD3, 0x8E),
			};

		private static Color[] HotLightColors =
			{
				Color.FromArgb(0xFF, 0xF4, 0xCC),
				Color.FromArgb(0xFF, 0xF4, 0xCC),
				Color.FromArgb(0xFF, 0xF4, 0xCC),
			};

		private static Color[] HotColors =
			{
				Color.FromArgb(0xFF, 0xD0, 0x91),
				Color.FromArgb(0xFF, 0xD0, 0x91),
				Color.FromArgb(0xFF, 0xD0, 0x91),
			};

		private static Color[] SelectedColors =
			{
				Color.FromArgb(0xFF, 0xD5, 0x8C),
				Color.FromArgb(0xFF, 0xD5, 0x8C),
				Color.FromArgb(0xFF, 0xD5, 0x8C),
			};

		private static Color[] SelectedDarkColors =
			{
				Color.FromArgb(0xFF, 0xAD, 0x56),
				Color.FromArgb(0xFF, 0xAD, 0x56),
				Color.FromArgb(0xFF, 0xAD, 0x56),
			};

		private static Color[] FrameColors =
			{
				Color.FromArgb(0x00, 0x2D, 0x96),
				Color.FromArgb(0x75, 0x8D, 0x5E),
				Color.FromArgb(0x7C, 0x7C, 0x94),
			};

		private static Color[] ActiveFrameColors =
			{
				Color.FromArgb(0x00, 0x00, 0x80),
				Color.FromArgb(0x3E, 0x5D, 0x38),
				Color.FromArgb(0x4B, 0x4B, 0x6F),
			};

		private static Color[] MenuBackColors =
			{
				Color.FromArgb(0xF6, 0xF6, 0xF6),
				Color.FromArgb(0xF4, 0xF4, 0xEE),
				Color.FromArgb(0xFD, 0xFA, 0xFF)
			};

		private static Color[] MenuBorderColors =
			{
				Color.FromArgb(0x6A, 0x8C, 0xCB),
				Color.FromArgb(0x60, 0x80, 0x58),
				Color.FromArgb(0x6E, 0x6D, 0x8F),
			};

		private static Color[] MenuHotColors =
			{
				Color.FromArgb(0xFF, 0xEE, 0xC2),
				Color.FromArgb(0xFF, 0xEE, 0xC2),
				Color.FromArgb(0xFF, 0xEE, 0xC2),
			};

		private static Color[] MenuSelectedColors =
			{
				Color.FromArgb(0xFF, 0xC0, 0x6F),
				Color.FromArgb(0xFF, 0xC0, 0x6F),
				Color.FromArgb(0xFF, 0xC0, 0x6F),
			};

		private static Color[] MenuPressedColors =
			{
				Color.FromArgb(0xFF, 0x80, 0x3E),
				Color.FromArgb(0xFF, 0x80, 0x3E),
				Color.FromArgb(0xFF, 0x80, 0x3E),
			};

		private static Color[] HeaderBackColors =
			{
				Color.FromArgb(0xDA, 0xEA, 0xFD),
				Color.FromArgb(0xED, 0xF2, 0xD4),
				Color.FromArgb(0xF0, 0xF0, 0xF8)
			};

		private static Color[] HeaderBorderColors =
			{
				Color.FromArgb(0x7B, 0xA4, 0xE0),
				Color.FromArgb(0xB5, 0xC4, 0x8F),
				Color.FromArgb(0x93, 0x91, 0xB0),
			};

		private static Color[] HeaderHotColors =
			{
				Color.FromArgb(0xFF, 0xD5, 0x8C),
				Color.FromArgb(0xFF, 0xD5, 0x8C),
				Color.FromArgb(0xFF, 0xD5, 0x8C),
			};

		private static Color[] HeaderPressedColors =
			{
				Color.FromArgb(0xFF, 0xAD, 0x56),
				Color.FromArgb(0xFF, 0xAD, 0x56),
				Color.FromArgb(0xFF, 0xAD, 0x56),
			};

		private static Color[] ShadowColors =
			{
				Color.FromArgb(0x27, 0x41, 0x76),
				Color.FromArgb(0x51, 0x5E, 0x33),
				Color.FromArgb(0x54, 0x54, 0x75),
			};

		private static Color[] HighlightColors =
			{
				Color.FromArgb(0xFF, 0xFF, 0xFF),
				Color.FromArgb(0xFF, 0xFF, 0xFF),
				Color.FromArgb(0xFF, 0xFF, 0xFF)
			};

		private static Color[] SeparatorColors =
			{
				Color.FromArgb(0x6A, 0x8C, 0xCB),
				Color.FromArgb(0x60, 0x80, 0x58),
				Color.FromArgb(0x6E, 0x6D, 0x8F),
			};

		private static Color[] PanelLightColors =
			{
				Color.FromArgb(0xF1, 0xF9, 0xFF),
				Color.FromArgb(0xF4, 0xF7, 0xDE),
				Color.FromArgb(0xFF, 0xFF, 0xFF)
			};

		private static Color[] PanelBackColors =
			{
				Color.FromArgb(0xE3, 0xEE, 0xFF),
				Color.FromArgb(0xED, 0xEF, 0xD6),
				Color.FromArgb(0xE7, 0xE9, 0xF1)
			};

		private static Color[] PanelBorderColors =
			{
				Color.FromArgb(0x93, 0xB5, 0xE7),
				Color.FromArgb(0xC2, 0xCE, 0x9F),
				Color.FromArgb(0xBA, 0xB9, 0xCD),
			};

		private static Color[] GroupBackColors =
			{
				Color.FromArgb(0xE3, 0xEE, 0xFF),
				Color.FromArgb(0xED, 0xEF, 0xD6),
				Color.FromArgb(0xE7, 0xE9, 0xF1)
			};
		
		private static Color[] GroupBorderColors =
			{
				Color.FromArgb(0x93, 0xB5, 0xE7),
				Color.FromArgb(0xC2, 0xCE, 0x9F),
				Color.FromArgb(0xBA, 0xB9, 0xCD),
			};

		private static Color[] ButtonBorderColors =
			{
				Color.FromArgb(0x00, 0x2D, 0x96),
				Color.FromArgb(0x75, 0x8D, 0x5E),
				Color.FromArgb(0x7C, 0x7C, 0x94),
			};

		private static Color[] ButtonLightColors =
			{
				Color.FromArgb(0xFF, 0xFF, 0xFF),
				Color.FromArgb(0xFF, 0xFF, 0xFF),
				Color.FromArgb(0xFF, 0xFF, 0xFF)
			};

		private static Color[] ButtonDarkColors =
			{
				Color.FromArgb(0x00, 0x00, 0x00),
				Color.FromArgb(0x00, 0x00, 0x00),
				Color.FromArgb(0x00, 0x00, 0x00)
			};

		/// <summary>
		/// The Ide2005 tables are read only when the style is IDE2005 and the theme is not classic;
		/// where the first two entries are equal, BlueTheme and OliveTheme get the same colour.
		/// </summary>
		private static Color[] Ide2005AlternateBackColors =
			{
				Color.FromArgb(0xF3, 0xF2, 0xE7),
				Color.FromArgb(0xF3, 0xF2, 0xE7),
				Color.FromArgb(0xF3, 0xF3, 0xF7)
			};

		private static Color[] Ide2005DarkBackColors =
			{
				Color.FromArgb(0xE5, 0xE5, 0xD7),
				Color.FromArgb(0xE5, 0xE5, 0xD7),
				Color.FromArgb(0xD7, 0xD7, 0xE5)
			};

		private static Color[] Ide2005LightBackColors =
			{
				Color.FromArgb(0xFF, 0xFF, 0xFF),
				Color.FromArgb(0xFF, 0xFF, 0xFF),
				Color.FromArgb(0xFF, 0xFF, 0xFF)
			};

		private static Color[] Ide2005HeaderHotColors =
			{
				Color.FromArgb(0x3A, 0x7F, 0xEA),
				Color.FromArgb(0xB6, 0xC3, 0x92),
				Color.FromArgb(0xD3, 0xD4, 0xDD),
			};

		private static Color[] Ide2005HeaderPressedColors =
			{
				Color.FromArgb(0x31, 0x6A, 0xC5),
				Color.FromArgb(0x91, 0xA0, 0x75),
				Color.FromArgb(0xA6, 0xA5, 0xC0),
			};

		private static Color[] Ide2005PanelBackColors =
			{
				Color.FromArgb(0xFB, 0xFB, 0xF9),
				Color.FromArgb(0xFB, 0xFB, 0xF9),
				Color.FromArgb(0xE7, 0xE9, 0xF1)
			};

		private static Color[] Ide2005PanelBorderColors =
			{
				Color.FromArgb(0xF7, 0xF5, 0xEF),
				Color.FromArgb(0xF7, 0xF5, 0xEF),
				Color.FromArgb(0xBA, 0xB9, 0xCD),
			};

		private static Color[] Ide2005FrameColors =
			{
				Color.FromArgb(0x8A, 0x86, 0x7A),
				Color.FromArgb(0x8A, 0x86, 0x7A),
				Color.FromArgb(0x8A, 0x86, 0x7A),
			};
		
		private static Color[] Ide2005GroupBackColors =
			{
				Color.FromArgb(0xFE, 0xFE, 0xFB),
				Color.FromArgb(0xFE, 0xFE, 0xFB),
				Color.FromArgb(0xE7, 0xE9, 0xF1)
			};

		private static Color[] Ide2005GroupBorderColors =
			{
				Color.FromArgb(0xC4, 0xC3, 0xAC),
				Color.FromArgb(0xC4, 0xC3, 0xAC),
				Color.FromArgb(0xBA, 0xB9, 0xCD),
			};

		public ThemeColorTable()
		{
			// Starts undetected, so detection happens on the first accessor call rather than in
			// the constructor.
			this.themeDetected = false;
			this.currentTheme = ClassicTheme;
			// SystemEvents is static and keeps a reference to this handler, so the instance stays
			// reachable until Dispose removes it.
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(this.OnUserPreferenceChanged);
		}
    
		/// <summary>
		/// Only clears the flag; currentTheme keeps its old value until the next accessor call
		/// recomputes it.
		/// </summary>
		public void Reset()
		{
			themeDetected = false;
		}

		/// <summary>
		/// Non-IDE2005 styles on a non-classic theme read BackColors; the IDE2005 branch computes
		/// its value from system colours even when the theme is not classic.
		/// </summary>
		public Color BackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				// The classic path passes Window with 0.8 and Control with 0.2 to Nk93.lk99;
				// AlternateBackColor and the classic branch of BorderColor pass the same
				// arguments.
				return Nk93.lk99(SystemColors.Window, 0.8f, SystemColors.Control, 0.2f);
			}
			else if (style == VisualStyle.IDE2005)
			{
				// ButtonFace gets weight 205 of 1000 and Window gets 795; for example a red of 236
				// in ButtonFace and 255 in Window gives (48380 + 202725 + 500) / 1000 = 251.
				return Blend(SystemColors.ButtonFace, SystemColors.Window, 205);
			}
			else
			{
				return BackColors[currentTheme];
			}
		}

		public Color AlternateBackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Window, 0.8f, SystemColors.Control, 0.2f);
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Ide2005AlternateBackColors[currentTheme];
			}
			else
			{
				return AlternateBackColors[currentTheme];
			}
		}

		/// <summary>
		/// Unlike most accessors, the classic branch here also depends on the style: IDE2005
		/// returns Control unchanged, and other styles pass Window 0.16 and Control 0.84 to
		/// Nk93.lk99.
		/// </summary>
		public Color DarkBackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				if (style == VisualStyle.IDE2005)
					return SystemColors.Control;
				else
					return Nk93.lk99(SystemColors.Window, 0.16f, SystemColors.Control, 0.84f);
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Ide2005DarkBackColors[currentTheme];
			}
			else
			{
				return DarkBackColors[currentTheme];
			}
		}

		/// <summary>
		/// Only IDE2005 on a non-classic theme reads a table; every other case returns
		/// ControlLightLight.
		/// </summary>
		public Color LightBackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return SystemColors.ControlLightLight;
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Ide2005LightBackColors[currentTheme];
			}
			else
			{
				return SystemColors.ControlLightLight;
			}
		}

		/// <summary>
		/// The tests run in a different order from the neighbouring accessors: IDE2005 is checked
		/// before classic, so IDE2005 gets ControlDark on every theme.
		/// </summary>
		public Color BorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005)
				return SystemColors.ControlDark;
			else if (currentTheme == ClassicTheme)
				return Nk93.lk99(SystemColors.Window, 0.8f, SystemColors.Control, 0.2f);
			else
				return BorderColors[currentTheme];
		}

		/// <summary>
		/// Classic is tested first, so IDE2005 on the classic theme gets Control rather than
		/// ControlDark.
		/// </summary>
		public Color DarkBorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return SystemColors.Control;
			}
			else if (style == VisualStyle.IDE2005)
			{
				return SystemColors.ControlDark;
			}
			else
			{
				return DarkBorderColors[currentTheme];
			}
		}

		public Color ActiveBorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			// Many accessors from here on share this shape: IDE2005 and classic both take a
			// computed system-colour fallback, and only other styles on a non-classic theme read
			// the table.
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				// Highlight with 0.7 and Window with 0.3; ActiveFrameColor passes the same
				// arguments.
				return Nk93.lk99(SystemColors.Highlight, 0.7f, SystemColors.Window, 0.3f);
			}
			else
			{
				return ActiveBorderColors[currentTheme];
			}
		}

		public Color PressedColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				// PressedColor and PressedLightColor share this fallback, Highlight and Window at
				// 0.5 each, so they differ only on the table path.
				return Nk93.lk99(SystemColors.Highlight, 0.5f, SystemColors.Window, 0.5f);
			}
			else
			{
				return PressedColors[currentTheme];
			}
		}

		public Color PressedLightColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Highlight, 0.5f, SystemColors.Window, 0.5f);
			}
			else
			{
				return PressedLightColors[currentTheme];
			}
		}

		public Color HotLightColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				// HotLightColor, HotColor and MenuHotColor all pass Highlight 0.3 and Window 0.7
				// on their fallback path.
				return Nk93.lk99(SystemColors.Highlight, 0.3f, SystemColors.Window, 0.7f);
			}
			else
			{
				return HotLightColors[currentTheme];
			}
		}

		public Color HotColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Highlight, 0.3f, SystemColors.Window, 0.7f);
			}
			else
			{
				return HotColors[currentTheme];
			}
		}

		public Color SelectedColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				// Nk93.rk9p receives three colour and weight pairs, Highlight 0.1, Control 0.4 and
				// Window 0.5, whose weights sum to 1; SelectedDarkColor and MenuSelectedColor pass
				// the same arguments.
				return Nk93.rk9p(SystemColors.Highlight, 0.1f, SystemColors.Control, 0.4f, SystemColors.Window, 0.5f);
			}
			else
			{
				return SelectedColors[currentTheme];
			}
		}

		public Color SelectedDarkColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return Nk93.rk9p(SystemColors.Highlight, 0.1f, SystemColors.Control, 0.4f, SystemColors.Window, 0.5f);
			}
			else
			{
				return SelectedDarkColors[currentTheme];
			}
		}

		/// <summary>
		/// Classic computes from ControlDark 0.8 and ControlText 0.2; IDE2005 on other themes uses
		/// Ide2005FrameColors, whose three entries are equal.
		/// </summary>
		public Color FrameColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
				return Nk93.lk99(SystemColors.ControlDark, 0.8f, SystemColors.ControlText, 0.2f);
			else if (style == VisualStyle.IDE2005)
				return Ide2005FrameColors[currentTheme];
			else
				return FrameColors[currentTheme];
		}

		public Color ActiveFrameColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Highlight, 0.7f, SystemColors.Window, 0.3f);
			}
			else
			{
				return ActiveFrameColors[currentTheme];
			}
		}

		public Color MenuBackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				// Control 0.145 with Window 0.855; PanelBackColor and GroupBackColor use the same
				// weight per colour on their classic path, with Window listed first.
				return Nk93.lk99(SystemColors.Control, 0.145f, SystemColors.Window, 0.855f);
			}
			else
			{
				return MenuBackColors[currentTheme];
			}
		}

		public Color MenuBorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.ControlDark, 0.7f, SystemColors.Window, 0.3f);
			}
			else
			{
				return MenuBorderColors[currentTheme];
			}
		}

		public Color MenuHotColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Highlight, 0.3f, SystemColors.Window, 0.7f);
			}
			else
			{
				return MenuHotColors[currentTheme];
			}
		}

		public Color MenuSelectedColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return Nk93.rk9p(SystemColors.Highlight, 0.1f, SystemColors.Control, 0.4f, SystemColors.Window, 0.5f);
			}
			else
			{
				return MenuSelectedColors[currentTheme];
			}
		}

		public Color MenuPressedColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				// Unlike the other hot and pressed fallbacks, the second colour here is Control
				// rather than Window.
				return Nk93.lk99(SystemColors.Highlight, 0.3f, SystemColors.Control, 0.7f);
			}
			else
			{
				return MenuPressedColors[currentTheme];
			}
		}

		/// <summary>
		/// The header accessors test classic first: the classic theme returns a plain system
		/// colour, and IDE2005 on other themes computes a value instead of reading a table.
		/// </summary>
		public Color HeaderBackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return SystemColors.Control;
			}
			else if (style == VisualStyle.IDE2005)
			{
				// HeaderBorderColor passes the same arguments, so under IDE2005 on a non-classic
				// theme the header background and border are the same colour.
				return Nk93.lk99(SystemColors.Control, 0.5f, SystemColors.ControlDark, 0.5f);
			}
			else
			{
				return HeaderBackColors[currentTheme];
			}
		}
		
		public Color HeaderBorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return SystemColors.ControlDark;
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Nk93.lk99(SystemColors.Control, 0.5f, SystemColors.ControlDark, 0.5f);
			}
			else
			{
				return HeaderBorderColors[currentTheme];
			}
		}

		/// <summary>
		/// Here IDE2005 off the classic theme reads Ide2005HeaderHotColors, whose entries differ
		/// per theme, while classic computes from Highlight 0.3 and Window 0.7.
		/// </summary>
		public Color HeaderHotColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
				return Nk93.lk99(SystemColors.Highlight, 0.3f, SystemColors.Window, 0.7f);
			else if (style == VisualStyle.IDE2005)
				return Ide2005HeaderHotColors[currentTheme];
			else
				return HeaderHotColors[currentTheme];
		}

		public Color HeaderPressedColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
				return Nk93.lk99(SystemColors.Highlight, 0.5f, SystemColors.Window, 0.5f);
			else if (style == VisualStyle.IDE2005)
				return Ide2005HeaderPressedColors[currentTheme];
			else
				return HeaderPressedColors[currentTheme];
		}

		/// <summary>
		/// ShadowColor and HighlightColor both fall back to a system colour used as is,
		/// ControlDarkDark and ControlLightLight respectively.
		/// </summary>
		public Color ShadowColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return SystemColors.ControlDarkDark;
			}
			else
			{
				return ShadowColors[currentTheme];
			}
		}

		public Color HighlightColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return SystemColors.ControlLightLight;
			}
			else
			{
				return HighlightColors[currentTheme];
			}
		}

		public Color SeparatorColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
				return Nk93.lk99(SystemColors.ControlDark, 0.7f, SystemColors.Window, 0.3f);
			else
				return SeparatorColors[currentTheme];
		}

		public Color PanelLightColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				// A fixed colour rather than a system colour, so this fallback does not follow a
				// changed Window setting.
				return Color.White;
			}
			else
			{
				return PanelLightColors[currentTheme];
			}
		}

		/// <summary>
		/// The classic path passes Window 0.855 and Control 0.145, while PanelBorderColor passes
		/// Window 0.58 and Control 0.42.
		/// </summary>
		public Color PanelBackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Window, 0.855f, SystemColors.Control, 0.145f);
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Ide2005PanelBackColors[currentTheme];
			}
			else
			{
				return PanelBackColors[currentTheme];
			}
		}

		public Color PanelBorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Window, 0.58f, SystemColors.Control, 0.42f);
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Ide2005PanelBorderColors[currentTheme];
			}
			else
			{
				return PanelBorderColors[currentTheme];
			}
		}

		public Color GroupBackColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				return Nk93.lk99(SystemColors.Window, 0.855f, SystemColors.Control, 0.145f);
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Ide2005GroupBackColors[currentTheme];
			}
			else
			{
				return GroupBackColors[currentTheme];
			}
		}

		public Color GroupBorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (currentTheme == ClassicTheme)
			{
				// The classic branch depends on the style: IDE2005 passes ControlDarkDark 0.32
				// with Control 0.68, and other styles pass Window 0.075 with Control 0.925.
				if (style == VisualStyle.IDE2005)
					return Nk93.lk99(SystemColors.ControlDarkDark, 0.32f, SystemColors.Control, 0.68f);
				else
					return Nk93.lk99(SystemColors.Window, 0.075f, SystemColors.Control, 0.925f);
			}
			else if (style == VisualStyle.IDE2005)
			{
				return Ide2005GroupBorderColors[currentTheme];
			}
			else
			{
				return GroupBorderColors[currentTheme];
			}
		}

		/// <summary>
		/// The button light and dark fallbacks both return Control, so under IDE2005 or classic
		/// they match; their tables hold components of 255 and 0 respectively.
		/// </summary>
		public Color ButtonLightColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return SystemColors.Control;
			}
			else
			{
				return ButtonLightColors[currentTheme];
			}
		}

		public Color ButtonDarkColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return SystemColors.Control;
			}
			else
			{
				return ButtonDarkColors[currentTheme];
			}
		}

		public Color ButtonBorderColor(VisualStyle style)
		{
			EnsureThemeDetected();
			if (style == VisualStyle.IDE2005 || currentTheme == ClassicTheme)
			{
				return SystemColors.ControlDark;
			}
			else
			{
				return ButtonBorderColors[currentTheme];
			}
		}

		public void Dispose()
		{
			// A new delegate built from the same target and method compares equal, so this removes
			// the handler added in the constructor; a second call finds nothing left to remove.
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(this.OnUserPreferenceChanged);
		}

		/// <summary>
		/// Called at the start of every accessor; it does nothing while themeDetected is true, so
		/// the theme query runs at most once between invalidations.
		/// </summary>
		private void EnsureThemeDetected()
		{
			if (themeDetected == false) 
			{
				string themeFile = string.Empty;
				string colorName = string.Empty;
				string sizeName = string.Empty;
                // Set to classic before querying so that a false return, an unrecognised colour
                // name or an exception all leave the classic branches selected.
                currentTheme = ClassicTheme;
                try
				{
					// ThemeHelper.GetCurrentThemeName fills the three strings by ref; only
					// colorName is used, and only when the call returns true.
					if (ThemeHelper.GetCurrentThemeName(ref themeFile, ref colorName, ref sizeName))
					{
						// Matching is exact and case-sensitive; for example "NormalColor" selects
						// BlueTheme, index 0, and any other name keeps ClassicTheme.
						switch (colorName)
						{
							case "HomeStead":
								currentTheme = OliveTheme;
								break;

							case "Metallic":
								currentTheme = SilverTheme;
								break;

							case "NormalColor":
								currentTheme = BlueTheme;
								break;
						} 
					}
				}
				catch {}
				// Set even after a failure, so a failing query is not repeated on every accessor
				// call; only Reset or a colour preference change clears it.
				themeDetected = true;
			}
		}

		/// <summary>
		/// Interpolates between 
		/// two colours using straight linear interpolation for each 
		/// color component and using an integer scale 0-1000 for the interpolation factor.
		/// </summary> 
		/// <param name="first">Value when weight = 1000.</param>
		/// <param name="second">Value when weight = 0.</param>
		/// <param name="weight">Weight of the first colour.</param>
		/// <returns>Interpolated value.</returns>
		private Color Blend(Color first, Color second, int weight)
		{
			// Integer arithmetic on a 0 to 1000 scale; adding scale/2 before dividing rounds to
			// the nearest value instead of truncating.
			int scale = 1000;
			int rest = 1000 - weight;
			// weight must stay within 0 to 1000, otherwise a component can fall outside 0 to 255
			// and Color.FromArgb throws; the three-argument FromArgb yields an opaque colour
			// whatever the inputs' alpha.
			int red = (weight*first.R + rest*second.R + scale/2)/scale;
			int green = (weight*first.G + rest*second.G + scale/2)/scale;
			int blue = (weight*first.B + rest*second.B + scale/2)/scale;
			return Color.FromArgb(red, green, blue);
		}

		private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			// Only colour-category changes invalidate the cache, and the handler does not query
			// the theme itself; the next accessor call does that.
			if (e.Category == UserPreferenceCategory.Color)
			{
				themeDetected = false;
			}
		}

	}
}
