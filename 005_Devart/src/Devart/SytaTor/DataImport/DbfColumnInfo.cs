/*
 * Parses one field descriptor from a dBase header and classifies the field by its type letter. The
 * constructor reads 18 bytes from the reader's current position: an 11-byte name, one type byte,
 * four skipped bytes, then a one-byte length and a one-byte decimal count. The caller positions
 * the reader at each descriptor.
 */
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataImport
{
	using System.IO;
	using System.Text;

	internal struct DbfColumnInfo
	{
		public string Name;
		public char DbfType;
		public int Length;
		public int Dec;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DbfColumnInfo(BinaryReader reader)
		{
			StringBuilder stringBuilder = new StringBuilder(Encoding.ASCII.GetString(reader.ReadBytes(11)).TrimEnd(new char[1]));
			// Trailing NUL characters are trimmed first, and this loop then cuts the name at any
			// NUL still inside, so bytes after the first NUL never reach Name.
			for (int i = 0; i < stringBuilder.Length; i++)
			{
				if (stringBuilder[i] == 0)
				{
					stringBuilder.Remove(i, stringBuilder.Length - i);
					break;
				}
			}

			Name = stringBuilder.ToString();
			DbfType = System.Convert.ToChar(reader.ReadByte());
			reader.BaseStream.Position += 4;
			Length = reader.ReadByte();
			Dec = reader.ReadByte();
		}

		public bool IsNumeric
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'N';
			}
		}

		public bool IsInteger
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'I';
			}
		}

		public bool IsFloat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A numeric field counts as float only when it has decimals. An N field with Dec 2
				// is both numeric and float, while Dec 0 leaves it numeric only.
				return (IsNumeric && this.Dec > 0) || DbfType == 'F';
			}
		}

		public bool IsBoolean
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'L';
			}
		}

		public bool IsMemo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'M';
			}
		}

		public bool IsString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'C';
			}
		}

		public bool IsTimestamp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'T' || DbfType == '@';
			}
		}

		public bool IsDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'D';
			}
		}

		public bool IsBinary
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbfType == 'B';
			}
		}
	}
}
