using System;


namespace Devart.SytaTor.DataExport.Dbf
{
	/// <summary>
	/// Helper class for formatting and storing dbf data types
	/// </summary>
	internal class DbfDataType
	{
		/// <summary>
		/// Gets type name
		/// </summary>
		public string Name
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return strName; }
		}
		/// <summary>
		/// Descriptive name only; the type code written to the file is the dbf name.
		/// </summary>
		private string strName;
		/// <summary>
		/// Gets type's name in dbf
		/// </summary>
		public char DbName
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return strDbName; }
		}
		/// <summary>
		/// Single-letter type code that becomes the descriptor's type byte.
		/// </summary>
		private char strDbName;
		/// <summary>
		/// Gets the max size of the field for this data type
		/// </summary>
		public byte MaxSize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return bMaxSize; }
		}
		/// <summary>
		/// A byte, so field widths from this type are capped at 255.
		/// </summary>
		private byte bMaxSize;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">Name of the type</param>
		/// <param name="dbName">Type name in dbf file</param>
		/// <param name="maxSize">Max size for field of this dtata type</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DbfDataType(string name, char dbName, byte maxSize)
		{
			this.strName = name;
			this.strDbName = dbName;
			this.bMaxSize = maxSize;
		}
	}
}
