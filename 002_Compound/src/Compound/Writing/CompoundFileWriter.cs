/*
 * Lays out a compound document in the output stream as fixed-size sectors that follow a 512-byte
 * header area. Every sector id comes from one counter, lastSectorId, so ids are handed out in call
 * order and never reused. Stream bytes go into the sectors listed in each OleStream's SidChain.
 * LinkStreamChains then turns those chains into FAT entries, and WriteDirectory and
 * WriteAllocationTable append more entries. WriteMiniAllocationTable seeks to Difat[0], so it
 * needs WriteAllocationTable to have filled that slot first.
 */
using System;
using System.Text;
using System.IO;
using Devart.SytaTor.CompoundFile;

namespace Compound.Writing
{
	internal class CompoundFileWriter
	{
		private BinaryWriter writer;
		CompoundDocument document;
		public CompoundFileWriter(Stream outStream, CompoundDocument compDoc)
		{
			// With Encoding.Unicode, any char or string written through this writer goes out as
			// UTF-16 little-endian.
			this.writer = new BinaryWriter(outStream, Encoding.Unicode);
			this.document = compDoc;
		}
		public BinaryWriter GetWriter()
		{
			return this.writer;
		}
		public static void WriteBytes(BinaryWriter binWriter, byte[] val)
		{
			for (int i = 0; i < val.Length; i++)
			{
				binWriter.Write(val[i]);
			}
		}
		/// <summary>
		/// BinaryWriter writes each int as four little-endian bytes.
		/// </summary>
		public static void WriteInts(BinaryWriter binWriter, int[] val)
		{
			for (int i = 0; i < val.Length; i++)
			{
				binWriter.Write(val[i]);
			}
		}
		/// <summary>
		/// Reserves eight sectors for the stream and writes eight zeroed 512-byte blocks back to
		/// back from the first one's position. This relies on the seven later allocations getting
		/// the next consecutive ids.
		/// </summary>
		public void ZeroFillStream(OleStream stream)
		{
			long offset;
			int curSid;
			byte[] data = new byte[512];

			offset = 0;
			curSid = this.AllocateSector();
			offset = this.GetSectorPosition(curSid);
			stream.SidChain.Add(curSid);
			this.writer.BaseStream.Position = offset;
			for (int i = 0; i < 8; i++)
			{
				if (i > 0)
				{
					curSid = this.AllocateSector();
					stream.SidChain.Add(curSid);
				}
				writer.Write(data);
			}
		}		
		/// <summary>
		/// Appends value at the stream's current sector and SectorOffset, then advances both. For
		/// example, with 512-byte sectors, offset 400 and 700 bytes, the chunks are 112, 512 and 76
		/// bytes. That moves the stream two sectors on, allocating sectors when the chain runs out,
		/// and leaves the offset at 76.
		/// </summary>
		public void WriteStreamData(OleStream stream, byte[] value)
		{
			this.writer.BaseStream.Position = this.GetSectorPosition(stream.SidChain[stream.CurChainIndex]) + stream.SectorOffset;
			for (int srcOffset = 0; srcOffset < value.Length; )
			{
				byte[] data = value;
				// A value that only reaches the end of the sector takes the simple branch and
				// leaves SectorOffset equal to the sector size.
				if ((value.Length + stream.SectorOffset) > document.GetHeader().GetSectorSize())
				{
					int length = 0;
					for (int valueLength = value.Length; valueLength != 0;)
					{
						// Only the first chunk is shortened by the current offset. Later chunks
						// start on a fresh sector.
						length = (length == 0) ? document.GetHeader().GetSectorSize() - stream.SectorOffset : document.GetHeader().GetSectorSize();
						if (length > valueLength)
						{
							length = valueLength;
						}
						valueLength -= length;
						data = new byte[length];
						ByteUtil.CopyBytes(value, data, srcOffset, length);
						srcOffset += length;
						// A chunk that fills its sector moves the stream to the next chain entry,
						// so the following chunk starts at offset 0.
						if (length == document.GetHeader().GetSectorSize() || length == (document.GetHeader().GetSectorSize() - stream.SectorOffset))
						{
							stream.SectorOffset = 0;
							if (stream.CurChainIndex < (stream.SidChain.Count - 1))
							{
								stream.NextChain();
							}
							else
							{
								int sid = this.AllocateSector();
								stream.SidChain.Add(sid);
								stream.NextChain();
							}
						}
						else
						{
							stream.SectorOffset += length;
						}
						// The writer is not repositioned between chunks, so they land back to back
						// in the file.
						writer.Write(data);														
					}
				}
				else
				{
					stream.SectorOffset += value.Length;
					writer.Write(data);
				    srcOffset += value.Length;
				}
			}
			// Length counts the bytes written, but never less than the zero-filled start.
			stream.Length = Math.Max(stream.Length, stream.CurChainIndex * document.GetHeader().GetSectorSize() + stream.SectorOffset);
		}		
		/// <summary>
		/// For each directory entry with data, copies size and first sector into the entry. It then
		/// appends one FAT value per chain sector: the next sector's id, or EndOfChain for the last
		/// one.
		/// </summary>
		public void LinkStreamChains()
		{
			for (int i = 0; i < document.GetDirectory().GetCount(); i++)
			{
			    OleStream oleStream = document.GetDirectory().GetEntry(i).GetStream();
				if (oleStream.Length != 0)
				{
					document.GetDirectory().GetEntry(i).SetStreamSize(oleStream.Length);
					document.GetDirectory().GetEntry(i).SetStartSector(oleStream.SidChain[0]);
				}
				// The values are appended rather than stored at the sector's index, so their FAT
				// positions depend on everything appended before.
				for (int j = 0; j < oleStream.SidChain.Count; j++)
				{
					if (j == (oleStream.SidChain.Count - 1))
					{
						document.GetFatTable().GetSectors().Add(CfConstants.EndOfChain);
					}
					else
					{
						document.GetFatTable().GetSectors().Add(oleStream.SidChain[j + 1]);
					}
				}
			}
		}
		/// <summary>
		/// Allocates the directory's sectors, chains them in the FAT, then writes every entry in
		/// order starting at the first directory sector.
		/// </summary>
		public void WriteDirectory()
		{
			int rootStorageSectorId = this.AllocateSector();
			document.GetHeader().SetFirstDirectorySector(rootStorageSectorId);
			// The size is taken as 128 bytes per entry.
			int directorySectorCount = ByteUtil.CountSectors(document.GetDirectory().GetCount() * 128, document.GetHeader().GetSectorSize());
			for (int j = 0; j < directorySectorCount; j++)
			{
				if (j == (directorySectorCount - 1))
				{
					document.GetFatTable().GetSectors().Add(CfConstants.EndOfChain);
				}
				else
				{
					// The directory sectors are consecutive after the first one.
					document.GetFatTable().GetSectors().Add(this.AllocateSector());
				}
			}
			writer.BaseStream.Position = this.GetSectorPosition(rootStorageSectorId);
			for (int i = 0; i < document.GetDirectory().GetCount(); i++)
			{
				this.WriteDirectoryEntry(document.GetDirectory().GetEntry(i));
			}
		}
		/// <summary>
		/// Fields are written in a fixed order and must match the on-disk entry layout. Both times
		/// are stored as 64-bit Windows file times.
		/// </summary>
		public void WriteDirectoryEntry(DirectoryEntry dirEntry)
		{
			writer.Write(dirEntry.GetNameChars());
			writer.Write(dirEntry.GetNameSize());
			writer.Write(dirEntry.GetEntryType());
			writer.Write(dirEntry.GetColor());
            writer.Write(dirEntry.GetLeftSibling());
            writer.Write(dirEntry.GetRightSibling());
			writer.Write(dirEntry.GetChildId());
			writer.Write(dirEntry.GetClassId().ToByteArray());
			writer.Write(dirEntry.GetStateBits());
			writer.Write(dirEntry.GetCreationTime().ToFileTime());
			writer.Write(dirEntry.GetModifiedTime().ToFileTime());
			writer.Write(dirEntry.GetStartSector());
			writer.Write(dirEntry.GetStreamSize());
			// Writes a four-byte zero at the end of the entry.
			writer.Write(0);
		}
		/// <summary>
		/// Assigns sector ids to the FAT sectors. Up to 109 of these ids fit in the header's DIFAT
		/// array. More ids need extension sectors, whose contents are written out here.
		/// </summary>
		public void WriteAllocationTable()
		{
			// The count is taken twice because the FAT sectors need FAT entries of their own. The
			// second pass adds those entries, at 128 ids per sector.
			int masterSatCount = ByteUtil.CountSectors(document.GetFatTable().GetSectors().Count, 128);
			masterSatCount = ByteUtil.CountSectors(document.GetFatTable().GetSectors().Count + masterSatCount, 128);
			if (masterSatCount < 109)
			{
				document.GetFatSectorIds().SetStartSector(CfConstants.EndOfChain);
				int firstSectorId = this.AllocateSector();
				for (int i = 0; i < masterSatCount; i++)
				{
					document.GetHeader().GetDifat()[i] = firstSectorId++;
				}
			}
			else
			{
				int extMasterSatCount = ByteUtil.CountSectors(masterSatCount - 109, 128);
				extMasterSatCount = ByteUtil.CountSectors(masterSatCount - 109 + extMasterSatCount, 128);
				// FAT sector ids start just after the extension sectors. The sector allocated here
				// becomes the first extension sector, id.
				int firstSectorId = this.AllocateSector() + extMasterSatCount;
				int id = this.GetLastSectorId();
				document.GetFatSectorIds().PadSectors(extMasterSatCount);
				for (int i = 0; i < (masterSatCount + extMasterSatCount - 1); i++)
				{
					if (i < 109)
					{
						document.GetHeader().GetDifat()[i] = firstSectorId++;
					}
					else if (document.GetFatSectorIds().GetSectors()[i - 109] != CfConstants.EndOfChain)
					{
						document.GetFatSectorIds().GetSectors()[i - 109] = firstSectorId++;
					}
					else
					{
						document.GetFatSectorIds().GetSectors()[i - 109] = this.AllocateSector();
					}
				}
				for (int k = 0; k < extMasterSatCount; k++)
				{
					// The extension sectors are marked in the FAT with the FatSector constant.
					document.GetFatTable().GetSectors().Add(CfConstants.FatSector);
				}
				writer.BaseStream.Position = this.GetSectorPosition(id);
				document.GetFatSectorIds().SetStartSector(id);
				for (int j = 0; j < document.GetFatSectorIds().GetSectors().Count; j++)
				{
					writer.Write(document.GetFatSectorIds().GetSectors()[j]);
				}
			}
		}
		/// <summary>
		/// Writes the whole FAT, starting at the sector held in Difat[0].
		/// </summary>
		public void WriteMiniAllocationTable()
		{
			int sid = document.GetHeader().GetDifat()[0];
			writer.BaseStream.Position = this.GetSectorPosition(sid);
			int count = ByteUtil.CountSectors(document.GetFatTable().GetSectors().Count, 128);
			// Uses the same two-pass count as WriteAllocationTable, so the count includes the
			// entries for the FAT sectors themselves.
			count = ByteUtil.CountSectors(document.GetFatTable().GetSectors().Count + count, 128);
			for (int i = 0; i < count; i++)
			{
				document.GetFatTable().GetSectors().Add(CfConstants.DifatSector);
			}
			// Pads with zeros so that the last FAT sector is completely filled.
			int paddingCount = (count * 128) - document.GetFatTable().GetSectors().Count;
			for (int j = 0; j < paddingCount; j++)
			{
				document.GetFatTable().GetSectors().Add(0);
			}
			for (int j = 0; j < document.GetFatTable().GetSectors().Count; j++)
			{
				writer.Write(document.GetFatTable().GetSectors()[j]);
			}
		}
		/// <summary>
		/// The counter starts at -1, so the first call returns 0.
		/// </summary>
		public int AllocateSector()
		{
			int nextSectorId = lastSectorId + 1;
			lastSectorId = nextSectorId;
			return nextSectorId;
		}
		public int GetLastSectorId()
		{
			return this.lastSectorId;
		}
		/// <summary>
		/// Sector 0 starts right after the 512-byte header. With 512-byte sectors, sid 3 maps to
		/// byte 2048.
		/// </summary>
		private long GetSectorPosition(int sid)
		{
			return 512 + (document.GetHeader().GetSectorSize() * sid);
		}
		private int lastSectorId = -1;
	}
}
