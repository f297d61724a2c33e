using System;
using System.IO;
using Blocks;
using EntryTypes;

namespace Blocks
{
	/// <summary>
	/// Only long descriptors are accepted; other kinds throw on construction.
	/// </summary>
	class BlockLocation
	{
		readonly EntryDescriptor descriptor;
		readonly long offset;
		readonly long extent;

		public BlockLocation(EntryDescriptor page, long offset, long originalPosition)
		{
			if (!page.IsLong())
				throw new InvalidOperationException();
			this.descriptor = page;
			this.offset = offset;
			extent = originalPosition;
		}

		public long Extent()
		{
			return extent;
		}

		public long Offset()
		{
			return offset;
		}

		public uint DataSize()
		{
			return descriptor.DataSize();
		}

		public uint HeaderSize()
		{
			return descriptor.HeaderSize();
		}

		public bool IsCompressed()
		{
			return descriptor.Kind() == EntryKinds.EntryKind.DataIndex;
		}
	}
}

namespace Decompression
{
	class Decompressor
	{
		readonly Stream stream;
		readonly ushort[] decodeTable;

		readonly long dataOffset; // Offset of compressed data
		readonly uint availableSize; // Available data size
		readonly uint targetSize; // Target data size
		byte[] output; // Uncompressed data
		int outputLength; // Uncompressed data bytes

		short value;
		sbyte bitsLeft;
		sbyte shift;
		uint bitBuffer;

		Decompressor(BlockLocation hdr, Stream stream)
		{
			this.stream = stream;
			// Data starts 8 bytes into the block, skipping two ints at the block offset.
			dataOffset = hdr.Offset() + sizeof(int) * 2;
			availableSize = hdr.HeaderSize() - sizeof(int) * 2;
			targetSize = hdr.DataSize();
			decodeTable = BuildDecodeTable();
		}

		// This actually will move the stream to another position. The caller should take care of restoring stream position later.
		public static byte[] Decompress(BlockLocation hdr, Stream s)
		{
			if (hdr.IsCompressed())
			{
				Decompressor pts = new Decompressor(hdr, s);
				return pts.Run();
			}
			else
			{
				s.Position = hdr.Offset() + sizeof(int) * 2;
				byte[] data = new byte[(int) hdr.DataSize()];
				s.Read(data, 0, (int) hdr.DataSize());
				return data;
			}
		}

		byte[] Run()
		{
			// The first 256 bytes are the code-length table, already read by BuildDecodeTable.
			SetPosition(256); // Skip table

			// The bit buffer is preloaded with 32 bits, high word first, so the next code is
			// always in the top bits.
			bitBuffer = ReadWord() * 0x10000u; // HIWORD
			bitBuffer |= ReadWord(); // LOWORD
			bitsLeft = 16;
			shift = 0;

			output = new byte[targetSize];
			outputLength = 0;

			// Input can run out before output is full; reads past availableSize return zeros.
			while (RelativePosition < availableSize)
			{
				DecodeNext(); // Get next coded value from input and decode it
				Refill(); // Check input buffer
				if (value >= 0)
				{
					CopySequence(); // Decode LZ77 length
					Refill(); // Check input buffer
				}
				else
				{
					CopyLiteral(); // Copy raw byte from input to output
				}
			}

			// Terminator
			DecodeNext();
			CopyLiteral();

			return output;
		}

		int RelativePosition
		{
			get { return (int) (stream.Position - dataOffset); }
		}

		void SetPosition(int offset)
		{
			stream.Position = dataOffset + offset;
		}

		ushort ReadWord()
		{
			return (ushort) (ReadByte() + ReadByte() * 256);
		}

		byte ReadByte()
		{
			// Bytes past the available size read as zero, so the final codes can still be decoded.
			byte result = 0; // Pad extra bytes with zeroes
			if (RelativePosition < availableSize)
				result = (byte) stream.ReadByte();
			return result;
		}

		byte[] ReadBytes(int wantedSize)
		{
			// Clamped to the bytes left in this block; a short read shrinks the result.
			wantedSize = Math.Min(wantedSize, (int) availableSize - RelativePosition);
			byte[] result = new byte[wantedSize];
			wantedSize = stream.Read(result, 0, wantedSize);
			Array.Resize(ref result, wantedSize);
			return result;
		}

		#region Decompresion algorithm

		/// <summary>
		/// Builds decode table.
		/// </summary>
		ushort[] BuildDecodeTable()
		{
			// Read leading 256 bytes. Those data are not compressed.
			SetPosition(0);
			byte[] td = ReadBytes(256);
			if (td == null || td.Length != 256)
				throw new InvalidOperationException();

			// Each table byte holds two 4-bit code lengths, so 256 bytes describe 512 symbols.
			// Length 0 means the symbol is unused.
			uint[] bc = new uint[16]; // Number of codes of length n
			uint[] bcs = new uint[16]; // Starting index of codes of length n

			// Figure # of codes of length n
			for (int i = 0; i < 256; i++)
			{
				bc[td[i] & 15]++;
				bc[td[i] >> 4]++;
			}

			// Figure starting index of each code
			Array.Copy(bc, 0, bcs, 0, 16);
			uint sc = 0;
			// Running sum, ordered by code length; codes of length 0 are left out.
			for (int i = 1; i < 16; i++)
			{
				uint t = bcs[i];
				bcs[i] = sc;
				sc += t;
			}

			// Build ds table
			ushort[] ds = new ushort[2048];
			ushort sn = 0;
			for (int i = 0; i < 256; i++)
			{
				for (int j = 0; j <= 4; j += 4)
				{
					byte code = (byte) ((td[i] >> j) & 15);
					if (code != 0)
					{
						uint b = bcs[code];
						// Entry packs the symbol times 16 in the high bits and the code length in
						// the low 4 bits.
						ds[b] = (ushort) (sn | code);
						bcs[code]++;
					}
					sn += 16;
				}
			}

			// Reorder ds
			uint start256Code = sc;
			// Codes of length 11 to 15 don't fit the 10-bit first-level lookup. They are placed at
			// the table's end as pair-nodes, marked with bit 15.
			int firstByte = 2048; // Reorder ds, starting from its end
			int first = 2048;
			for (uint i = 15; i >= 11; i--)
			{
				int targetIndex = firstByte;
				while (first > targetIndex)
				{
					first -= 2;
					firstByte--;
					ds[firstByte] = (ushort) (first | 0x8000);
				}
				for (int k = 0; k < bc[i]; k++)
				{
					start256Code--;
					firstByte--;
					ds[firstByte] = ds[start256Code];
				}
			}
			int first4096 = 1024;
			while (first > firstByte)
			{
				first -= 2;
				first4096--;
				ds[first4096] = (ushort) (first | 0x8000);
			}
			while (sc > 0)
			{
				sc--;
				ushort t = ds[sc];
				// Short codes fill 1024 >> length slots, so each 10-bit prefix maps straight to
				// its symbol. A 3-bit code fills 128 slots.
				int mn = first4096 - (1024 >> (t & 15));
				while (first4096 != mn && first4096 > 0)
				{
					first4096--;
					ds[first4096] = t;
				}
			}
			return ds;
		}

		/// <summary>
		/// Fetches next value from raw data.
		/// </summary>
		void DecodeNext()
		{
			// The top 10 bits of the buffer index the first-level table.
			value = (short) decodeTable[bitBuffer >> 22];
			shift = (sbyte) (value & 15);
			if (value < 0) // Sub-node is referenced
			{
				bitBuffer <<= 10;
				while (value < 0)
				{
					if ((bitBuffer & 0x80000000) != 0)
						value++;
					bitBuffer <<= 1; // Advance to next bit
					// A negative value points into a node pair; a 1 bit selects the second entry.
					value = (short) decodeTable[value + 32768];
					shift = (sbyte) (value & 15);
				}
			}
			else // Leaf
			{
				bitBuffer <<= shift;
			}
			value >>= 4;
			bitsLeft -= shift;
			// Values below 256 become negative and are literals; the rest are match codes.
			value -= 256;
		}

		void Refill()
		{
			// After a negative bit count, 16 more bits are merged in under the remaining bits.
			if (bitsLeft < 0)
			{
				uint t = ReadWord();
				shift = (sbyte) (-bitsLeft);
				t <<= shift;
				bitsLeft += 16;
				bitBuffer += t;
			}
		}

		void CopySequence()
		{
			shift = (sbyte) ((value & 0xFF) >> 4); // Upper 4 bits of value are sequence length
			uint ln = bitBuffer | 1;
			bitBuffer <<= shift;
			bitsLeft -= shift;
			// The buffer is rotated right by one bit, with the low bit set, so the top bit of the
			// distance is always 1 before it is shifted into place.
			ln = ((ln >> 1) | ((ln & 1) != 0 ? 0x80000000 : 0));
			shift = (sbyte) (31 - shift);
			value &= 0x0F; // Lower 4 bits of value are position bits
			ln >>= shift;
			uint bt; // Sequence length
			// Length nibble 15 escapes: the next byte adds 15, or 255 means a full 16-bit length.
			// The minimum match is 3.
			if (value == 15)
			{
				bt = ReadByte();
				if (bt == 255u)
				{
					bt = ReadWord();
				}
				else
				{
					bt = bt + 15u;
				}
				bt += 3u;
			}
			else
			{
				bt = (uint) value + 3u;
			}
			// Append to output stream
			for (int bt1 = Math.Min((int) bt, (int) targetSize - outputLength), j = 0; j < bt1; j++)
			{
				// A distance reaching before the start of output leaves zeros. Byte-by-byte
				// copying lets a match overlap itself.
				if (outputLength >= ln)
				{
					output[outputLength] = output[outputLength - ln];
				}
				outputLength++;
			}
		}

		void CopyLiteral()
		{
			if (outputLength < targetSize)
			{
				output[outputLength] = (byte) value; // Low 8 bits of value are byte value
				outputLength++;
			}
		}

		#endregion
	}
}
