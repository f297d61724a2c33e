/*
 * Maps an edition code to a display color. GetEditionColor matches "Pro", "Std" or "Ent" ignoring
 * case, treats null or empty as standard, and sends anything else to the "other" color. It then
 * hands one of four skin color identifiers to GetSkinColor, which asks the shell's visual style
 * service for the color and falls back to fixed RGB values when no such service is available.
 */
using System;
using System.Drawing;
using Devart.Shell;
using ShellServices;

namespace EditionColors
{
  internal class EditionColorProvider
  {
    private const SkinColors StandardEditionColor = (SkinColors) 22;
    private const SkinColors ProfessionalEditionColor = (SkinColors) 24;
    private const SkinColors EnterpriseEditionColor = (SkinColors) 20;
    private const SkinColors OtherEditionColor = (SkinColors) 17;

    public static Color GetEditionColor(string edition)
    {
      return string.IsNullOrEmpty(edition) ? EditionColorProvider.GetSkinColor(StandardEditionColor) : (edition.Equals("Pro", StringComparison.InvariantCultureIgnoreCase) ? EditionColorProvider.GetSkinColor(ProfessionalEditionColor) : (edition.Equals("Std", StringComparison.InvariantCultureIgnoreCase) ? EditionColorProvider.GetSkinColor(StandardEditionColor) : (edition.Equals("Ent", StringComparison.InvariantCultureIgnoreCase) ? EditionColorProvider.GetSkinColor(EnterpriseEditionColor) : EditionColorProvider.GetSkinColor(OtherEditionColor))));
    }

    /// <summary>
    /// With no visual style service, any identifier other than the four constants throws
    /// NotSupportedException; GetEditionColor only ever passes those four.
    /// </summary>
    private static Color GetSkinColor(SkinColors color)
    {
      if (ServiceLocator.GetVisualStyleService() != null)
        return ServiceLocator.GetVisualStyleService().GetColor(color);
      if (color == StandardEditionColor)
        return Color.FromArgb(0, 149, 215);
      if (color == ProfessionalEditionColor)
        return Color.FromArgb(224, 76, 6);
      if (color == EnterpriseEditionColor)
        return Color.FromArgb(189, 30, 45);
      if (color == OtherEditionColor)
        return Color.FromArgb(56, 138, 52);
      else
        throw new NotSupportedException("Unknown color: " + color.ToString());
    }
  }
}
