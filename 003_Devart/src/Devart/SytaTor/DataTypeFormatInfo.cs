/*
 * Describes how one data type may be displayed: an option name, the .NET type being formatted
 * (DateTime when none is given), a list of available FormatInfo entries, and the selected and
 * default format strings. The nested comparer orders instances by data type name, and ToString
 * returns that name, so lists show the type name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.SytaTor
{
	public class DataTypeFormatInfo 
	{
		public DataTypeFormatInfo(string dataTypeName, string optionName)
			: this(dataTypeName, optionName, typeof(DateTime))
		{
		}

		public DataTypeFormatInfo(string dataTypeName, string optionName, Type formattingDataType)
		{
			DataTypeName = dataTypeName;
			OptionName = optionName;
			FormattingDataType = formattingDataType;
			AvailableFormats = new List<FormatInfo>();
		}

		public string OptionName { get; private set; }
		public string DataTypeName { get; private set; }
		public Type FormattingDataType { get; private set; }
		public List<FormatInfo> AvailableFormats { get; private set; }
		public string SelectedFormat { get; set; }
		public string DefaultFormat { get; set; }

		public override string ToString()
		{
			return DataTypeName;
		}

		public class DataTypeFormatInfoComparer : IComparer<DataTypeFormatInfo>
		{
			public int Compare(DataTypeFormatInfo x, DataTypeFormatInfo y)
			{
				// string.Compare is culture-sensitive and places a null name before any other
				// name.
				return string.Compare(x.DataTypeName, y.DataTypeName);
			}
		}

		public static readonly DataTypeFormatInfoComparer Comparer = new DataTypeFormatInfoComparer();
	}
}
