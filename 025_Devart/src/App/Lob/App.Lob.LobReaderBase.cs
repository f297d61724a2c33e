/*
 * Reconstructs a large value stored in database pages, either as bytes held in memory or as a tree
 * of chunk pointers read on demand. Initialize parses a root record according to its kind byte and
 * fills either data or pointers, together with the recorded length. ReadSegments then walks the
 * pointers, creating a child reader per chunk through CreateChild and recursing until it reaches
 * nodes that hold bytes. The pageSize field serves as the logical byte offset where this node's
 * range starts, so each child receives the end of the preceding chunk as its base. ReadSegments
 * and Length rely on Initialize having run first.
 */
using System;
using System.Runtime.CompilerServices;
using Buffers;
using PageAccess;
using DataPages;
using Devart.SqlBackupReader;
using GuidTypes;
using PageCaching2;
using PageType;
using Partitions;
using Records;

namespace App.Lob
{
	/// <summary>
	/// LobReaderBase
	/// </summary>
	internal abstract partial class LobReaderBase : IBuffer
		{
			#region Private fields
			private readonly PageCache pageReader;
			private readonly int pageSize;
			/// <summary>
			/// Chunk pointers whose Index is the cumulative end offset of each chunk; null when the
			/// value is held in data.
			/// </summary>
			private ChunkPointer[] pointers;
			/// <summary>
			/// Byte count reported by Length, set from the copied bytes in SetDataBytes or derived
			/// from the last pointer in Initialize.
			/// </summary>
			private int actualSize;
			/// <summary>
			/// Holds the value bytes when this node stores them directly; when non-null, reads
			/// bypass the pointers entirely.
			/// </summary>
			protected byte[] data;
			#endregion

			/// <summary>
			/// Builds the reader for one chunk; size becomes the child's base offset, which is the
			/// end of the preceding chunk.
			/// </summary>
			protected abstract LobReaderBase CreateChild(PageCache r, ByteData s, int size);

			public abstract object Value
			{
				get;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			protected LobReaderBase(PageCache r, int s)
			{
				pageReader = r;
				pageSize = s;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			protected int GetBaseOffset()
			{
				return pageSize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] 
			protected PageCache GetPageReader()
			{
				return pageReader;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			protected void Initialize(ByteData bd)
			{
				if (bd == null)
				{
					throw new ArgumentNullException("data");
				}

				PartitionData partition = bd as PartitionData;

				// An active partition buffer already holds the value itself, so it is copied
				// without touching any page.
				if (partition != null && partition.IsActive())
				{
					// The blob pointer refers to actual data, so return it
					SetDataBytes(bd);

					return;
				}


				// Every remaining path reads pages, so a page cache is required from here on.
				if (pageReader == null)
				{
					throw new ArgumentNullException("pageReader");
				}
				// A partition buffer starting with zero points elsewhere: the slot reference at
				// byte 8 names the row holding the real root, which is then parsed with the
				// non-partition layout below.
				if (partition != null && (bd[0]) == 0)
				{
					bd = GetDataPtFromBytes(new ChunkPointer(0, SlotReference.Read(bd, 8)));
					partition = null;
				}

				var segmentAddress = 0;
				if (partition != null)
				{
					// Partition roots keep their kind in byte 0 and use 12-byte entries from byte
					// 12: a 4-byte offset followed by the slot reference.
					var rootKind = (LobRootKind)bd[0];
					switch (rootKind)
					{
						case LobRootKind.Synchronous:
							segmentAddress = bd.ReadInt32(12);
							pointers = new[] { new ChunkPointer(segmentAddress, SlotReference.Read(bd, 16)) };
							break;
						case LobRootKind.LeafPageArray:
							// The entry count is the size after the 12-byte header divided by 12,
							// so a 36-byte root yields 2 pointers and a partial trailing entry is
							// dropped by the integer division.
							pointers = new ChunkPointer[(bd.Size - 12) / 12];
							for (var i = 0; i < pointers.Length; i++)
							{
								segmentAddress = bd.ReadInt32(12 + (i * 12));
								pointers[i] = new ChunkPointer(segmentAddress, SlotReference.Read(bd, 16 + (i * 12)));
							}
							break;
						case LobRootKind.PageReference:
							var guidValue = bd.ReadStructure<GuidValue>(36);
							// External roots read a GUID at byte 36 and hand off to
							// ReadExternalLob, skipping the length fallback at the end.
							ReadExternalLob(partition.GetContainerId(), partition.GetPartitionGuid(), guidValue, pageReader);
							return;
					}
				}
				else
				{
					// Other roots keep their kind at byte 12 and the entry count as a 16-bit value
					// at byte 16.
					var treeKind = (LobTreeKind)bd[12];
					switch (treeKind)
					{
						case LobTreeKind.BlobPointerArray:
							pointers = new ChunkPointer[(bd.ReadInt16(16))];

							for (var i = 0; i < pointers.Length; i++)
							{
								// These 16-byte entries store offsets relative to this node, so
								// the base is added: base 8000 and stored 4000 give a chunk ending
								// at 12000.
								segmentAddress = GetBaseOffset() + bd.ReadInt32(20 + (i * 16));
								pointers[i] = new ChunkPointer(segmentAddress, SlotReference.Read(bd, 28 + (i * 16)));
							}
							break;
						case LobTreeKind.TextPointerArray:
						case LobTreeKind.TextPointerArrayType2:
							pointers = new ChunkPointer[(bd.ReadInt16(16))];
							for (var i = 0; i < pointers.Length; i++)
							{
								// Text pointer entries are 12 bytes wide from byte 24, and their
								// offsets are used as stored.
								segmentAddress = bd.ReadInt32(24 + (i * 12));
								pointers[i] = new ChunkPointer(segmentAddress, SlotReference.Read(bd, 28 + (i * 12)));
							}
							break;
						case LobTreeKind.SpecialFlagRoot:
							// The payload starts at byte 20, and its length is the 16-bit value at
							// byte 14.
							SetDataBytes(new ByteData(bd, 20, bd.ReadInt16(14)));
							break;
						case LobTreeKind.SpecialFlagInline:
							// Everything after the 14-byte header is the payload.
							SetDataBytes(new ByteData(bd, 14, bd.Size - 14));
							break;
					}
				}


				// An unrecognised kind leaves both fields null and ends here as an empty value, as
				// does a pointer array with zero entries.
				if (data == null)
				{
					if (pointers == null || pointers.Length == 0)
					{
						SetDataBytes(new ByteData(new byte[0]));
						return;
					}
					// segmentAddress still holds the last entry's offset, so the length is the
					// final chunk end minus this node's base: base 0 and a last end of 24000 give
					// 24000.
					actualSize = segmentAddress - pageSize;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			private byte[] GetDataBytes(ByteData data)
			{
				return data.ReadBinary(0, data.Size);
			}

			/// <summary>
			/// Returns count of bytes that have really been obtained
			/// </summary>
			/// <param name="offset"> </param>
			/// <param name="buffer"> Buffer </param>
			/// <param name="bufferOffset"> Offset </param>
			/// <param name="count"> Count </param>
			/// <returns></returns>
			[MethodImpl(MethodImplOptions.NoInlining)] 
			private int CopyBytesFromValue(int offset, byte[] buffer, int bufferOffset, int count)
			{
				// The caller's offset is absolute, so subtracting this node's base gives the index
				// into data: offset 10000 on a node based at 8000 reads from index 2000.
				var start = offset - pageSize;
				if (start >= data.Length)
				{
					return 0;
				}
				// Only what remains is copied, so a request past the end returns a short count
				// instead of failing.
				var toCopy = Math.Min(data.Length - start, count);
				if (toCopy <= 0)
				{
					return 0;
				}
				try
				{
					Array.Copy(data, start, buffer, bufferOffset, toCopy);
				}
				catch (ArgumentException e)
				{
					// Rethrows copy failures with the lengths and indexes involved appended to the
					// original message.
					throw new ArgumentException(string.Format("{0}\r\nsource.Length={1}; sourceIndex={2}; destination.Length={3}; destinationIndex={4}; length={5}",
					                                          e.Message, data.Length, start, buffer.Length, bufferOffset, toCopy));
				}
				return toCopy;
			}

			[MethodImpl(MethodImplOptions.NoInlining)] 
			protected int ReadSegments(int offset, byte[] buffer, int bufferOffset, int count)
			{
				if (data != null)
				{
					return CopyBytesFromValue(offset, buffer, bufferOffset, count);
				}
				// sizeToIt tracks the end of the previous chunk, starting at this node's base, and
				// becomes each child's base offset.
				var sizeToIt = pageSize;
				var ret = 0;
				for (var i = 0; i < pointers.Length; i++)
				{
					var p = pointers[i];
					// Chunks ending at or before the requested offset lie wholly before it and are
					// skipped: with ends 8000 and 16000 and offset 10000, only the second chunk is
					// read, with base 8000.
					if (p.Index() <= offset)
					{
						sizeToIt = p.Index();
						continue;
					}

					var result = CreateChild(pageReader, GetDataPtFromBytes(p), sizeToIt)
					             .ReadSegments(offset, buffer, bufferOffset, count);
					// Every position advances by what the child delivered, so the next chunk
					// continues where this one stopped; the total can be less than requested if
					// the pointers run out.
					ret += result;
					bufferOffset += result;
					offset += result;
					count -= result;
					if (count <= 0)
					{
						break;
					}
					sizeToIt = p.Index();
				}
				return ret;
			}
			/// <summary>
			/// Gets the data pt from bytes.
			/// </summary>
			/// <param name="p">The p.</param>
			/// <returns></returns>
			[MethodImpl(MethodImplOptions.NoInlining)] 
			private ByteData GetDataPtFromBytes(ChunkPointer p)
			{
				// Resolves a slot reference to a view of the row bytes on its page, rejecting
				// pages that are neither data nor index pages.
				var targetPage = pageReader.GetPage(p.Page().GetAddress());
				if (targetPage.PageType() != AllocationUnitType.DATA && targetPage.PageType() != AllocationUnitType.INDEX)
				{
					throw new MdfStructureException("Lob pointer refers to non-blob page");
				}
				var offset = targetPage.GetSlotOffset(p.Page().GetSlot());
				// The row length is the 16-bit value two bytes into the slot.
				var size = targetPage.Bytes().ReadInt16((offset) + 2);
				return new ByteData(targetPage.Bytes(), offset, size);
			}
			/// <summary>
			/// Loads.
			/// </summary>
			/// <param name="c">The c.</param>
			[MethodImpl(MethodImplOptions.NoInlining)] 
			private void SetDataBytes(ByteData c)
			{
				actualSize = c.Size;
				data = GetDataBytes(c);
			}
				/// <summary>
			/// Gets the length.
			/// </summary>
			/// <value>The length.</value>
			public virtual Int64 Length
			{
				[MethodImpl(MethodImplOptions.NoInlining)] 
				get { return actualSize; }
			}
		}
}
