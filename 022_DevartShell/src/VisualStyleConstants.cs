/*
 * Builds four shared fonts once, in the static constructor: regular and bold UI fonts and regular
 * and bold fixed-width fonts, all at 8.25 points. Each group tries its face names in order and
 * keeps the first face for which both the regular and the bold font can be created. If no listed
 * face works, both fonts of that group fall back to SystemFonts.DefaultFont.
 */
using System.Drawing;
using Devart.Shell.Common.Utils;

namespace Devart.Shell
{
	public static class VisualStyleConstants
	{
		private static string[] defaultUIFaces = new string[] { "Tahoma", "Microsoft Sans Serif", "Arial" };

		private static string[] defaultMonotypeFaces = new string[] { "Consolas", "Courier New" };

		public static Font FontUI;
		public static Font FontUIBold;
		public static Font FontMonotype;
		public static Font FontMonotypeBold;

		static VisualStyleConstants()
		{
			foreach (string face in defaultUIFaces)
			{
				WinUtils.FixFPU();
				FontUI = CreateFont(face, 8.25f, FontStyle.Regular);
				WinUtils.FixFPU();
				FontUIBold = CreateFont(face, 8.25f, FontStyle.Bold);
				// Both styles must come from the same face, so a face whose bold variant fails is
				// dropped and the next face is tried.
				if (FontUI != null && FontUIBold != null)
					break;
			}

			// Also covers the case where the last face tried left one field null, so neither field
			// is ever left null.
			if (FontUI == null || FontUIBold == null)
			{
				FontUI = SystemFonts.DefaultFont;
				// Both fields then refer to the same default font object.
				FontUIBold = SystemFonts.DefaultFont;
			}

			foreach (string face in defaultMonotypeFaces)
			{
				WinUtils.FixFPU();
				FontMonotype = CreateFont(face, 8.25f, FontStyle.Regular);
				WinUtils.FixFPU();
				FontMonotypeBold = CreateFont(face, 8.25f, FontStyle.Bold);
				if (FontMonotype != null && FontMonotypeBold != null)
					break;
			}

			if (FontMonotype == null || FontMonotypeBold == null)
			{
				FontMonotype = SystemFonts.DefaultFont;
				FontMonotypeBold = SystemFonts.DefaultFont;
			}
		}

		/// <summary>
		/// Returns null instead of letting the Font constructor's exception escape, which lets the
		/// static constructor move on to the next face.
		/// </summary>
		private static Font CreateFont(string face, float size, FontStyle style)
		{
			Font font = null;

			try
			{
				font = new Font(face, size, style, GraphicsUnit.Point);
			}
			catch
			{
				font = null;
			}

			return font;
		}

	}
}
