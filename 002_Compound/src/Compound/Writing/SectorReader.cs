/*
 * Reads sectors, sector chains and directory entries from a compound file for CompoundDocument. It
 * wraps the file stream in a BinaryReader and takes its tables from the owning document on each
 * call. The header supplies sizes and the cutoff, the FAT drives regular chains, and the MiniFAT
 * plus the in-memory mini stream serve small streams. FollowChain turns a start sector into a list
 * of ids, and the Read*Chain methods concatenate those sectors. LoadEntryTree walks the directory
 * tree recursively, reading each stream's data as it goes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Compound.Writing
{
	// [ Compound File Binary Format File Reader ]

    class SectorReader: IDisposable
    {
        private System.IO.BinaryReader _reader;
        private Devart.SytaTor.CompoundFile.CompoundDocument _document;

        public SectorReader(Stream stream, Devart.SytaTor.CompoundFile.CompoundDocument doc)
        {
            _reader = new System.IO.BinaryReader (stream);
            _document = doc;
        }

        /// <summary>
        /// Closes the stream passed to the constructor as well as the reader.
        /// </summary>
        public void Dispose()
        {
            Dispose (true);
        }

        void Dispose(bool disposing)
        {
            if (disposing && _reader != null)
            {
                _reader.BaseStream.Close ();
                _reader.Close ();
            }
        }

        public BinaryReader GetReader()
        {
            return _reader;
        }

        /// <summary>
        /// Sector ids count from the end of a one-sector header. With 512-byte sectors, sector 0
        /// starts at 512 and sector 3 at 2048.
        /// </summary>
        public int GetSectorOffset(int sectorId)
        {
			return _document.GetHeader().GetSectorSize() + _document.GetHeader().GetSectorSize() * sectorId;
        }

        public static byte[] ReadUpTo(Stream stream, int size)
        {
			byte[] header = new byte[Math.Min((int) stream.Length, size)];
			stream.Read(header, 0, header.Length);
			return header;
        }

        public static int[] ReadInts(System.IO.BinaryReader reader, int size)
        {
			int[] tmp = new int[size];

			for (int i = 0; i < tmp.Length; i++)
			{
				tmp[i] = reader.ReadInt32();
			}
	        return tmp;
        }

        public int[] ReadSectorInts(int sectorId)
        {
            _reader.BaseStream.Position = GetSectorOffset(sectorId);
            // Each int is four bytes, so a 512-byte sector yields 128 values.
            return ReadInts(_reader, _document.GetHeader().GetSectorSize() / 4);
		}

        public byte[] ReadChain(int StreamFirstSector)
        {
            // The result is made of whole sectors, so its length is a multiple of the sector size
            // and can exceed the stream's logical size. ReadChainLimited trims it.
            List<int> chain = FollowChain(_document.GetFatTable().GetSectors(), StreamFirstSector);
            List<byte> stream = new List<byte>();
            foreach (int sectorId in chain)
            {
                stream.AddRange(ReadSector(sectorId));
            }
            return stream.ToArray();
        }

        public byte[] ReadChainLimited(int StreamFirstSector, int count)
        {
			List<int> chain = FollowChain(_document.GetFatTable().GetSectors(), StreamFirstSector);
			List<byte> stream = new List<byte>();
			foreach (int sectorId in chain)
			{
				stream.AddRange(ReadSector(sectorId));
			}
			// A count larger than the data read leaves the result untouched.
			if (stream.Count > count)
			{
				stream.RemoveRange(count, stream.Count-count);
			}
			return stream.ToArray();
        }

        public DirectoryEntry ReadEntry(BinaryReader reader)
        {
            DirectoryEntry entry = new DirectoryEntry(_document);
            entry.SetNameChars(reader.ReadChars(32));
            entry.SetNameSize(reader.ReadUInt16());
            entry.SetEntryType(reader.ReadByte());
            entry.SetColor(reader.ReadByte());
            entry.SetLeftSibling(reader.ReadInt32());
            entry.SetRightSibling(reader.ReadInt32());
            entry.SetChildId(reader.ReadInt32());
            entry.SetClassId(new Guid(reader.ReadBytes(16)));
            entry.SetStateBits(reader.ReadInt32());
            // FromFileTime converts the stored value to local time.
            entry.SetCreationTime(DateTime.FromFileTime(reader.ReadInt64()));
            entry.SetModifiedTime(DateTime.FromFileTime(reader.ReadInt64()));
            entry.SetStartSector(reader.ReadInt32());
            entry.SetStreamSize(reader.ReadInt32());
            return entry;

        }

        public void LoadEntryTree(System.IO.BinaryReader reader, int dirId, DirectoryEntry RootDir)
        {
            // Skips -1 links and ids already stored in the directory table, which keeps the
            // recursion from reading any entry twice.
            if (dirId != CfConstants.FreeSector && !_document.GetDirectory().ContainsEntry(dirId))
            {
                // The reader's stream must start with entry 0 and hold entries 0x80 bytes apart,
                // so id 3 is read at 384.
                reader.BaseStream.Position = dirId * 0x80;
                DirectoryEntry entry = ReadEntry (reader);
                entry.SetData (ReadEntryData (entry));
                _document.GetDirectory().SetEntry(dirId, entry);
				// Left and right siblings go into the same parent map as this entry. The child id
				// starts a subtree under the entry itself.
				RootDir.GetChildren().Add(entry.GetName(), entry);


                LoadEntryTree(reader, entry.GetLeftSibling(), RootDir);
                LoadEntryTree(reader, entry.GetRightSibling(), RootDir);
                LoadEntryTree(reader, entry.GetChildId(), entry);
            }
        }

        public byte[] ReadEntryData(DirectoryEntry dirEntry)
        {
            if (dirEntry.GetEntryType() == 0x2)
            {
                // Mini-chain data is not trimmed: with 64-byte mini sectors, a 100-byte stream
                // comes back as 128 bytes. Regular-chain data is cut to the stream size.
                if (dirEntry.GetStreamSize() < _document.GetHeader().GetMiniStreamCutoff())
                {
                    return ReadMiniChain(dirEntry.GetStartSector());
                }
                else
                {
                    return ReadChainLimited(dirEntry.GetStartSector(), dirEntry.GetStreamSize());
                }
            }
            return null;
        }

        public byte[] GetDataByName(string path)
        {
            // Searches depth-first from directory entry 0 and returns the first entry with that
            // name, or null when none matches.
            DirectoryEntry entry = FindEntry(_document.GetDirectory().GetEntry(0), path);
            
            if (entry != null)
            return entry.GetData();
            else
                return null;
        }

        /// <summary>
        /// Returns every int of each sector in the chain. CompoundDocument builds the MiniFAT from
        /// this list.
        /// </summary>
        public List<int> ReadChainIds(int StreamFirstSector) 
        {
            List<int> chain = FollowChain(_document.GetFatTable().GetSectors(), StreamFirstSector);
            List<int> stream = new List<int>();
            foreach (int sectorId in chain)
            {
                stream.AddRange (ReadSectorInts (sectorId));
            }
            return stream;
        }

        public DirectoryEntry FindEntry(DirectoryEntry dir, string path)
        {
			if (dir.GetChildren().ContainsKey(path))
            {
                return dir.GetChildren()[path];
            }
            else
            {
                foreach (DirectoryEntry child in dir.GetChildren().Values)
                {
                    DirectoryEntry found = FindEntry (child, path);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        int GetMiniSectorOffset(int secId)
        {
            // Mini sectors are counted from the start of the mini stream with no header gap, so id
            // 5 with 64-byte sectors is at 320.
            return _document.GetHeader().GetMiniSectorSize() * secId;
        }

        byte[] ReadMiniSector(int secId)
        {
            int offset = GetMiniSectorOffset(secId);
            // The mini stream is null here unless OpenDocfile found a root stream size above zero.
            _document.GetMiniStreamData().Seek(offset, SeekOrigin.Begin);
            return ReadUpTo(_document.GetMiniStreamData(), _document.GetHeader().GetMiniSectorSize());
        }

        byte[] ReadMiniChain(int StreamFirstSector)
        {
            List<int> chain = FollowChain(_document.GetMiniFatTable().GetSectors(), StreamFirstSector);
            List<byte> stream = new List<byte>();
            foreach (int sectorId in chain)
            {
                stream.AddRange(ReadMiniSector(sectorId));
            }
            return stream.ToArray();
        }

        byte[] ReadSector(int sectorId)
        {
            int Offset = GetSectorOffset(sectorId);
            _reader.BaseStream.Position = Offset;
			return _reader.ReadBytes(_document.GetHeader().GetSectorSize());
        }

        List<int> FollowChain(List<int> chain, int idx)
        {
            List<int> result = new List<int>();
            HashSet<int> visited = new HashSet<int>();
            // Walks the table until it reaches a negative link. Starting from 0 in {1, 2, -2}
            // yields 0, 1, 2, and a negative start yields an empty list. An index past the table
            // or a repeated id throws InvalidDataException, so a looping chain cannot run forever.
            for (int i = idx; i >= 0; i = chain[i])
            {
                if (i >= chain.Count || !visited.Add(i))
                    throw new InvalidDataException("Invalid sector chain");
                result.Add(i);
            }
            return result;
        }
    }
}
