/*
 * Converts filter values to a requested type using the converter that TypeConvertersTable finds
 * for the value's runtime type. CanConvertTo reports whether such a converter exists, and
 * ConvertTo applies it.
 */
using System;
using Devart.SytaTor.Utils;
using Devart.Shell;
using DevExpress.Data.Helpers;

namespace Devart.SytaTor.DataEditor
{
	internal class FilterKindConverter : FilterHelperBase.ICustomConverter
	{
		public bool CanConvertTo(Type type, object value)
		{
			if (value == null)
				return false;

			return TypeConvertersTable.GetConverterToProviderType(type, value.GetType()) != null;
		}

		public object ConvertTo(Type type, object value)
		{
			if (value == null)
				return null;

			System.ComponentModel.TypeConverter converter = TypeConvertersTable.GetConverterToProviderType(type, value.GetType());

			if (converter == null)
				throw new NotSupportedException(value.GetType().ToString() + " cannot be convereted to " + type.ToString());

			try 
			{
				return converter.ConvertFrom(value);
			}
			catch (Exception ex)
			{
				// Conversion failures come back as a MessageException that carries the converter's
				// message.
				throw new MessageException(ex.Message, ex);
			}
		}
	}
}
