using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Pre defined list of supported branch glyph styles.
	/// </summary>
	public enum OfficeStyle
	{
		/// <summary>Soft white glyph style.</summary>
		SoftWhite,
		/// <summary>Light white glyph style.</summary>
		LightWhite,
		/// <summary>Dark white glyph style.</summary>
		DarkWhite,
		/// <summary>Soft enhanced glyph style.</summary>
		SoftEnhanced,
		/// <summary>Light enhanced glyph style.</summary>
		LightEnhanced,
		/// <summary>Dark enhanced glyph style.</summary>
		DarkEnhanced,
		/// <summary>Light glyph style.</summary>
		Light,
		/// <summary>Dark glyph style.</summary>
		Dark
	}
}
