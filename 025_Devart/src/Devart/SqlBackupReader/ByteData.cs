/*
 * Gives bounds-checked, read-only access to a window of a byte array, so that callers address
 * fields by offsets relative to the start of a record. Each read method first checks the requested
 * span against the window size through CheckRange, then adds the window's start offset to reach
 * the backing array. Windows can be nested; the offsets add up, and all of them share one array
 * rather than copying it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Devart.SqlBackupReader
{
	public class ByteData
	{
		private readonly byte[] data;
		private readonly int dataOffset;
		private readonly int dataSize;

		public ByteData(byte[] data)
			: this(data, 0, data.Length)
		{
		}

		/// <summary>
		/// The window must lie inside the backing array; for example, offset 10 with size 20 needs
		/// an array of at least 30 bytes.
		/// </summary>
		public ByteData(byte[] data, int dataOffset, int dataSize)
		{
			if (dataOffset < 0 || dataOffset + dataSize > data.Length)
				throw new InvalidOperationException();

			this.data = data;
			this.dataOffset = dataOffset;
			this.dataSize = dataSize;
		}

		/// <summary>
		/// The new window starts relative to the given window's start, but its bounds are checked
		/// against the whole backing array.
		/// </summary>
		public ByteData(ByteData data, int dataOffset, int dataSize)
			: this(data.data, data.dataOffset + dataOffset, dataSize)
		{
		}

		public byte this[int index]
		{
			get
			{
				CheckRange(index, 1);
				return data[dataOffset + index];
			}
		}

		public int Size
		{
			get { return dataSize; }
		}

		public T ReadStructure<T>(int offset)
		{
			T result;
			ReadStructure(offset, out result);
			return result;
		}

		/// <summary>
		/// Pins the backing array so its address stays fixed while Marshal copies the bytes at the
		/// window offset into a new T. The handle is freed in finally, so the pin is released even
		/// if marshalling throws.
		/// </summary>
		public void ReadStructure<T>(int offset, out T result)
		{
			CheckRange(offset, Marshal.SizeOf(typeof(T)));
			GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				result = (T) Marshal.PtrToStructure(new IntPtr(handle.AddrOfPinnedObject().ToInt64() + dataOffset + offset), typeof(T));
			}
			finally
			{
				handle.Free();
			}
		}

		/// <summary>
		/// Builds T from two sources. The caller's structHeader is marshalled into the front of a
		/// buffer the size of T. The rest of the buffer is filled from this data at offset. Only
		/// the size of T minus the header size is read from the window.
		/// </summary>
		public void ReadStructure<T>(int offset, object structHeader, out T result)
		{
			int struct_header_size = Marshal.SizeOf(structHeader);
			byte[] buffer = new byte[Marshal.SizeOf(typeof(T))];
			CheckRange(offset, buffer.Length - struct_header_size);
			Array.Copy(data, dataOffset + offset, buffer, struct_header_size, buffer.Length - struct_header_size);
			GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(structHeader, handle.AddrOfPinnedObject(), false);
				result = (T) Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
			}
			finally
			{
				handle.Free();
			}
		}

		public int ReadInt32(int offset)
		{
			CheckRange(offset, sizeof(int));
			return BitConverter.ToInt32(data, dataOffset + offset);
		}

		public long ReadInt64(int offset)
		{
			CheckRange(offset, sizeof(long));
			return BitConverter.ToInt64(data, dataOffset + offset);
		}

		public short ReadInt16(int offset)
		{
			CheckRange(offset, sizeof(short));
			return BitConverter.ToInt16(data, dataOffset + offset);
		}

		public float ReadSingle(int offset)
		{
			CheckRange(offset, sizeof(float));
			return BitConverter.ToSingle(data, dataOffset + offset);
		}

		public double ReadDouble(int offset)
		{
			CheckRange(offset, sizeof(double));
			return BitConverter.ToDouble(data, dataOffset + offset);
		}

		public UInt16 ReadWord(int offset)
		{
			CheckRange(offset, sizeof(UInt16));
			return BitConverter.ToUInt16(data, dataOffset + offset);
		}

		public char[] ReadChars(int offset, int count, Encoding encoding)
		{
			CheckRange(offset, count);
			return encoding.GetChars(data, dataOffset + offset, count);
		}

		public string ReadString(int offset, int count, Encoding encoding)
		{
			CheckRange(offset, count);
			return encoding.GetString(data, dataOffset + offset, count);
		}

		/// <summary>
		/// Encoding.Unicode is UTF-16 little-endian, so count is a number of bytes; 10 bytes give 5
		/// characters.
		/// </summary>
		public string ReadString(int offset, int count)
		{
			return ReadString(offset, count, Encoding.Unicode);
		}

		public byte[] ReadBinary(int offset, int count)
		{
			CheckRange(offset, count);
			byte[] result = new byte[count];
			Array.Copy(data, dataOffset + offset, result, 0, count);
			return result;
		}

		/// <summary>
		/// The check is relative to the window. With Size 8, ReadInt32(4) passes, since 4 + 4 = 8,
		/// but ReadInt32(5) throws.
		/// </summary>
		private void CheckRange(int offset, int size)
		{
			if (offset < 0 || offset + size > dataSize)
				throw new IndexOutOfRangeException();
		}
	}
}
