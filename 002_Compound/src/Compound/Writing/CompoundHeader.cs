/*
 * Holds the fixed header of a compound file and moves it between memory and a binary stream. A new
 * instance carries defaults for writing. Load builds an instance with those defaults and then
 * overwrites the fields from the stream, while WriteTo emits the fields in the same order for
 * CompoundDocument.WriteDocFile. CompoundDocument reads the sector sizes, the mini-stream cutoff,
 * the chain starts and the DIFAT array from the header to locate everything else in the file. It
 * sets the FAT and DIFAT counts just before writing the header back.
 */
using System;

namespace Compound.Writing
{
	// [ Compound File Binary Format File Header ]

    class CompoundHeader
    {
        private byte[] _signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };    //Идентификатор файла ({ 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 })
        private Guid _classId;                                                      //Уникальный идентификатор
        private ushort _minorVersion = 0x3e;                                        //Номер корректирующей версии
        private ushort _majorVersion = 3;                                           //Номер рабочей версии
        private byte[] _byteOrder = { 0xFE, 0xFF };                                 //Порядок байтов
        /// <summary>
        /// GetSectorSize turns this shift into bytes: 2 to the 9th is 512.
        /// </summary>
        private int _sectorShift = 9;                                               //Размер сектора в степенях 2
        /// <summary>
        /// 2 to the 6th gives 64-byte mini sectors.
        /// </summary>
        private int _miniSectorShift = 6;                                           //Размер сектора мини-потока в степенях 2
        private int _fatSectorCount;                                                //Количество секторов, используемых для хранения таблиц распределения (FAT)
        private int _firstDirectorySector;                                          //SID первого сектора цепочки каталогов
        /// <summary>
        /// 0x1000 is 4096 bytes. SectorReader.ReadEntryData takes streams strictly smaller than
        /// this from the mini stream.
        /// </summary>
        private int _miniStreamCutoff = 0x1000;                                     //Порог "длинных/коротких" потоков в линейном байте
        private int _firstMiniFatSector = CfConstants.EndOfChain;                   //ID первого сектора MiniFAT (SSAT)
		private int _miniFatSectorCount;                                            //Количество секторов MiniFAT
        private int _firstDifatSector = CfConstants.EndOfChain;                     //ID первого сектора в цепочке дополнительных секторов таблицы распределения (DiFAT)
        private int _difatSectorCount;                                              //Количество секторов, используемых для хранения DiFAT
        /// <summary>
        /// The constructor fills every slot with -1 (FreeSector), and
        /// CompoundDocument.DetectDirSectorChain skips that value.
        /// </summary>
        private int[] _difat = new int[109];                                        // Cектора Master Sector Allocation Table (MSAT)

        public CompoundHeader()
        {
            InitDifat();
        }

        /// <summary>
        /// If the signature does not match, ReadFrom stops early and the remaining fields keep
        /// their defaults, so callers must check IsValid before trusting the rest.
        /// </summary>
        public static CompoundHeader Load(System.IO.BinaryReader reader)
        {
			CompoundHeader header = new CompoundHeader();
			header.ReadFrom(reader);

			return header;
        }

        public byte[] GetSignature()
        {
            return _signature;
        }

        public Guid GetClassId()
        {
            return _classId;
        }

        public ushort GetMajorVersion()
        {
            return _majorVersion;
        }

        public ushort GetMinorVersion()
        {
            return _minorVersion;
        }

        public byte[] GetByteOrder()
        {
            return _byteOrder;
        }

        /// <summary>
        /// Computed through Math.Pow on each call: shift 9 gives 512, and shift 12 gives 4096.
        /// </summary>
        public int GetSectorSize()
        {
            return (int)Math.Pow(2, _sectorShift);
        }

        public int GetMiniSectorSize()
        {
            return (int)Math.Pow(2, _miniSectorShift);
        }

        public int GetFatSectorCount()
        {
            return _fatSectorCount;
        }

        public void SetFatSectorCount(int value)
        {
            _fatSectorCount = value;
        }

        public int GetFirstDirectorySector()
        {
            return _firstDirectorySector;
        }

        public void SetFirstDirectorySector(int value)
        {
            _firstDirectorySector = value;
        }

        public int GetMiniStreamCutoff()
        {
            return _miniStreamCutoff;
        }

        public int GetFirstMiniFatSector()
        {
            return _firstMiniFatSector;
        }

        public int GetMiniFatSectorCount()
        {
            return _miniFatSectorCount;
        }

        public int GetFirstDifatSector()
        {
            return _firstDifatSector;
        }

        public void SetFirstDifatSector(int value)
        {
            _firstDifatSector = value;
        }

        public int GetDifatSectorCount()
        {
            return _difatSectorCount;
        }

        public void SetDifatSectorCount(int value)
        {
            _difatSectorCount = value;
        }

        /// <summary>
        /// Returns the live array, not a copy, so a caller's changes show up in the header and in
        /// the next WriteTo.
        /// </summary>
        public int[] GetDifat()
        {
            return _difat;
        }

        /// <summary>
        /// Copies into the existing 109-slot array. A shorter input leaves the later slots
        /// unchanged, and a longer one throws IndexOutOfRangeException.
        /// </summary>
        public void SetDifat(int[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                _difat[i] = value[i];
            }
        }

        void InitDifat()
        {
            for (int i = 0; i < _difat.Length; i++)
            {
                _difat[i] = -1;
            }
        }

		/// <summary>
		/// The sector size lines print the shift values (9 and 6 by default), not byte counts. The
		/// Revision and Version lines show the minor and major versions.
		/// </summary>
		public override string ToString()
        {
			return string.Format("Id = {0:X}"+Environment.NewLine +
                      "GUId = {1}"+ Environment.NewLine +
                                       "Revision = {2}"+ Environment.NewLine +
                                       "Version = {3}"+ Environment.NewLine +
                                       "ByteOrder = {4:X}"+ Environment.NewLine +
                                       "Big sector size = {5}"+ Environment.NewLine +
                                       "Little sector size = {6}"+ Environment.NewLine +
                                       "Sectors for Sat = {7}"+ Environment.NewLine +
                                       "First stream sector = {8}"+ Environment.NewLine +
                                       "Stream size = {9}"+ Environment.NewLine +
                                       "First SSat sector = {10}"+ Environment.NewLine +
                                       "Cestors for SSat = {11}"+ Environment.NewLine +
                                       "First MSat sector = {12}"+ Environment.NewLine +
                                       "Sectors for MSat = {13}"+ Environment.NewLine,
                                       					   ByteUtil.ToHexString(_signature, "X"), 
                                       					   _classId, 
                                       					   _minorVersion, 
                                       					   _majorVersion, 
                                       					   ByteUtil.ToHexString(_byteOrder,"X"), 
                                       					   _sectorShift, 
                                       					   _miniSectorShift, 
                                       					   _fatSectorCount, 
                                       					   _firstDirectorySector, 
                                       					   _miniStreamCutoff, 
                                       					   _firstMiniFatSector, 
                                       					   _miniFatSectorCount, 
                                       					   _firstDifatSector, 
                                       					   _difatSectorCount);
        }

        /// <summary>
        /// A wrong signature returns false, which OpenDocfile turns into ArgumentException. A
        /// matching signature with different byte-order bytes throws instead of returning false.
        /// </summary>
        public bool IsValid()
        {
            if (!ByteUtil.BytesEqual(_signature, CfConstants.SignatureBytes))
            {
                return false;
            }
            if (!ByteUtil.BytesEqual(_byteOrder, CfConstants.EndianBytes))
            {
                throw new Exception("Endian not implemented.");
            }
			return true;
        }

        public void ReadFrom(System.IO.BinaryReader reader)
        {
            try
            {
                // A stream shorter than 8 bytes yields a shorter array. That array fails the
                // length check in BytesEqual below, which leaves the header with its defaults.
                _signature = reader.ReadBytes(8);
            }
            catch (System.IO.EndOfStreamException)
            {
            }

            if (!ByteUtil.BytesEqual(_signature, CfConstants.SignatureBytes))
            {
                return;
            }
			
			// The fields from here on are read in file order. They total 8+16+2+2+2+2+2+10+4×8 =
			// 76 bytes, plus 109 four-byte DIFAT entries (436), making exactly 512 bytes. That is
			// the space SectorReader.GetSectorOffset skips before sector 0 at the default sector
			// size.
			_classId = new Guid(reader.ReadBytes(16));
			_minorVersion = reader.ReadUInt16();
			_majorVersion = reader.ReadUInt16();
			_byteOrder = reader.ReadBytes(2);
			// Both shifts are read as 16-bit values but kept in int fields. WriteTo narrows them
			// back to ushort, so the round trip keeps the same width.
			_sectorShift = reader.ReadUInt16();
			_miniSectorShift = reader.ReadUInt16();
			// These 10 bytes are skipped without being stored, and WriteTo writes zeros in their
			// place.
			reader.ReadBytes(10);
			_fatSectorCount = reader.ReadInt32();
			_firstDirectorySector = reader.ReadInt32();
			reader.ReadBytes(4); //transactionSig not used
			_miniStreamCutoff = reader.ReadInt32();
			_firstMiniFatSector = reader.ReadInt32();
			_miniFatSectorCount = reader.ReadInt32();
			_firstDifatSector = reader.ReadInt32();
			_difatSectorCount = reader.ReadInt32();
			_difat = SectorReader.ReadInts(reader, 109);
        }

        /// <summary>
        /// Must stay in step with ReadFrom: each field is written in the same order and width. A
        /// header written here therefore reads back with the same field values, and the skipped
        /// bytes come back as zeros.
        /// </summary>
        public void WriteTo(System.IO.BinaryWriter writer)
        {
            CompoundFileWriter.WriteBytes(writer, _signature);
			CompoundFileWriter.WriteBytes(writer, _classId.ToByteArray());
			writer.Write(_minorVersion);
			writer.Write(_majorVersion);
			CompoundFileWriter.WriteBytes(writer, _byteOrder);
			writer.Write((ushort) _sectorShift);
			writer.Write((ushort) _miniSectorShift);
			CompoundFileWriter.WriteBytes(writer, new byte[10]);
			writer.Write(_fatSectorCount);
			writer.Write(_firstDirectorySector);
			CompoundFileWriter.WriteBytes(writer, new byte[sizeof(int)]); //transactionSig not used
			writer.Write(_miniStreamCutoff);
			writer.Write(_firstMiniFatSector);
			writer.Write(_miniFatSectorCount);
			writer.Write(_firstDifatSector);
			writer.Write(_difatSectorCount);
			// The DIFAT array closes the header, matching the final ReadInts(reader, 109) in
			// ReadFrom.
			CompoundFileWriter.WriteInts(writer, _difat);
        }
    }
}
