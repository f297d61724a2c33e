/*
 * Converts the exporter's own alignment, line-style and color values into the Open XML SDK
 * spreadsheet types used when building styles. Each mapping is a direct one-to-one table, and any
 * input outside the listed cases raises ArgumentException rather than falling back to a default,
 * so callers must pass only mapped values.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel2007
{
  using System.Drawing;
  using Devart.SytaTor.DataExport.Excel;
  using DocumentFormat.OpenXml;
  using DocumentFormat.OpenXml.Spreadsheet;

  internal static class Excel2007Utils
  {
    /// <summary>
    /// Only Center, Top and Bottom are mapped; any other VerticalAlignment value, such as one cast
    /// from an out-of-range integer, throws.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static VerticalAlignmentValues GetVerAlignment(VerticalAlignment align)
    {
      switch (align)
      {
        case VerticalAlignment.Center: return VerticalAlignmentValues.Center;
        case VerticalAlignment.Top: return VerticalAlignmentValues.Top;
        case VerticalAlignment.Bottom: return VerticalAlignmentValues.Bottom;
        default: throw new ArgumentException("Invalid alignment value.");
      }
    }

    /// <summary>
    /// Only Center, Left and Right are mapped; any other HorizontalAlignment value throws
    /// ArgumentException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static HorizontalAlignmentValues GetHorAlignment(HorizontalAlignment align)
    {
      switch (align)
      {
        case HorizontalAlignment.Center: return HorizontalAlignmentValues.Center;
        case HorizontalAlignment.Left: return HorizontalAlignmentValues.Left;
        case HorizontalAlignment.Right: return HorizontalAlignmentValues.Right;
        default: throw new ArgumentException("Invalid alignment value.");
      }
    }

    /// <summary>
    /// Seven styles are mapped; any other LineStyles value, including an unlisted or combined one,
    /// throws ArgumentException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static BorderStyleValues GetBorderStyleValues(LineStyles lineStyles)
    {
      if (lineStyles == LineStyles.Thin)
        return BorderStyleValues.Thin;
      else if (lineStyles == LineStyles.Thick)
        return BorderStyleValues.Thick;
      else if (lineStyles == LineStyles.Hair)
        return BorderStyleValues.Hair;
      else if (lineStyles == LineStyles.Dashed)
        return BorderStyleValues.Dashed;
      else if (lineStyles == LineStyles.Dotted)
        return BorderStyleValues.Dotted;
      else if (lineStyles == LineStyles.Double)
        return BorderStyleValues.Double;
      else if (lineStyles == LineStyles.Medium)
        return BorderStyleValues.Medium;

      throw new ArgumentException("Unknown line style.");
    }

    /// <summary>
    /// Builds an 8-digit ARGB string, alpha first, with two uppercase hex digits per channel:
    /// opaque red (A=255, R=255, G=0, B=0) becomes FFFF0000.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static HexBinaryValue GetHexColor(System.Drawing.Color color)
    {
      return HexBinaryValue.FromString(String.Format("{0:x2}{1:x2}{2:x2}{3:x2}", color.A, color.R,
        color.G, color.B).ToUpper());
    }

  }
}
