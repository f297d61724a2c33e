using System.IO;
using GuidTypes;
using PageCaching2;

namespace App.Lob
{
	/// <summary>
	/// The kinds of large-value records that <see cref="LobReaderBase"/> reads, and the value kept
	/// outside the pages (a FILESTREAM file in the backup).
	/// </summary>
	internal abstract partial class LobReaderBase
	{
		/// <summary>
		/// The first byte of a large value's pointer in the row.
		/// </summary>
		protected enum LobRootKind : byte
		{
			// A pointer to one record holding the whole value (a row-overflow pointer).
			Synchronous = 2,
			// A pointer to the FILESTREAM file that holds the value.
			PageReference = 3,
			// An in-row root: an array of pointers to the value's records.
			LeafPageArray = 5
		}

		/// <summary>
		/// The kind of a large-value record on a text page, the word after its 12-byte header.
		/// </summary>
		protected enum LobTreeKind : byte
		{
			SpecialFlagRoot = 0,
			TextPointerArrayType2 = 1,
			BlobPointerArray = 2,
			SpecialFlagInline = 3,
			TextPointerArray = 5
		}

		/// <summary>
		/// Reads a value held outside the pages: the records of the backup that the container,
		/// partition and value identifiers name, each a run of the backup file, in order.
		/// </summary>
		private void ReadExternalLob(System.Guid containerId, System.Guid partitionGuid, GuidValue valueId, PageCache reader)
		{
			var bucket = reader.OpenRowset(containerId, partitionGuid, valueId);
			var bytes = new MemoryStream();
			if (bucket != null)
			{
				foreach (var slot in bucket)
				{
					var stream = reader.GetStream(slot.Next.FileName);
					var buffer = new byte[slot.Next.Size];
					stream.Seek(slot.Next.Offset, SeekOrigin.Begin);
					if (stream.Read(buffer, 0, buffer.Length) != buffer.Length)
						throw new IOException("Cannot read the file");
					bytes.Write(buffer, 0, buffer.Length);
				}
			}
			SetDataBytes(new Devart.SqlBackupReader.ByteData(bytes.ToArray()));
		}
	}
}
