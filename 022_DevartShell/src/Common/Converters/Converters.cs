/*
 * Type converters that store option values as invariant-culture strings, either comma-separated
 * integers or a name. StringDataConverter handles the TypeConverter plumbing: it accepts and
 * produces string, trims the incoming text before handing it to each subclass's FromString, and
 * hands a non-null value to its ToString. ParseInts and JoinInts do the splitting and joining that
 * the subclasses share. Any other source or destination type goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Devart.Shell.Common.Converters
{
  /// <summary>
  /// Base of the option converters: a value is stored as a string of comma-separated parts.
  /// </summary>
  public abstract class StringDataConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text == null)
        return base.ConvertFrom(context, culture, value);
      // Because of the trim here, subclasses never see outer spaces, so " 1,2 " parses like "1,2".
      return FromString(text.Trim());
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // A null value falls to the base converter, which turns null into an empty string.
      if (destinationType == typeof(string) && value != null)
        return ToString(value);
      return base.ConvertTo(context, culture, value, destinationType);
    }

    protected abstract object FromString(string text);

    protected abstract string ToString(object value);

    protected static int[] ParseInts(string text)
    {
      // Empty text yields an empty array, since splitting "" would give one empty part that
      // int.Parse rejects.
      if (text.Length == 0)
        return new int[0];
      // Each part is trimmed too, so "1, 2,3" gives {1,2,3}.
      return text.Split(',').Select(part => int.Parse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture)).ToArray();
    }

    protected static string JoinInts(params int[] values)
    {
      return string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
    }
  }

  /// <summary>
  /// Encoding stored as its code page number.
  /// </summary>
  public class EncodingConverter : StringDataConverter
  {
    protected override object FromString(string text)
    {
      int codePage;
      // Text made of digits is read as a code page number; any other text is looked up as an
      // encoding name. ToString always writes the number.
      if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out codePage))
        return Encoding.GetEncoding(codePage);
      return Encoding.GetEncoding(text);
    }

    protected override string ToString(object value)
    {
      return ((Encoding)value).CodePage.ToString(CultureInfo.InvariantCulture);
    }
  }

  /// <summary>
  /// int[] stored as "1,2,3".
  /// </summary>
  public class ArrayIntConverter : StringDataConverter
  {
    protected override object FromString(string text)
    {
      return ParseInts(text);
    }

    protected override string ToString(object value)
    {
      return JoinInts((int[])value);
    }
  }

  /// <summary>
  /// Color stored as its name when it is a named color, otherwise as "A,R,G,B".
  /// </summary>
  public class ColorDataConverter : StringDataConverter
  {
    protected override object FromString(string text)
    {
      if (text.Length == 0)
        return Color.Empty;
      // Text without a comma is a color name. With commas, three parts are R,G,B at full alpha,
      // and otherwise the first four are A,R,G,B, the form ToString writes.
      if (text.IndexOf(',') < 0)
        return Color.FromName(text);
      int[] parts = ParseInts(text);
      return parts.Length == 3 ? Color.FromArgb(parts[0], parts[1], parts[2]) : Color.FromArgb(parts[0], parts[1], parts[2], parts[3]);
    }

    protected override string ToString(object value)
    {
      Color color = (Color)value;
      // An empty color is stored as an empty string, which FromString turns back into Color.Empty.
      if (color.IsEmpty)
        return string.Empty;
      if (color.IsNamedColor)
        return color.Name;
      return JoinInts(color.A, color.R, color.G, color.B);
    }
  }

  /// <summary>
  /// Rectangle stored as "x,y,width,height".
  /// </summary>
  public class RectangleConverter : StringDataConverter
  {
    protected override object FromString(string text)
    {
      int[] parts = ParseInts(text);
      // For example "10,20,300,200" gives a rectangle at 10,20 that is 300 wide and 200 high.
      return new Rectangle(parts[0], parts[1], parts[2], parts[3]);
    }

    protected override string ToString(object value)
    {
      Rectangle rect = (Rectangle)value;
      return JoinInts(rect.X, rect.Y, rect.Width, rect.Height);
    }
  }

  /// <summary>
  /// Point stored as "x,y".
  /// </summary>
  public class PointConverter : StringDataConverter
  {
    protected override object FromString(string text)
    {
      int[] parts = ParseInts(text);
      return new Point(parts[0], parts[1]);
    }

    protected override string ToString(object value)
    {
      Point point = (Point)value;
      return JoinInts(point.X, point.Y);
    }
  }
}
