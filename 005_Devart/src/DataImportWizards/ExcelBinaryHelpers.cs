using System;
using System.IO;

namespace DataImportWizards
{
	internal static class ExcelBinaryHelpers
	{
		/// <summary>
		/// Writes the string in the correct form for Excel strings- 
		/// i.e. variable size string length and flags for encoding
		/// and actual string data. 
		/// </summary>
		/// <param name="line">The line.</param>
		/// <param name="length">The length.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="sizeOfLenthField">Size of the length field.</param>
		/// <param name="isUnicode">if set to <c>true</c> the string is written as Unicode.</param>
		internal static void WriteString(string line, int length, BinaryWriter writer, Devart.SytaTor.DataExport.Excel.LengthSize sizeOfLenthField, bool isUnicode) 
		{
			// The length is taken from the caller rather than from line, so it must match what the
			// reader expects: characters, not bytes.
			byte[] buffer = null;
			System.Text.Encoding encoding = System.Text.Encoding.ASCII;

			if (sizeOfLenthField == Devart.SytaTor.DataExport.Excel.LengthSize.Bit8)
			{
				// An 8-bit length keeps only the low byte, so a length of 300 is written as 44.
				writer.Write((byte)length);
			}
			else if (sizeOfLenthField == Devart.SytaTor.DataExport.Excel.LengthSize.Bit16)
			{
				writer.Write((ushort)length);
			}

			// The flag byte (1 = UTF-16, 0 = ASCII) must follow the length, because ReadString
			// reads it in that position.
			if (isUnicode)
			{
				writer.Write((byte)1);
				encoding = System.Text.Encoding.Unicode;
				buffer = encoding.GetBytes(line);
			}
			else
			{
				writer.Write((byte)0);
				buffer = encoding.GetBytes(line);
			}
			writer.Write(buffer);
		}

		/// <summary>
		/// Reads the variable sized string per Excel format. 
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="sizeOfLenthField">Size of the length field.</param>
		/// <returns></returns>
		internal static string ReadString(BinaryReader reader, Devart.SytaTor.DataExport.Excel.LengthSize sizeOfLenthField)
		{
			// An empty stream yields an empty string instead of an end-of-stream exception.
			if (reader.BaseStream.Length == 0)
			{
				return string.Empty;
			}

			int length = 0;
			// Any value other than Bit8 is read as a 16-bit length, whereas WriteString writes a
			// length only for Bit8 and Bit16.
			if (sizeOfLenthField == Devart.SytaTor.DataExport.Excel.LengthSize.Bit8)
			{
				length = reader.ReadByte();
			}
			else
			{
				length = reader.ReadUInt16();
			}
			byte flag = reader.ReadByte();
			bool isUnicode = ((flag & 1) == 1);
			bool hasAsian = ((flag & 4) == 4);
			bool hasRTF = ((flag & 8) == 8);

			System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
			if (isUnicode)
			{
				// The stored length counts characters, so UTF-16 text needs twice as many bytes: 5
				// characters means 10 bytes.
				length *= 2;
				encoding = System.Text.Encoding.Unicode;
			}
			// The rich-text run count (2 bytes) and then the Asian data size (4 bytes) come before
			// the characters. They are read only to skip past them.
			if (hasRTF)
			{
				reader.ReadUInt16();
			}
			if (hasAsian)
			{
				reader.ReadInt32();
			}
			byte[] buffer = reader.ReadBytes(length);
			return encoding.GetString(buffer);
		}

		/// <summary>
		/// Calculates the size of the corresponding string record.
		/// 8 or 16-bit for the length and then flags and the string
		/// length* 2 chars for unicode.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <param name="sizeOfLenthFlag">The size of length flag.</param>
		/// <param name="isUnicode">if set to <c>true</c> [is unicode].</param>
		/// <returns></returns>
		internal static int GetStringByteCount(string line, Devart.SytaTor.DataExport.Excel.LengthSize sizeOfLenthFlag, bool isUnicode)
		{
			// A null line takes no space at all, not even the length and flag bytes.
			if (line == null)
			{
				return 0;
			}

			// For example, "abc" with Bit16 and Unicode gives 6 + 1 + 2 = 9 bytes, and as ASCII
			// with Bit8 gives 3 + 1 + 1 = 5 bytes.
			int size = line.Length;
			if (isUnicode)
			{
				size *= 2;
			}
			size++; //Text encoding flag

			if (sizeOfLenthFlag == Devart.SytaTor.DataExport.Excel.LengthSize.Bit16)
			{
				size += sizeof(UInt16);
			}
			else
			{
				size++;
			}
			return size;
		}

		/// <summary>
		/// Gets the built-in number format code for a .NET type.
		/// </summary>
		/// <param name="type">Data type</param>
		/// <returns>Built-in number format code</returns>
		internal static ushort GetCellTypeCode(Type type)
		{
			// Strings, GUIDs and any unrecognized type get code 0.
			if (type == typeof(string) || type == typeof(Guid))
			{
				return 0;
			}
                
			if (type == typeof(Int16) 
				|| type == typeof(Int32) 
				|| type == typeof(Int64) 
				|| type == typeof(Int16) 
				|| type == typeof(byte) 
				|| type == typeof(sbyte))
			{
				return 1;
			}
                
			if (type == typeof(float) 
				|| type == typeof(double) 
				|| type == typeof(decimal))
			{
				return 2;
			}

			if (type == typeof(DateTime) || Devart.Shell.Common.Utils.DateTimeUtils.IsDateTimeOffset(type))
			{
				return 22;
			}
                
			if (type == typeof(TimeSpan))
			{
				return 46;
			}

			return 0;
		}

		/// <summary>
		/// Returns a unique name taken from a temporary file name.
		/// </summary>
		/// <returns>unique name</returns>
        internal static string GetTempFileBaseName()
        {
            // The temporary file is created only to obtain a unique name and is deleted at once,
            // so the name is not reserved afterwards.
            string filename = Path.GetTempFileName();
            File.Delete(filename);
            return Path.GetFileNameWithoutExtension(filename);
        }
	}
}
