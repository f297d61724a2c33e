/*
 * Reads and writes BIFF records. Each record is a 2-byte type and a 2-byte size header, read
 * little-endian through BinaryReader, followed by a payload of Size bytes. The class also has
 * helpers for length-prefixed strings inside payloads. ReadBase parses the header and, if asked,
 * the payload through InitData; a caller that skips the payload must call InitData before the next
 * header so the stream stays aligned. ReadString and WriteString share one layout: a length
 * prefix, an option-flags byte whose bit 0 selects UTF-16, and then the characters. ReadString
 * carries a string that breaks off at the end of the stream over to its next call through
 * ContinueInfo.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	internal class BiffRecord
	{
		private ushort type;

		private ushort size;

		private byte[] data;

		/// <summary>
		/// The exception fallbacks make non-ASCII bytes throw instead of being replaced, which is
		/// how TryEncode notices that a buffer is not plain ASCII.
		/// </summary>
		private static Encoding HardASCII = Encoding.GetEncoding(Encoding.ASCII.EncodingName, new EncoderExceptionFallback(), new DecoderExceptionFallback());

		public RecordTypes Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (RecordTypes)this.type;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.type = (ushort)value;
			}
		}

		public byte[] Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.data = value;
			}
		}

		public ushort Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.size;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.size = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BiffRecord()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BiffRecord(BiffRecord record)
		{
            // The payload array is shared by reference with the source record, so changes to its
            // bytes show in both records.
            this.type = record.type;
			this.size = record.Size;
			this.data = record.Data;
		}

		/// <summary>
		/// Returns false and leaves s empty when the strict decoder rejects any byte in the buffer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool TryEncode(string encodingName, byte[] buffer, out string s)
		{
			s = string.Empty;
			try
			{
				s = BiffRecord.HardASCII.GetString(buffer);
			}
			catch (DecoderFallbackException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Does nothing in the base class; a derived record can override it to parse Data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Read()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitData(Stream stream)
		{
			// ReadBytes returns fewer than Size bytes if the stream ends early.
			BinaryReader binaryReader = new BinaryReader(stream);
			this.Data = binaryReader.ReadBytes(Size);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BiffRecord ReadBase(Stream stream, bool readData)
		{
			// When readData is false the stream is left just after the 4-byte header, at the start
			// of the payload.
			BinaryReader binaryReader = new BinaryReader(stream);
			BiffRecord structure = new BiffRecord();
			structure.Type = (RecordTypes)binaryReader.ReadUInt16();
			structure.Size = binaryReader.ReadUInt16();
			if (readData)
			{
				structure.InitData(stream);
			}
			return structure;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BiffRecord ReadBase(Stream stream)
		{
			return BiffRecord.ReadBase(stream, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static string ReadString(BinaryReader reader, LengthSize lensize)
		{
			ContinueInfo empty = new ContinueInfo();
			return BiffRecord.ReadString(reader, lensize, ref empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static string ReadString(BinaryReader reader, LengthSize lensize, ref ContinueInfo continueInfo)
		{
			if (reader.BaseStream.Length == 0)
			{
				return string.Empty;
			}
			int size = continueInfo.ContinueLength;
			if (continueInfo.IsEmpty)
			{
				size = (lensize != LengthSize.Bit8 ? reader.ReadUInt16() : reader.ReadByte());
				if (size == 0)
				{
					// A zero-length string still has its flags byte, and the read below happens
					// only for positive lengths, so the byte is consumed here to reach the end of
					// the string.
					reader.ReadByte();
				}
			}
			byte optionFlags = 0;
			if (size > 0)
			{
				optionFlags = reader.ReadByte();
			}
			// Bit 2 of the flags marks a phonetic block and bit 3 marks rich-text runs of 4 bytes
			// each; their counts are read only at the start of a string, not on a continuation.
			bool isUnicode = (optionFlags & 1) == 1;
			bool hasPhonetic = continueInfo.IsPhonetic;
			bool hasRichText = continueInfo.IsRichText;
			int richTextRuns = continueInfo.RichTextRuns;
			int phoneticSize = continueInfo.PhoneticSize;
			if (continueInfo.IsEmpty)
			{
				hasPhonetic = (optionFlags & 4) == 4;
				hasRichText = (optionFlags & 8) == 8;
				if (hasRichText)
				{
					richTextRuns = reader.ReadUInt16();
				}
				if (hasPhonetic)
				{
					phoneticSize = reader.ReadInt32();
				}
			}
			if (isUnicode)
			{
				// From here on, size is a byte count instead of a character count.
				size = size * 2;
			}
			int totalSize = size + (hasRichText ? 4 * richTextRuns : 0) + (hasPhonetic ? phoneticSize : 0);
			// The string runs past the end of the stream, so the part still missing is kept for
			// the next call. Example: at position 90 of 100 bytes with 10 UTF-16 characters (20
			// bytes), 10 bytes overflow, 5 characters are stored in continueInfo, and only 10
			// bytes are read now.
			if (reader.BaseStream.Position + totalSize > reader.BaseStream.Length)
			{
				int length = Math.Max(0, (int)(reader.BaseStream.Position + size - reader.BaseStream.Length));
				if (isUnicode && length > 0)
				{
					length = length / 2;
				}
				continueInfo = new ContinueInfo(length, hasRichText, hasPhonetic, richTextRuns, phoneticSize);
				size = Math.Min(size, (int)(reader.BaseStream.Length - reader.BaseStream.Position));
			}
			else
			{
				// With no remainder, the next call reads a fresh prefix and flags.
				continueInfo = ContinueInfo.Empty;
			}
			byte[] numArray = null;
			if (size > 0)
			{
				numArray = reader.ReadBytes(size);
			}
			// Rich-text runs and phonetic data are skipped, not decoded.
			if (hasRichText && richTextRuns > 0)
			{
				reader.ReadBytes(4 * richTextRuns);
			}
			if (hasPhonetic && phoneticSize > 0)
			{
				reader.ReadBytes(phoneticSize);
			}
			if (numArray == null)
			{
				return string.Empty;
			}
			if (isUnicode)
			{
				return Encoding.Unicode.GetString(numArray);
			}
			if (BiffRecord.TryEncode(Encoding.ASCII.EncodingName, numArray, out string str))
			{
				return str;
			}
			// Bytes that are not pure ASCII are decoded as Latin-1 instead.
			return Encoding.GetEncoding(28591).GetString(numArray);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static int GetStringLength(string str, LengthSize lensize, bool ccomp)
		{
			if (str == null)
			{
				return 0;
			}
			int num = str.Length;
			if (ccomp)
			{
				num = num * 2;
			}
			num++;
			if (lensize == LengthSize.Bit16)
			{
				num = num + 2;
			}
			else
			{
				num++;
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void WriteString(string str, int length, BinaryWriter writer, LengthSize lensize, bool ccomp)
		{
			byte[] bytes = null;
			Encoding encoding = Encoding.ASCII;
			if (lensize == LengthSize.Bit8)
			{
				writer.Write((byte)length);
			}
			else if (lensize == LengthSize.Bit16)
			{
				writer.Write((ushort)length);
			}
			if (!ccomp)
			{
				writer.Write((byte)0);
				bytes = encoding.GetBytes(str);
			}
			else
			{
				writer.Write((byte)1);
				encoding = Encoding.Unicode;
				bytes = encoding.GetBytes(str);
			}
			writer.Write(bytes);
		}
	}
}
