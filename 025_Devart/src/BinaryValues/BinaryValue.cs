using System;
using App.Lob;
using Devart.SqlBackupReader;
using PageCaching2;

namespace BinaryValues
{
	/// <summary>
	/// A binary column's value: its bytes in the row, or the tree of records that holds a large value.
	/// </summary>
	internal sealed class BinaryValue : LobReaderBase
	{
		public BinaryValue(PageCache cache, ByteData data) : this(cache, data, 0)
		{
		}

		private BinaryValue(PageCache cache, ByteData data, int baseOffset) : base(cache, baseOffset)
		{
			Initialize(data);
		}

		protected override LobReaderBase CreateChild(PageCache r, ByteData s, int size)
		{
			return new BinaryValue(r, s, size);
		}

		public override object Value
		{
			get
			{
				var result = new byte[Length];
				ReadSegments(GetBaseOffset(), result, 0, result.Length);
				return result;
			}
		}

		/// <summary>
		/// Copies the value's bytes from <paramref name="position"/> into the buffer; with no buffer,
		/// the value's length.
		/// </summary>
		public long GetBytes(long position, byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				return Length;
			int wanted = (int)Math.Max(0, Math.Min(count, Length - position));
			return ReadSegments(GetBaseOffset() + (int)position, buffer, offset, wanted);
		}
	}
}
