using System;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;



using Devart.SytaTor;
namespace Devart.SytaTor.DataExport.Dbf
{	
	/// <summary>
	/// One field descriptor of a dBase header, built from a query column's metadata.
	/// </summary>
	internal class DbfColumn
	{
		/// <summary>
		/// Gets name of the column (not more than 11 chars)
		/// </summary>
		public byte[] ColumnName
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return aName; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { aName = value; }
		}
		private byte[] aName = new byte[11];
		/// <summary>
		/// Sets the type of the column
		/// </summary>
		public byte Type
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { aType = value; }
		}
		private byte aType;
		/// <summary>
		/// Gets size of the column
		/// </summary>
		public byte Len
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return aLen; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { aLen = value; }
		}
		private byte aLen;
		/// <summary>
		/// Gets column data type
		/// </summary>
		public Type OriginalType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return aOriginalType; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { aOriginalType = value; }
		}
		private Type aOriginalType;
		/// <summary>
		/// Gets column data precision
		/// </summary>
		public byte Decimal
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return aDecimal; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { aDecimal = value; }
		}
		private byte aDecimal;

		/// <summary>
		/// if column is logical type
		/// </summary>
		/// <returns>true if this column is logical</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsLogical()
		{
			return this.aType == (byte)DbfConfigRes.Logical;
		}

		/// <summary>
		/// if column is date type
		/// </summary>
		/// <returns>true if this column is date</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsDate()
		{
			return this.aType == (byte)DbfConfigRes.Date;
		}

		/// <summary>
		/// if column is char type
		/// </summary>
		/// <returns>true if this column is char</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsChar()
		{
			return this.aType == (byte)DbfConfigRes.Char;
		}

		/// <summary>
		/// if column is memo type
		/// </summary>
		/// <returns>true if this column is memo</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsMemo()
		{
			return this.aType == (byte)DbfConfigRes.Memo;
		}

		/// <summary>
		/// if column is binary type
		/// </summary>
		/// <returns>true if this column is binary</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsBinary()
		{
			return this.aType == (byte)DbfConfigRes.Binary;
		}

		/// <summary>
		/// if column is numeric or float type
		/// </summary>
		/// <returns>true if this column is numeric or float</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsNumeric()
		{
			return this.aType == (byte)DbfConfigRes.Numeric || this.aType == (byte)DbfConfigRes.Float;
		}

		/// <summary>
		/// Constructs string for writing in the file
		/// </summary>
		/// <returns>String in export file format</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] ConstructField()
		{
			// A header field descriptor is 32 bytes: name in bytes 0 to 10, type at 11, length at
			// 16, decimal count at 17; the rest stays zero.
			byte[] buf = new byte[32];
			this.aName.CopyTo(buf, 0);
			buf[11] = this.aType;
			buf[16] = this.aLen;
			buf[17] = this.aDecimal;
			return buf;
		}

		/// <summary>
		/// Recalc size of column for numeric values
		/// </summary>
		/// <param name="Dec">precision</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RecalcSizeForNumeric(byte Dec)
		{
			// Numeric columns always get the default width of 20; only float types keep a decimal
			// count.
			this.aLen = DbfConfigRes.NumericFieldLength;
			this.aDecimal = 0;
			if (ColumnInfoCollection.IsFloat(this.aOriginalType))
			{
				this.aDecimal = Dec;

				// Keeps at least two places left of the decimals: with Dec 19, width 20 leaves 1,
				// so the width becomes 21.
				if (this.aLen - this.aDecimal < DbfConfigRes.DecimalPlaces)
				{
					this.aLen = (byte)(this.aDecimal + DbfConfigRes.DecimalPlaces);
				}
			}
		}

		byte[] buffer = new byte[32];
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetColumnName(string columnName)
		{
			// Spaces become underscores and the name is upper-cased, then cut to 10 characters so
			// it fits the 11-byte name slot with a trailing zero.
			columnName = columnName.Replace(" ", "_");
			columnName = columnName.ToUpper();

			if (columnName.Length > DbfConfigRes.FieldNameLength)
			{
				char[] arr = new char[DbfConfigRes.FieldNameLength];
				columnName.CopyTo(0, arr, 0, DbfConfigRes.FieldNameLength);
				columnName = new string(arr);
			}
			Encoding encoding = Encoding.Default;
			// A name whose encoded bytes exceed 11 would throw when copied into the 32-byte
			// descriptor in ConstructField only past 32 bytes; up to 11 bytes fit the name slot.
			this.ColumnName = encoding.GetBytes(columnName);
			this.ColumnName.CopyTo(this.buffer, 0);
		}

		/// <summary>
		/// create new column using sql column info
		/// </summary>
		/// <param name="colInfo">sql column info</param>
		/// <returns>column object for exporting to dbf file</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static DbfColumn FromColumnInfo(ColumnInfo colInfo)
		{
			DbfDataType dbType = DbfTypeMapper.GetDbType(colInfo.DataType);

			DbfColumn column = new DbfColumn();
			column.SetColumnName(colInfo.ColumnName);
			column.Type = (byte)(dbType.DbName);
			column.OriginalType = colInfo.DataType;
			if (column.IsMemo())
			{
				// Short text columns, from 1 to 253 characters, are stored as fixed-width char
				// fields instead of memo fields.
				if (colInfo.ColumnSize > 0 && colInfo.ColumnSize < DbfConfigRes.CharFieldLength)
				{
					dbType = DbfTypeMapper.GetDbType(typeof(char));
					column.Type = (byte)dbType.DbName;
					
					column.Len = (byte)colInfo.ColumnSize;
				}
				else
				{
					// A memo field holds only the block number into the memo file, so its width is
					// fixed at 10.
					column.Len = DbfConfigRes.MemoSize;
				}
			}
			else if (column.IsDate() ||
			 column.IsBinary() || colInfo.DataType == typeof(TimeSpan) || colInfo.DataType == typeof(Guid))
			{
				// Dates, binaries, time spans and Guids use the type's fixed maximum width, not the
				// source column size.
				column.Len = DbfTypeMapper.GetDbType(colInfo.DataType).MaxSize;
			}
			else
			{
				column.Len = (byte)colInfo.ColumnSize;
				// A column size of 0 means the size is unknown, so the type's maximum width is
				// used.
				if (colInfo.ColumnSize == 0)
				{
					column.Len = dbType.MaxSize;
				}
				column.Decimal = (byte)colInfo.NumericPrecision;
			}
			return column;
		}
	}
}
