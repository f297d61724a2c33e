/*
 * Scans a backup file once and collects the backup set headers it holds. The constructor requires
 * a tape block first, then reads block headers until fewer than a header's bytes remain. Each
 * header is dispatched by its signature, and unknown blocks are skipped by walking their streams.
 * Handlers share the reader, the multiplex info from the tape block and currentSet, which a set
 * block creates and later blocks fill in; a set is returned only after a log block's catalog
 * stream is parsed. ReadDataStream also walks packed data entries and can index them.
 */
using SetEntries;
using BlockTags;
using Markers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnicodeRecords;
using BackupFileAccess;
using BackupFiles;
using BackupFormat;
using BackupHeaders;
using BackupStreams;
using DataPages;
using DeviceDescriptors;
using Devart.SqlBackupReader;
using ExtendedDescriptors;
using GuidLayouts;
using HeaderStructs;
using Indexing;
using Interop.Layouts;
using LinkedSlots;
using PackedRecords;
using SchemaNames;
using SessionRecords;
using SqlHeaders;
using StreamHeaders;
using StreamKinds;

namespace MtfReading
{
	internal class FileStreamRegistry
	{
		private readonly string fileName;

		private readonly List<BackupSetHeader> sets;

		private readonly Dictionary<uint, BlockHandler> blockHandlers;

		private readonly bool isMssqlBackup;

		private BackupStreamReader reader;

		private GuidRecord multiplexInfo;

		private BackupSetHeader currentSet;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private FileStreamRegistry(string fileName, ErrorEventHandler errorCallback)
		{
			this.fileName = fileName;
			sets = new List<BackupSetHeader>();
			try
			{
				using (BackupFileStream stream = new BackupFileStream(fileName))
				{
					isMssqlBackup = stream.IsMssqlBackup();
					reader = new BackupStreamReader(stream);
					reader.ReadStructure<BlockHeader>(out var data);
					if (data.Signature != BlockFormatter.TapeTag)
					{
						throw new MtfStructureException(stream);
					}
					ProcessTapeBlock(data);
					blockHandlers = new Dictionary<uint, BlockHandler>
					{
						{
							BlockFormatter.CatalogInfoTag,
							ProcessCatalogBlock
						},
						{
							BlockFormatter.DatabaseTag,
							ProcessDatabaseBlock
						},
						{
							BlockFormatter.LogTag,
							ProcessLogBlock
						},
						{
							BlockFormatter.SetTag,
							ProcessSetBlock
						},
						{
							BlockFormatter.FileMarkTag,
							ProcessFileMarkBlock
						},
						{
							BlockFormatter.PhysicalHeaderTag,
							ProcessPhysicalHeaderBlock
						}
					};
					while (stream.Length - reader.GetPosition() >= Marshal.SizeOf(typeof(BlockHeader)))
					{
						reader.ReadStructure<BlockHeader>(out data);
						if (blockHandlers.TryGetValue(data.Signature, out BlockHandler value))
						{
							value(data);
						}
						else
						{
							// An unknown block is stepped over by walking its streams with no
							// handler, which leaves the read offset just past its last stream.
							SkipStreams(data);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// With a callback, every exception is reported and construction ends quietly, so
				// ReadHeaders returns the sets collected before the failure. Without a callback,
				// an MtfStructureException gives the same partial result and any other exception
				// propagates.
				if (errorCallback != null)
				{
					errorCallback(this, new ErrorEventArgs(ex));
					return;
				}
				if (!(ex is MtfStructureException))
				{
					throw ex;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BackupSetHeader[] ReadHeaders(string fileName, ErrorEventHandler errorCallback)
		{
			return new FileStreamRegistry(fileName, errorCallback).sets.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReadDataStream(BackupStreamReader streamReader, string fileName, RecordIndex index)
		{
			PackedEnvelope envelope;
			LinkedSlot slot = default(LinkedSlot);
			do
			{
				// The loop ends only on an End envelope, after the read offset has jumped past it
				// by its Sequence value.
				streamReader.ReadStructure<PackedEnvelope>(out envelope);
				if (envelope.Flags == PackedEnvelope.PackedFlags.End)
				{
					streamReader.SetReadOffset(streamReader.GetReadOffset() + envelope.Sequence);
				}
				else
				{
					// Only file data envelopes are indexed, and only when an index is given. The
					// slot stores Deadline as its position and a file region that starts Nonce
					// bytes into the entry and runs for Crc bytes.
					if (index != null && envelope.Flags == PackedEnvelope.PackedFlags.FileData)
					{
						slot.Position = envelope.Deadline;
						slot.Next.FileName = fileName;
						slot.Next.Offset = streamReader.GetReadOffset() + envelope.Nonce;
						slot.Next.Size = envelope.Crc;
						SchemaVersion version;
						version.Minor = 60;
						version.Major = 194;
						// The string is split on backslashes with empty parts dropped. Only
						// exactly three parts (two GUIDs and a GuidValue) produce a record; any
						// other count is skipped without error.
						string[] parts = streamReader.ReadString(version).Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length == 3)
						{
							index.AddRecord(new Guid(parts[0]), new Guid(parts[1]), new GuidTypes.GuidValue(parts[2]), slot, envelope.Timestamp);
						}
					}
					// Every non-End envelope, indexed or not, is skipped by Nonce plus Crc bytes
					// counted from its start.
					streamReader.SetReadOffset(streamReader.GetReadOffset() + (envelope.Nonce + envelope.Crc));
				}
			}
			while (envelope.Flags != PackedEnvelope.PackedFlags.End);
			index?.SortRecords();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessTapeBlock(BlockHeader data)
		{
			ReadStreams(data, OnTapeStream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessCatalogBlock(BlockHeader header)
		{
			ReadStreams(header, OnCatalogStream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessDatabaseBlock(BlockHeader header)
		{
			ReadStreams(header, OnDatabaseStream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessLogBlock(BlockHeader header)
		{
			ReadStreams(header, OnLogStream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessSetBlock(BlockHeader header)
		{
			// Each set block replaces the current set. The new set gets the multiplex info from
			// the tape block, or the default value if no media info stream was seen.
			reader.ReadStructureWithPrefix<SessionHeader>(header, out var sessionHeader);
			currentSet = new BackupSetHeader(sessionHeader, reader, isMssqlBackup);
			currentSet.TrySetMultiplexInfo(multiplexInfo);
			SkipStreams(header);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessFileMarkBlock(BlockHeader header)
		{
			BackupStreamReader obj = reader;
			// Jumps forward by Version, the same distance ReadStreams uses to reach a block's
			// first stream, and reads no streams.
			obj.SetReadOffset(obj.GetReadOffset() + header.Version);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessPhysicalHeaderBlock(BlockHeader header)
		{
			reader.ReadStructureWithPrefix<Header>(header, out var physicalHeader);
			BackupStreamReader obj = reader;
			obj.SetReadOffset(obj.GetReadOffset() + physicalHeader.Length);
			BackupFileEntry item = default(BackupFileEntry);
			item.FileName = fileName;
			// The page region starts after the physical header's extra Length bytes. With no
			// index, ReadDataStream only walks the envelopes to the End one, so the change in
			// offset is the region's size; currentSet must already exist.
			item.Offset = reader.GetReadOffset();
			ReadDataStream(reader, fileName, null);
			item.Size = reader.GetReadOffset() - item.Offset;
			currentSet.GetPageFiles().Add(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadCatalogStream(StreamHeader streamHeader, bool parseStreamDescriptors)
		{
			if (currentSet == null || streamHeader.Signature != StreamKind.CatalogInfo || currentSet == null)
			{
				return;
			}
			// The stream ends 22 header bytes plus Length past the offset ReadStreams left at the
			// stream header; this is the same 22 that ReadStreams adds.
			long num = reader.GetReadOffset() + 22 + (long)streamHeader.Length;
			reader.SetReadOffset(reader.GetPosition());
			while (reader.GetReadOffset() < num)
			{
				reader.ReadStructure<SqlHeader>(out var sqlHeader);
				if (sqlHeader.Signature == StreamMarkers.StreamStartMarker)
				{
					reader.ReadStructureWithPrefix<ExtendedDescriptor>(sqlHeader, out var descriptor);
					currentSet.SetDescriptor(new BackupDescriptor(descriptor, reader));
					// A catalog block needs only the first descriptor. The break leaves the reader
					// inside the stream, and ReadStreams repositions it afterwards in any case.
					if (!parseStreamDescriptors)
					{
						break;
					}
				}
				else if (parseStreamDescriptors && sqlHeader.Signature == StreamMarkers.StreamEndMarker)
				{
					reader.ReadStructureWithPrefix<DeviceDescriptor>(sqlHeader, out var device);
					if (device.Throughput == 1)
					{
						currentSet.GetFragments().Add(new ObjectNameInfo(device, reader));
					}
				}
				BackupStreamReader obj = reader;
				obj.SetReadOffset(obj.GetReadOffset() + sqlHeader.Version);
			}
			if (parseStreamDescriptors)
			{
				// Only the log block path adds the set to the result.
				sets.Add(currentSet);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SkipStreams(BlockHeader header)
		{
			ReadStreams(header, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadStreams(BlockHeader header, StreamHeaderHandler processStreamHeader)
		{
			long num = reader.GetReadOffset() + header.Version;
			StreamHeader structs;
			while (true)
			{
				// The offset is reset from num on every pass because the handler may have moved
				// the reader while it read the stream body.
				reader.SetReadOffset(num);
				reader.ReadStructure<StreamHeader>(out structs);
				processStreamHeader?.Invoke(structs);
				// The next stream starts after this header's 22 bytes plus Length, rounded up to a
				// multiple of 4. With num 100 and Length 11, (22 + 11 + 3 + 100) / 4 * 4 = 136;
				// with Length 10 the result is exactly 132.
				num = (22 + (long)structs.Length + 3 + num) / 4 * 4;
				// The Pad stream closes the block. It still reaches the handler and its length is
				// still counted, so the reader ends at the next block header.
				if (structs.Signature == StreamKind.Pad)
				{
					break;
				}
			}
			reader.SetReadOffset(num);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTapeStream(StreamHeader streamHeader)
		{
			if (streamHeader.Signature == StreamKind.MediaInfo)
			{
				reader.ReadStructure<GuidRecord>(out multiplexInfo);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCatalogStream(StreamHeader streamHeader)
		{
			if (streamHeader.Signature == StreamKind.CatalogInfo)
			{
				ReadCatalogStream(streamHeader, parseStreamDescriptors: false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDatabaseStream(StreamHeader streamHeader)
		{
			if (streamHeader.Signature == StreamKind.Data && streamHeader.Length > 2)
			{
				// The data starts 2 bytes into the body after the 22-byte stream header, so those
				// 2 bytes are also taken off the size. Streams of 2 bytes or fewer are ignored.
				BackupFileEntry item = new BackupFileEntry
				{
					FileName = fileName,
					Offset = reader.GetReadOffset() + 22 + 2,
					Size = (long)streamHeader.Length - 2
				};
				currentSet.GetDataFiles().Add(item);
				int num = 1;
				// Reads 8192-byte pages 1, 9, 17 and so on while a whole page fits in the data.
				// With no checkpoint, page 1 is read and num becomes 9; if page 9 is the boot
				// page, the checkpoint is set and the loop stops, otherwise it keeps stepping by
				// 8.
				while (item.Size >= (num + 1) * 8192)
				{
					reader.SetReadOffset(item.Offset + num * 8192);
					DataPage page = new DataPage(reader.ReadBytes(8192));
					if (page.Address().GetPageId() == 9 && page.PageType() == PageType.AllocationUnitType.Boot)
					{
						currentSet.SetCheckpoint(page.Bytes().ReadStructure<UnicodeRecord>(page.GetSlotOffset(0)));
					}
					if (currentSet.GetCheckpoint() == null || num < 9)
					{
						num += 8;
						continue;
					}
					break;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLogStream(StreamHeader streamHeader)
		{
			if (streamHeader.Signature == StreamKind.CatalogInfo)
			{
				ReadCatalogStream(streamHeader, parseStreamDescriptors: true);
			}
		}

		private delegate void BlockHandler(BlockHeader header);

		private delegate void StreamHeaderHandler(StreamHeader streamHeader);
	}
}
