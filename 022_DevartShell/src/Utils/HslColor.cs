/*
 * Converts a System.Drawing.Color to hue, saturation and luminosity, each in 0..1, and back again
 * with ToColor, carrying alpha through unchanged; the properties can be changed freely between the
 * two steps.
 */
namespace Devart.Shell.Utils
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Color in the HSL color model. 
	/// </summary>
	public struct HslColor
	{
		private float hue;
		private float saturation;
		private float luminosity;
		private int alpha;

		public HslColor(Color color)
		{
			float h, s, l;
			float r = color.R / 255.0f;
			float g = color.G / 255.0f;
			float b = color.B / 255.0f;
			float min = Math.Min(r, Math.Min(g, b));
			float max = Math.Max(r, Math.Max(g, b));
			float delta = max - min;

			l = (max + min) / 2;

			// Equal channels mean gray: (128,128,128) gives hue 0, saturation 0 and luminosity
			// about 0.502.
			if (delta == 0)
			{
				h = 0;
				s = 0.0f;
			}
			else
			{
				if (l < 0.5)
					s = (float)(delta / (max + min));
				else
					s = (float)(delta / (2.0 - max - min));

				// hue
				float deltaR = (((max - r) / 6.0f) + (delta / 2.0f)) / delta;
				float deltaG = (((max - g) / 6.0f) + (delta / 2.0f)) / delta;
				float deltaB = (((max - b) / 6.0f) + (delta / 2.0f)) / delta;

				// Example: pure red gives deltaB = deltaG ≈ 0.667, so hue is 0; pure green gives
				// 1/3.
				if (r == max)
					h = deltaB - deltaG;
				else if (g == max)
					h = (1.0f / 3.0f) + deltaR - deltaB;
				else
					h = (2.0f / 3.0f) + deltaG - deltaR;
				// Wraps the hue back into 0..1 after the subtraction.
				if (h < 0)
					h += 1;
				else if (h > 1)
					h -= 1;
			}

			this.hue = h;
			this.saturation = s;
			this.luminosity = l;
			this.alpha = color.A;
		}

		public float  Hue 
		{
			get { return hue; }
			set { hue = value; }
		}

		public float  Saturation 
		{
			get { return saturation; }
			set { saturation = value; }
		}

		public float  Luminosity 
		{
			get { return luminosity; }
			set { luminosity = value; }
		}

		public int Alpha
		{
			get { return alpha; }
			set { alpha = value; }
		}

		public Color ToColor()
		{
			// Only values above 1 are clamped, and the clamped values are written back into the
			// fields.
			if (hue > 1)
				hue = 1;
			if (saturation > 1)
				saturation = 1;
			if (luminosity > 1)
				luminosity = 1;

			float r, g, b;
			if (saturation == 0)
			{
				r = luminosity;
				g = luminosity;
				b = luminosity;
			}
			else
			{
				float temp2;
				if (luminosity < 0.5f)
					temp2 = luminosity * (1.0f + saturation);
				else
					temp2 = (luminosity + saturation) - (luminosity * saturation);
				float temp1 = 2.0f * luminosity - temp2;

				// The channels sample the hue a third apart; HueToRgb wraps the result into 0..1
				// by adding or removing one.
				r = HueToRgb(temp1, temp2, hue + 1.0f / 3.0f);
				g = HueToRgb(temp1, temp2, hue);
				b = HueToRgb(temp1, temp2, hue - 1.0f / 3.0f);
			}

			// The cast truncates, so 0.5 gives 127.
			return Color.FromArgb(alpha, (int)(r * 255), (int)(g * 255), (int)(b * 255));
		}

		private float HueToRgb(float temp1, float temp2, float temp3)
		{
			if (temp3 < 0)
				temp3++;
			else if (temp3 > 1)
				temp3--;
			// Four segments: rise below 1/6, plateau at temp2 up to 1/2, fall down to 2/3, then
			// temp1.
			if (temp3 * 3 >= 2)
				return temp1;
			else if (temp3 * 2 >= 1f)
				return temp1 + ((temp2 - temp1) * (4 - (temp3 * 6)));
			else if (temp3 * 6 >= 1)
				return temp2;
			return temp1 + ((temp2 - temp1) * temp3 * 6);
		}
	}
}
