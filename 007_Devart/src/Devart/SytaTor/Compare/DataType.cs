namespace Devart.SytaTor.Compare
{
	/// <summary>
	/// Contains data type constants.
	/// </summary>
	public static class DataType
	{
		/// <summary>
		/// Contains types count.
		/// </summary>
		public const int TypesCount = 20;
		/// <summary>
		/// Contains a value which represents unknown value.
		/// </summary>
		public const int Unknown = 255;
		/// <summary>
		/// Contains a value which represents a string value.
		/// </summary>
		public const byte String = 0;
		/// <summary>
		/// Contains a value which represents a bytes array value.
		/// </summary>
		public const byte Bytes = 1;
		/// <summary>
		/// Contains a value which represents a fixed length bytes array value.
		/// </summary>
		public const byte FixedBytes = 2;
		/// <summary>
		/// Contains a value which represents a fixed length string value.
		/// </summary>
		public const byte FixedString = 3;
		/// <summary>
		/// Contains a value which represents a byte value.
		/// </summary>
		public const byte Byte = 4;
		/// <summary>
		/// Contains a value which represents a signed byte value.
		/// </summary>
		public const byte SByte = 5;
		/// <summary>
		/// Contains a value which represents a Int16 value.
		/// </summary>
		public const byte Int16 = 6;
		/// <summary>
		/// Contains a value which represents a Int32 value.
		/// </summary>
		public const byte Int32 = 7;
		/// <summary>
		/// Contains a value which represents a Int64 value.
		/// </summary>
		public const byte Int64 = 8;
		/// <summary>
		/// Contains a value which represents a UInt16 value.
		/// </summary>
		public const byte UInt16 = 9;
		/// <summary>
		/// Contains a value which represents a UInt32 value.
		/// </summary>
		public const byte UInt32 = 10;
		/// <summary>
		/// Contains a value which represents a UInt64 value.
		/// </summary>
		public const byte UInt64 = 11;
		/// <summary>
		/// Contains a value which represents a float value.
		/// </summary>
		public const byte Single = 12;
		/// <summary>
		/// Contains a value which represents a double value.
		/// </summary>
		public const byte Double = 13;
		/// <summary>
		/// Contains a value which represents a decimal value.
		/// </summary>
		public const byte Decimal = 14;
		/// <summary>
		/// Contains a value which represents a boolean value.
		/// </summary>
		public const byte Boolean = 15;
		/// <summary>
		/// Contains a value which represents a DateTime value.
		/// </summary>
		public const byte DateTime = 16;
		/// <summary>
		/// Contains a value which represents a TimeSpan value.
		/// </summary>
		public const byte TimeSpan = 17;
		/// <summary>
		/// Contains a value which represents a DateTimeOffset value.
		/// </summary>
		public const byte DateTimeOffset = 18;
		/// <summary>
		/// Contains a value which represents a Guid value.
		/// </summary>
		public const byte Guid = 19;
	}
}
