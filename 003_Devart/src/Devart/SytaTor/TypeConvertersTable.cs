using System;
using System.ComponentModel;

namespace Devart.SytaTor.Utils
{
  /// <summary>
  /// Finds the type converters the data editor uses to move cell values between a column's type and
  /// the string or byte[] form the editors work with.
  /// </summary>
  internal static class TypeConvertersTable
  {
    /// <summary>
    /// The converter of <paramref name="type"/> that converts its values to and from <paramref name="otherType"/>, or null.
    /// </summary>
    public static TypeConverter GetConverter(Type type, Type otherType)
    {
      TypeConverter converter = GetConverterToProviderType(type, otherType);
      return converter != null && converter.CanConvertTo(otherType) ? converter : null;
    }

    /// <summary>
    /// The converter of the provider type <paramref name="providerType"/> that makes its values from values of
    /// <paramref name="valueType"/>, or null.
    /// </summary>
    public static TypeConverter GetConverterToProviderType(Type providerType, Type valueType)
    {
      if (providerType == null || valueType == null)
        return null;
      TypeConverter converter = TypeDescriptor.GetConverter(providerType);
      return converter.CanConvertFrom(valueType) ? converter : null;
    }
  }
}
