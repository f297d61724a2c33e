/*
 * Public entry point for reading or creating a compound file. OpenDocfile builds the read-side
 * state in a fixed order, each step using the ones before it: header, list of FAT sector ids, FAT,
 * MiniFAT, directory stream, root entry, mini stream, then the remaining entries. CreateDocfile
 * instead sets up a writer, a default header and a root, and WriteDocFile later writes everything
 * out. The internal getters expose this state to SectorReader and DirectoryEntry.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Compound.Writing;

namespace Devart.SytaTor.CompoundFile
{
	public class CompoundDocument: IDisposable
	{
	    private CompoundHeader _fileHeader;
	    /// <summary>
	    /// Holds the FAT sector ids: the header's DIFAT array followed by the contents of any DIFAT
	    /// sectors.
	    /// </summary>
	    private SectorTable _fatSectorChain;
	    /// <summary>
	    /// Holds the full FAT that GetFatTable returns and that regular chains are followed
	    /// through.
	    /// </summary>
	    private SectorTable _sectorsFromMsat;
	    private SectorTable _dirSectorChain;
	    private SectorReader _reader;
	    private CompoundFileWriter _writer;
	    private DirectoryTable _dir;
	    private Stream _dirStream;
	    /// <summary>
	    /// The mini stream held in memory, read from the root entry's chain. It stays null when the
	    /// root's stream size is 0.
	    /// </summary>
	    private Stream _ssatDirStream;

	    public CompoundDocument()
	    {	    
        }

	    public void Dispose()
	    {
	        Dispose(true);
        }

	    /// <summary>
	    /// Releases the directory stream and the reader, and through the reader the stream given to
	    /// OpenDocfile.
	    /// </summary>
	    void Dispose(bool disposing)
	    {
	        if (disposing)
	        {
	            if (_dirStream != null)
	            {
	                _dirStream.Dispose();
	                _dirStream = null;
	            }
	            if (_reader != null)
	            {
	                _reader.Dispose();
	                _reader = null;
	            }
	        }
        }

        internal CompoundHeader GetHeader() => _fileHeader;
        internal SectorTable GetFatSectorIds() => _fatSectorChain;
        internal SectorTable GetFatTable() => _sectorsFromMsat;
        internal SectorTable GetMiniFatTable() => _dirSectorChain;
        internal DirectoryTable GetDirectory() => _dir;
        internal SectorReader GetReader() => _reader;
        internal CompoundFileWriter GetWriter() => _writer;
        internal Stream GetMiniStreamData() => _ssatDirStream;

	    public void OpenDocfile(Stream stream)
	    {
	        _reader = new SectorReader(stream, this);
	        _fileHeader = CompoundHeader.Load( _reader.GetReader());

	        if (!_fileHeader.IsValid())
	            throw new ArgumentException("Invalid compound file");

	        GetFATChain();
	        DetectDirSectorChain();
			BuildDirSectorChain();

			_dirStream = new MemoryStream( _reader.ReadChain(_fileHeader.GetFirstDirectorySector()));
	        _dir = new DirectoryTable(this);
	        _dir.ReadRoot(_dirStream, _reader);
	        // Loaded before LoadEntries, because SectorReader.ReadEntryData reads small streams
	        // from this mini stream.
	        if (_dir.GetRoot().GetStreamSize() > 0)
	        {
	            _ssatDirStream = new MemoryStream(_reader.ReadChainLimited(_dir.GetRoot().GetStartSector(), _dir.GetRoot().GetStreamSize()));
	        }
	        _dir.LoadEntries(_dirStream, _reader);
	    }

		public void CreateDocfile(Stream stream)
		{
		    _writer = new CompoundFileWriter(stream, this);
		    _fileHeader = new CompoundHeader();
		    _dir = new DirectoryTable(this);
		    _dir.CreateRoot();
		    _fatSectorChain = new SectorTable();
		    _sectorsFromMsat = new SectorTable();
		}

        public bool IsDirectoryExist(string directoryName)
	    {
	        // Only the root's direct children are checked, not deeper entries.
	        return _dir.GetRoot().GetChildren().ContainsKey(directoryName);
	    }

	    public byte[] GetDirectoryData(string directoryName)
	    {
	        // Throws KeyNotFoundException for a name that is not among the root's children.
	        return _dir.GetRoot().GetChildren()[directoryName].GetData();
	    }

	    public string[] GetDirectories()
	    {
	        string[] result = new string[_dir.GetRoot().GetChildren().Count];
	        int k = 0;
	        foreach (System.Collections.Generic.KeyValuePair<string, DirectoryEntry> directory in _dir.GetRoot().GetChildren())
	        {
	            result[k++] = directory.Value.GetName();
	        }
	        return result;
	    }

        public void WriteDocFile()
        {
            _writer.LinkStreamChains();
            _writer.WriteDirectory();
            _writer.WriteAllocationTable();
            _writer.WriteMiniAllocationTable();
            // The counts are read from the tables only after the writer has filled them, and the
            // header is written last, at position 0.
            _fileHeader.SetFatSectorCount( _sectorsFromMsat.GetSectorCount());
            _fileHeader.SetDifatSectorCount(_fatSectorChain.GetSectorCount());
            _fileHeader.SetFirstDifatSector(_fatSectorChain.GetStartSector());
            _writer.GetWriter().BaseStream.Position = 0;
            _fileHeader.WriteTo( _writer.GetWriter());
            // Closing the BinaryWriter also closes the underlying stream, so the document cannot
            // be written again.
            _writer.GetWriter().Close();
        }

        public OleStream CreateStream(string name)
        {
            return _dir.CreateStream(name);
        }

        void GetFATChain()
        {
            _fatSectorChain = new SectorTable(_fileHeader.GetDifat());

            if (_fileHeader.GetDifatSectorCount() == 0)
                return;

            int sectorId = _fileHeader.GetFirstDifatSector();
            HashSet<int> visited = new HashSet<int>();

            while (sectorId != CfConstants.EndOfChain && sectorId != CfConstants.FreeSector)
            {
                if (sectorId < 0 || !visited.Add(sectorId))
                    throw new ArgumentException("Invalid compound file");
                int[] sector = _reader.ReadSectorInts(sectorId);
                // The last int of a DIFAT sector links to the next one. It is replaced with
                // EndOfChain so DetectDirSectorChain does not treat it as a FAT sector. With
                // 512-byte sectors, each DIFAT sector adds 127 FAT sector ids.
                int lastMsatSectorValue = sector[sector.Length-1];
                sector[ sector.Length-1] = CfConstants.EndOfChain;
                _fatSectorChain.AddRange(sector);

                sectorId = lastMsatSectorValue;
            }
        }

        void DetectDirSectorChain()
        {
			// The argument is the FAT entry count the header implies: 2 FAT sectors of 512 bytes
			// give 256.
			_sectorsFromMsat = new SectorTable(_fileHeader.GetFatSectorCount() * _fileHeader.GetSectorSize() / 4);

            foreach (int i in _fatSectorChain.GetSectors())
            {
                if (CfConstants.FreeSector != i && CfConstants.EndOfChain != i)
                    _sectorsFromMsat.GetSectors().AddRange(_reader.ReadSectorInts(i));
            }
        }
        void BuildDirSectorChain()
        {
			// When the header's first MiniFAT sector is EndOfChain, FollowChain returns no ids and
			// the MiniFAT is empty.
			int[] DirSectorChain = _reader.ReadChainIds(_fileHeader.GetFirstMiniFatSector()).ToArray();
			_dirSectorChain = new SectorTable(DirSectorChain);
        }
	}
}
