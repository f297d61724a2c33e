using System;



namespace Devart.SytaTor.DataExport.Dbf
{
	internal class DbfConfigRes
	{
		/// <summary>
		/// End-of-file marker byte written after the last record.
		/// </summary>
		static public readonly byte DbfEndFile = 0X1A;
		/// <summary>
		/// Terminator byte that follows the last field descriptor in the header.
		/// </summary>
		static public readonly byte DbfEndHeader = 0x0D;
		static public readonly byte DbfId = 0x8B;

		/// <summary>
		/// Size of Memo field in the dbf file
		/// </summary>
		static public readonly byte MemoSize = 10;
		/// <summary>
		/// Default number of decimal places for numeric fields
		/// </summary>
		static public readonly byte DecimalPlaces = 2;
		/// <summary>
		/// Default length of numeric fields
		/// </summary>
		static public readonly byte NumericFieldLength = 20;
		/// <summary>
		/// Max size of char field
		/// </summary>
		static public readonly int CharFieldLength = 254;
		/// <summary>
		/// Max allowed length of column name
		/// </summary>
		static public readonly int FieldNameLength = 10;

		/// <summary>
		/// Memo file block size; memo positions are block numbers of this size.
		/// </summary>
		static public readonly int MemoSector = 512;
		static public readonly byte MemoEndRecord = 0x1A;
		/// <summary>
		/// Marker written at the start of every memo block, followed by the record length.
		/// </summary>
		static public readonly byte[] MemoBeginRecord = new byte[] { 0xFF, 0xFF, 0x08, 0x00 };
		static public readonly string DBaseMemoExt = ".dbt";

		/// <summary>
		/// Type codes stored in byte 11 of each field descriptor.
		/// </summary>
		static public char Numeric = 'N';
		static public char Char = 'C';
		static public char Float = 'F';
		static public char Logical = 'L';
		static public char Memo = 'M';
		static public char Date = 'D';
		static public char Binary = 'B';
	}
}
