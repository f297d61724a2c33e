using System.Text;
using App.Lob;
using Devart.SqlBackupReader;
using PageCaching2;

namespace lR4GEl4o1hX3BKKtp4M
{
	/// <summary>
	/// A text column's large value, decoded with its collation's encoding when it is read.
	/// </summary>
	internal sealed class EncodedStringReader : LobReaderBase
	{
		private readonly Encoding encoding;

		public EncodedStringReader(PageCache cache, ByteData data, Encoding encoding) : this(cache, data, encoding, 0)
		{
		}

		private EncodedStringReader(PageCache cache, ByteData data, Encoding encoding, int baseOffset) : base(cache, baseOffset)
		{
			this.encoding = encoding;
			Initialize(data);
		}

		protected override LobReaderBase CreateChild(PageCache r, ByteData s, int size)
		{
			// A child reader gets the same encoding, so every segment of one value is decoded
			// alike; the child's size becomes its base offset.
			return new EncodedStringReader(r, s, encoding, size);
		}

		public override object Value
		{
			get
			{
				var bytes = new byte[Length];
				int read = ReadSegments(GetBaseOffset(), bytes, 0, bytes.Length);
				// Only the bytes actually read are decoded, so a short read leaves the unread tail
				// of the buffer out of the string.
				return encoding.GetString(bytes, 0, read);
			}
		}
	}
}
