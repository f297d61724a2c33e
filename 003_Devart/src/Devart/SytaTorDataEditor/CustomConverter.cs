/*
 * Converts filter values to a target type through a converter looked up in TypeConvertersTable by
 * the target type and the value's runtime type. A null value is never reported as convertible and
 * converts to null.
 */
using System;
using Devart.Shell;
using System.ComponentModel;
using Devart.SytaTor.Utils;

namespace Devart.SytaTorDataEditor
{
	class CustomConverter : DevExpress.Data.Helpers.FilterHelperBase.ICustomConverter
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

			TypeConverter converter = TypeConvertersTable.GetConverterToProviderType(type, value.GetType());
			if (converter == null)
				throw new NotSupportedException(value.GetType().ToString() + " cannot be convereted to " + type.ToString());
			try
			{
				return converter.ConvertFrom(value);
			}
			catch (Exception ex)
			{
				// A converter failure is rethrown as MessageException, which keeps the original
				// message and inner exception.
				throw new MessageException(ex.Message, ex);
			}
		}
	}
}
