/*
 * Helpers for the length-prefixed string layout inside BIFF records, a type-to-number-format
 * mapping, and temporary name generation. WriteString emits the prefix, an option byte and the
 * characters, ReadString parses that layout, and GetStringLength predicts how many bytes
 * WriteString produces.
 */
using System;
using System.Text;
using System.IO;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport.Excel
{
	internal static class ExcelUtils
	{
		/// <summary>
		/// The length written is the caller's value rather than one computed from str, so a caller
		/// can pad str and still record a shorter length; a lensize other than Bit8 or Bit16 writes
		/// no prefix. The option byte is 1 for UTF-16 characters and 0 for ASCII.
		/// </summary>
		internal static void WriteString(string str, int length, BinaryWriter writer, LengthSize lensize, bool ccomp)
		{
			byte[] bstr = null;
			Encoding encoding = Encoding.ASCII;
									
			if(lensize == LengthSize.Bit8)
                writer.Write((byte)length);
			else if(lensize == LengthSize.Bit16)
				writer.Write((ushort)length);

			if(ccomp)
			{
				writer.Write((byte)1);

				encoding = Encoding.Unicode;
				bstr = encoding.GetBytes(str);
			}
			else
			{
                writer.Write((byte)0);

				bstr = encoding.GetBytes(str);
			}

			writer.Write(bstr);
		}

		/// <summary>
		/// Any lensize other than Bit8 reads a 16-bit length. If option bit 0x01 is set, the count
		/// is doubled to bytes and decoded as UTF-16, otherwise as Latin-1. Bit 0x08 skips a 2-byte
		/// field and bit 0x04 then skips a 4-byte field before the characters.
		/// </summary>
		internal static string ReadString(BinaryReader reader, LengthSize lensize)
		{
            if(reader.BaseStream.Length <= 0)
				return String.Empty;

			int length = 0;

			if(lensize == LengthSize.Bit8)                
				length = reader.ReadByte();
			else
				length = reader.ReadUInt16();							

            byte grb = reader.ReadByte();
			bool ccomp = ( (grb & 0x01) == 0x01);
			bool fnn = ( (grb & 0x04) == 0x04);
			bool fab = ( (grb & 0x08) == 0x08);

			Encoding encoding = Encoding.GetEncoding("iso-8859-1");

			if(ccomp)
            {
				length *= 2; //unicode string

				encoding = Encoding.Unicode;
			}

			if (fab == true)
				reader.ReadUInt16();

			if(fnn == true)
				reader.ReadInt32();
			
			byte[] buffer = reader.ReadBytes(length);
			return encoding.GetString(buffer);
		}

		/// <summary>
		/// For example, "abc" with Bit16 takes 3 + 1 option byte + 2 = 6 bytes, or 9 with ccomp
		/// because the characters double to 6; null gives 0.
		/// </summary>
		internal static int GetStringLength(string str, LengthSize lensize, bool ccomp)
		{
			if(str == null)
				return 0;

			int length = str.Length;
			
			if(ccomp)
				length *= 2;
			
			length += 1;			
			
			if(lensize == LengthSize.Bit16)
				length += 2;
			else
				length += 1;
				
			return length;
		}

		/// <summary>
		/// Unsigned types other than byte, and any unlisted type, fall through to 0 just like
		/// string and Guid.
		/// </summary>
		internal static ushort GetExcelFormat(Type value)
        {
			if(value == typeof(string) || value == typeof(Guid)) 
				return 0;
			else if(value == typeof(short) || value == typeof(int) || value == typeof(long) 
				|| value == typeof(short) || value == typeof(byte) || value == typeof(sbyte)) 
				return 1;
			else if(value == typeof(float) || value == typeof(double) || value == typeof(decimal)) 
				return 2;
			else if(value == typeof(DateTime) || DateTimeUtils.IsDateTimeOffset(value))
				return 22;
			else if (value == typeof(TimeSpan))
                return 46;

            return 0;
		}

		/// <summary>
		/// The temporary file is deleted straight away, so only its generated name is kept.
		/// </summary>
		internal static string GetTempName()
		{
			string path = Path.GetTempFileName();
			File.Delete(path);			

			return Path.GetFileNameWithoutExtension(path);
		}
	}
}
