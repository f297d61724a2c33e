/*
 * Derives a set of drawing colors from a base and a highlight color, and lets a themed source
 * override them for some visual styles. ThemeColorTable builds its fallback palette once through
 * SetBaseColor and SetHighlightColor, passing the screen color depth from
 * ColorHelper.GetColorDepth into every Sk9E call. Each getter then chooses between a tkIR lookup
 * keyed by Style and one of the stored fallback colors. ColorHelper holds the static arithmetic
 * used along the way: weighted blending, alpha mixing, lightening toward white, and a style swap
 * based on the operating system version.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace jQO2
{
    /// <summary>
    /// Owns one tkIR instance, so Dispose must be called to release it; every getter returns a
    /// Color and changes no state.
    /// </summary>
    internal class ThemeColorTable : IDisposable
    {
        /// <summary>
        /// Set once in the constructor when GetColorDepth returns 8, and passed to every Sk9E call,
        /// so later depth changes are not picked up.
        /// </summary>
        bool is256Colors;
        /// <summary>
        /// The two flags gate separate getter groups: this one covers back, shade, light, mid,
        /// separator and the ControlPaint-based getters, while the highlight flag covers all
        /// highlight getters.
        /// </summary>
        bool useThemeBaseColors;
        bool useThemeHighlightColors;
        /// <summary>
        /// Last color given to SetBaseColor; it is the fallback of the GetBackColor getters and an
        /// input to highlightBlendColor.
        /// </summary>
        Color baseColor;
        Color baseBackgroundColor;
        /// <summary>
        /// Shared fallback for all seven shade getters and the source that GetDarkShadeColor
        /// darkens on each call.
        /// </summary>
        Color baseShadeColor;
        Color baseLightColor;
        Color baseSeparatorColor;
        Color highlightColor;
        Color highlightLightColor;
        Color highlightBlendColor;
        Color highlightDarkColor;
        Color highlightTextColor;
        Color highlightPressedColor;
        Color highlightBorderColor;
        Color baseMidColor;
        Color baseDarkColor;
        /// <summary>
        /// Backing field for Style; only Office2003 and IDE2005 make the getters consult
        /// officeColors.
        /// </summary>
        Crownwood.DotNetMagic.Common.VisualStyle style;
        tkIR officeColors;

        /// <summary>
        /// The order matters: is256Colors is set before either Set call reads it, and SetBaseColor
        /// runs before SetHighlightColor because highlightBlendColor is computed from the current
        /// baseColor.
        /// </summary>
        public ThemeColorTable() {
            is256Colors = (ColorHelper.GetColorDepth() == 8);
            officeColors = new tkIR();
            useThemeBaseColors = true;
            useThemeHighlightColors = true;
            style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
            SetBaseColor(SystemColors.Control);
            SetHighlightColor(SystemColors.Highlight);
        }
        /// <summary>
        /// Releases the owned tkIR; getters that reach officeColors afterwards are called on a
        /// disposed object.
        /// </summary>
        public void Dispose() {
            officeColors.Dispose();
        }
        /// <summary>
        /// Virtual, and every getter reads this property rather than the field, so an override
        /// changes which branch all getters take.
        /// </summary>
        public virtual Crownwood.DotNetMagic.Common.VisualStyle Style { get { return style; } set { style = value; } }
        /// <summary>
        /// Only officeColors is refreshed here; the fallback colors stored by SetBaseColor and
        /// SetHighlightColor stay as they were.
        /// </summary>
        public void RefreshColors() {
            officeColors.XkIt();
        }
        public bool GetUseThemeBaseColors() { return useThemeBaseColors; }
        public void SetUseThemeBaseColors(bool value) { useThemeBaseColors = value; }
        public bool GetUseThemeHighlightColors() { return useThemeHighlightColors; }
        public void SetUseThemeHighlightColors(bool value) { useThemeHighlightColors = value; }
        /// <summary>
        /// Recomputes all six base-derived fields from one color but leaves highlightBlendColor
        /// alone, so SetHighlightColor must be called again for that blend to follow a new base
        /// color.
        /// </summary>
        public void SetBaseColor(Color color) {
            baseColor = color;
            baseShadeColor = Sk9E.gk9O(baseColor, is256Colors);
            // Weights of 0.95 and 0.05 keep the background close to the base; with base red 200
            // and shade red 100, red becomes 190 + 5 = 195.
            baseBackgroundColor = ColorHelper.BlendColors(baseColor, 0.95f, baseShadeColor, 0.05f);
            baseLightColor = Sk9E.Yk9e(baseColor, is256Colors);
            baseMidColor = Sk9E.Mk9S(baseColor, is256Colors);
            baseDarkColor = Sk9E.lk9N(baseColor, is256Colors);
            baseSeparatorColor = Sk9E.zk9C(baseColor, is256Colors);
        }
        /// <summary>
        /// The stored highlightColor is the Sk9E.zk9F result, not the argument itself, and the
        /// blend color pairs the argument with the baseColor current at call time.
        /// </summary>
        public void SetHighlightColor(Color color) {
            highlightColor = Sk9E.zk9F(color, is256Colors);
            highlightLightColor = Sk9E.tk9c(color, is256Colors);
            highlightBlendColor = Sk9E.hk92(color, baseColor, is256Colors);
            highlightBorderColor = Sk9E.sk9D(color, is256Colors);
            highlightDarkColor = Sk9E.zk9m(color, is256Colors);
            highlightPressedColor = Sk9E.xk9V(color, is256Colors);
            highlightTextColor = Sk9E.sk9H(color, is256Colors);
        }
        /// <summary>
        /// Returns the tkIR color for the current Style only when base theming is on and Style is
        /// Office2003 or IDE2005; any other style, or the flag off, yields baseColor.
        /// </summary>
        public Color GetBackColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.nkIr(Style);
                }
            }
            return baseColor;
        }
        /// <summary>
        /// The only getter with no theme branch, so it returns the computed background blend
        /// whatever the flags and Style are.
        /// </summary>
        public Color GetBackgroundBlendColor() { return baseBackgroundColor; }
        /// <summary>
        /// Falls back to baseColor just as GetBackColor does, so the two can differ only while the
        /// theme branch applies.
        /// </summary>
        public Color GetBackColor2() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.SkIo(Style);
                }
            }
            return baseColor;
        }
        public Color GetBackColor3() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.ckI9(Style);
                }
            }
            return baseColor;
        }
        public Color GetBackColor4() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.RkIp(Style);
                }
            }
            return baseColor;
        }
        /// <summary>
        /// Themed lookup under the base flag, otherwise baseShadeColor; GetShadeColor2 through
        /// GetShadeColor7 repeat this with other tkIR members and the same fallback.
        /// </summary>
        public Color GetShadeColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.VkIE(Style);
                }
            }
            return baseShadeColor;
        }
        /// <summary>
        /// The fallback is not stored: ControlPaint.Dark is applied to baseShadeColor on each call.
        /// </summary>
        public Color GetDarkShadeColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.ykIQ(Style);
                }
            }
            return ControlPaint.Dark(baseShadeColor);
        }
        /// <summary>
        /// Gated by the base flag, so turning off highlight theming does not affect separators.
        /// </summary>
        public Color GetSeparatorColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.bkIl(Style);
                }
            }
            return baseSeparatorColor;
        }
        /// <summary>
        /// Gated by useThemeHighlightColors rather than the base flag, as every highlight getter
        /// below is.
        /// </summary>
        public Color GetHighlightColor() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.okII(Style);
                }
            }
            return highlightColor;
        }
        /// <summary>
        /// Shares the fallback highlightColor with GetHighlightColor, so both return the same color
        /// unless the theme branch is taken.
        /// </summary>
        public Color GetHighlightColor2() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.LkIh(Style);
                }
            }
            return highlightColor;
        }
        public Color GetHighlightLightColor() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.wkIn(Style);
                }
            }
            return highlightLightColor;
        }
        public Color GetHighlightLightColor2() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.PkIi(Style);
                }
            }
            return highlightLightColor;
        }
        /// <summary>
        /// The fallback was computed by SetHighlightColor from the baseColor current at that time,
        /// not from the current one.
        /// </summary>
        public Color GetHighlightBlendColor() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.rkIY(Style);
                }
            }
            return highlightBlendColor;
        }
        public Color GetHighlightBlendColor2() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.YkIx(Style);
                }
            }
            return highlightBlendColor;
        }
        /// <summary>
        /// GetHighlightBorderColor2 and 3 share this fallback and differ only in the tkIR member
        /// they read.
        /// </summary>
        public Color GetHighlightBorderColor() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.SkIk(Style);
                }
            }
            return highlightBorderColor;
        }
        public Color GetShadeColor2() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.QkIU(Style);
                }
            }
            return baseShadeColor;
        }
        public Color GetHighlightBorderColor2() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.SkIT(Style);
                }
            }
            return highlightBorderColor;
        }
        public Color GetHighlightBorderColor3() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.UkI8(Style);
                }
            }
            return highlightBorderColor;
        }
        public Color GetHighlightDarkColor() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.lkI1(Style);
                }
            }
            return highlightDarkColor;
        }
        public Color GetHighlightPressedColor() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.fkIg(Style);
                }
            }
            return highlightPressedColor;
        }
        /// <summary>
        /// Fallback is the Sk9E.sk9H result computed in SetHighlightColor from the highlight
        /// argument.
        /// </summary>
        public Color GetHighlightTextColor() {
            if (useThemeHighlightColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.SkIZ(Style);
                }
            }
            return highlightTextColor;
        }
        /// <summary>
        /// Themed lookup under the base flag, otherwise baseLightColor; GetLightColor2 through 4
        /// follow the same rule.
        /// </summary>
        public Color GetLightColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.WkIP(Style);
                }
            }
            return baseLightColor;
        }
        public Color GetShadeColor3() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.jkIq(Style);
                }
            }
            return baseShadeColor;
        }
        public Color GetLightColor2() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.akIA(Style);
                }
            }
            return baseLightColor;
        }
        public Color GetShadeColor4() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.wkIF(Style);
                }
            }
            return baseShadeColor;
        }
        public Color GetShadeColor5() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.nkIc(Style);
                }
            }
            return baseShadeColor;
        }
        public Color GetLightColor3() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.okI2(Style);
                }
            }
            return baseLightColor;
        }
        public Color GetShadeColor6() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.NkIC(Style);
                }
            }
            return baseShadeColor;
        }
        public Color GetLightColor4() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.OkIm(Style);
                }
            }
            return baseLightColor;
        }
        /// <summary>
        /// Themed lookup under the base flag, otherwise baseMidColor; GetMidColor2 through 4 fall
        /// back to the same field.
        /// </summary>
        public Color GetMidColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.skIV(Style);
                }
            }
            return baseMidColor;
        }
        public Color GetMidColor2() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.AkIH(Style);
                }
            }
            return baseMidColor;
        }
        public Color GetMidColor3() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.kkID(Style);
                }
            }
            return baseMidColor;
        }
        public Color GetMidColor4() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.SkIO(Style);
                }
            }
            return baseMidColor;
        }
        public Color GetShadeColor7() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.skIS(Style);
                }
            }
            return baseShadeColor;
        }
        /// <summary>
        /// The fallback is computed on each call with ControlPaint.LightLight from baseColor, not
        /// from any stored derived color.
        /// </summary>
        public Color GetLightLightColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.dkIe(Style);
                }
            }
            return ControlPaint.LightLight(baseColor);
        }
        /// <summary>
        /// Mirrors GetLightLightColor, using ControlPaint.DarkDark on baseColor for the fallback.
        /// </summary>
        public Color GetDarkDarkColor() {
            if (useThemeBaseColors) {
                if ((Style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) || (Style == Crownwood.DotNetMagic.Common.VisualStyle.IDE2005)) {
                    return officeColors.SkI4(Style);
                }
            }
            return ControlPaint.DarkDark(baseColor);
        }
    }

    /// <summary>
    /// Only static helpers; the private constructor blocks instances.
    /// </summary>
    internal sealed class ColorHelper
    {
        private ColorHelper() {
        }
        /// <summary>
        /// Swaps Office2003 for IDE2005 when the OS major version is 6 or higher; any other style,
        /// or an older OS, is returned unchanged.
        /// </summary>
        public static Crownwood.DotNetMagic.Common.VisualStyle AdjustStyleForOS(Crownwood.DotNetMagic.Common.VisualStyle style) {
            if (Environment.OSVersion.Version.Major >= 6 && style == Crownwood.DotNetMagic.Common.VisualStyle.Office2003) {
                style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
            }
            return style;
        }
        /// <summary>
        /// Two exact RGB inputs map to fixed results; any other color moves each channel halfway
        /// toward 255, and the input alpha is not carried over.
        /// </summary>
        public static Color GetLightenedColor(Color color) {
            Color result;
            // Only an exact match on all three channels takes these branches; a color one step
            // away goes through the general formula.
            if (color.R == 212 && color.G == 208 && color.B == 200) {
                result = Color.FromArgb(247, 243, 233);
            }
            else if (color.R == 236 && color.G == 233 && color.B == 216) {
                result = Color.FromArgb(255, 251, 233);
            }
            else {
                // Integer division rounds the half-gap down, so red 100 gives 255 - 155 / 2 = 255
                // - 77 = 178, and red 255 stays 255.
                int red = 255 - (255 - color.R) / 2;
                int green = 255 - (255 - color.G) / 2;
                int blue = 255 - (255 - color.B) / 2;
                result = Color.FromArgb(red, green, blue);
            }
            return result;
        }
        /// <summary>
        /// Mixes two colors by alpha, where 255 gives the foreground and 0 the background; the
        /// result is always opaque.
        /// </summary>
        public static Color MixColors(Color foreground, Color background, int alpha) {
            // Forcing alpha to 255 means the inputs' own transparency plays no part; only the
            // alpha argument sets the mix.
            Color fore = Color.FromArgb(255, foreground);
            Color back = Color.FromArgb(255, background);
            float foreFactor = alpha / 255f;
            float backFactor = (255 - alpha) / 255f;
            // For alpha 128, foreground red 200 and background red 0: 200 * 128 / 255 is about
            // 100.4, plus 0, so the byte cast gives 100.
            float red = fore.R * alpha / 255f + back.R * backFactor;
            float green = fore.G * alpha / 255f + back.G * backFactor;
            float blue = fore.B * alpha / 255f + back.B * backFactor;
            // With alpha in 0 to 255 each sum stays within 0 to 255, and the byte cast truncates
            // the fraction.
            return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
        }
        /// <summary>
        /// Multiplies two values read from the device context into a color depth; the constructor
        /// of ThemeColorTable compares the result with 8.
        /// </summary>
        public static int GetColorDepth() {
            IntPtr dc = PQ0k.FQ04(IntPtr.Zero);
            int planes = DQyd.DQdp(dc, 14);
            int bitsPerPixel = DQyd.DQdp(dc, 12);
            // The context is handed back before returning, so each call takes and releases its own
            // context.
            PQ0k.CQ0N(IntPtr.Zero, dc);
            // For example, 1 plane times 8 bits per pixel gives 8, which sets is256Colors to true.
            return planes * bitsPerPixel;
        }
        /// <summary>
        /// Passes Color.Empty with weight 0, so the third term adds nothing and only the two given
        /// colors count.
        /// </summary>
        public static Color BlendColors(Color first, float firstWeight, Color second, float secondWeight) {
            return BlendColors(first, firstWeight, second, secondWeight, Color.Empty, 0f);
        }
        /// <summary>
        /// Each channel is a weighted sum truncated to int and then clamped, so the weights need
        /// not add up to 1; input alpha is ignored.
        /// </summary>
        public static Color BlendColors(Color first, float firstWeight, Color second, float secondWeight, Color third, float thirdWeight) {
            int red = (int)(first.R * firstWeight + second.R * secondWeight + third.R * thirdWeight);
            int green = (int)(first.G * firstWeight + second.G * secondWeight + third.G * thirdWeight);
            int blue = (int)(first.B * firstWeight + second.B * secondWeight + third.B * thirdWeight);
            // Clamping covers weights whose sum exceeds 1 or is negative: 1.0 * 200 + 0.5 * 200 =
            // 300 becomes 255.
            if (red < 0) red = 0;
            if (red > 255) red = 255;
            if (green < 0) green = 0;
            if (green > 255) green = 255;
            if (blue < 0) blue = 0;
            if (blue > 255) blue = 255;
            // The three-argument FromArgb makes the result fully opaque whatever the alphas of the
            // inputs.
            return Color.FromArgb(red, green, blue);
        }
    }
}
