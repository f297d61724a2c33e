/*
 * Reads binary Excel (BIFF) records and the strings inside them. Each record is a 16-bit type,
 * then a 16-bit payload length, then that many payload bytes. ReadRecordFrom builds a plain
 * BiffRecord2 from a stream. Subclasses take such a record through their copy constructor and
 * parse Data in an overridden Read. The protected helpers encode and decode length-prefixed
 * strings that carry a flags byte. ReadStringContinued can stop at the end of a buffer and return
 * a StringReadState, so the rest of the string can be read from the next payload with the same
 * call.
 */
using System;
using System.IO;
using System.Text;

using Devart.SytaTor.Excel;

namespace DataImportWizards
{
    internal class BiffRecord2
    {
        public BiffRecord2()
        {
        }

        /// <summary>
        /// Copies the type, the length and the Data reference from rec; the byte array is shared
        /// with rec, not cloned.
        /// </summary>
        public BiffRecord2(BiffRecord2 rec)
        {
            typeBits = rec.typeBits;
            length = rec.RecordLength();
            this.Data = rec.Data;
        }
        #region Properties
        /// <summary>
        /// The raw 16-bit type is cast to RecordTypes unchecked, so a value with no named member
        /// passes through as an unnamed enum value.
        /// </summary>
        public RecordTypes RecordKind()
        {
            return (RecordTypes)typeBits;
        }

        public void SetRecordKind(RecordTypes value)
        {
            typeBits = (ushort)value;
        }
        
        public byte[] Data
        {
            get { return mData; }
            set { mData = value; }
        }

        public ushort RecordLength()
        {
            return length;
        }

        public void SetRecordLength(ushort value)
        {
            length = value;
        }
        #endregion
        
        /// <summary>
        /// Hook for subclasses to parse Data; the base version does nothing, and subclasses call it
        /// from their copy constructors once Data is set.
        /// </summary>
        public virtual void Read() { }

        /// <summary>
        /// Reads RecordLength() bytes from the current position; at the end of the stream ReadBytes
        /// returns a shorter array instead of throwing.
        /// </summary>
        public void ReadData(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            Data = br.ReadBytes(RecordLength());
        }

        /// <summary>
        /// Reads the 4-byte header as two little-endian values, type first; bytes 85 00 0E 00 give
        /// type 0x0085 and length 14. With loadData false the stream is left just after the header,
        /// and the caller must consume the payload before reading the next record.
        /// </summary>
        public static BiffRecord2 ReadRecordFrom(Stream stream, bool loadData)
        {
            BinaryReader br = new BinaryReader(stream);
            BiffRecord2 rec = new BiffRecord2();
            rec.SetRecordKind((RecordTypes)br.ReadUInt16());
            rec.SetRecordLength(br.ReadUInt16());
            if (loadData)
                rec.ReadData(stream);
            return rec;
        }

        public static BiffRecord2 ReadRecord(Stream stream)
        {
            return ReadRecordFrom(stream, true);
        }

        /// <summary>
        /// Writes a one-byte prefix for Bit8, a two-byte prefix for Bit16 and none otherwise, then
        /// the flags byte, then the characters. length is written as given and cut to the prefix
        /// size, so 300 with Bit8 writes 44.
        /// </summary>
        protected static void WriteString(string value, int length, BinaryWriter writer, LengthSize lengthSize, bool unicode)
        {
            byte[] bytes = null;
            Encoding encoding = Encoding.ASCII;

            if (lengthSize == LengthSize.Bit8) // byte length
                writer.Write((byte)(length));
            else if (lengthSize == LengthSize.Bit16) // ushort length
                writer.Write((ushort)(length));

            if (unicode)
            {
                writer.Write((byte)0x01);
                encoding = Encoding.Unicode;
                bytes = encoding.GetBytes(value);
            }
            else
            {
                writer.Write((byte)0x00);
                bytes = encoding.GetBytes(value);
            }
            writer.Write(bytes);
        }

        /// <summary>
        /// A zeroed state makes ReadStringContinued read a new length prefix and flags from the
        /// stream.
        /// </summary>
        protected static string ReadString(BinaryReader reader, LengthSize lengthSize)
        {
            StringReadState emptyState = default(StringReadState);
            return ReadStringContinued(reader, lengthSize, ref emptyState);
        }

        // Excel string reader
        protected static string ReadStringContinued(BinaryReader reader, LengthSize lengthSize, ref StringReadState info)
        {
            if (reader.BaseStream.Length == 0)
                return string.Empty;

            // A carried-over state supplies the characters still owed; only a fresh read takes the
            // count from the prefix.
            int length = info.RemainingLength;

            if (info.IsEmpty())
            {
                if (lengthSize == LengthSize.Bit8)
                    length = reader.ReadByte();
                else
                    length = reader.ReadUInt16();

                // A zero-length string still has its flags byte, which is consumed here so the
                // reader ends past it.
                if (length == 0)
                    reader.ReadByte();
            }

            byte flags = 0x00;

            // A flags byte is read whenever characters remain, in a continued read as well as in a
            // fresh one.
            if (length > 0)
                flags = reader.ReadByte();

            // Bit 0 selects 16-bit characters and is read again on every call; the run and
            // phonetic flags, bits 3 and 2, come from the stream only on a fresh read.
            bool highByte = ((flags & 0x01) == 0x01);
            bool phRun = info.HasPhonetic;
            bool farEastRun = info.HasRichText;
            int runs = info.RichTextRuns;
            int extSize = info.PhoneticSize;

            if (info.IsEmpty())
            {
                phRun = (flags & 0x04) == 0x04;
                farEastRun = (flags & 0x08) == 0x08;

                if (farEastRun)
                    runs = reader.ReadUInt16();
                if (phRun)
                    extSize = reader.ReadInt32();
            }

            // From here length counts bytes, so 5 UTF-16 characters become 10.
            if (highByte)
                length = length * 2;

            // Each run takes 4 bytes: 5 one-byte characters with 2 runs and no phonetic block
            // total 5 + 8 = 13 bytes.
            int totalSize = length + (farEastRun ? 4 * runs : 0) + (phRun ? extSize : 0);
            byte[] data;

            // When the string would run past this buffer, only the remaining bytes are read and
            // the overshoot is kept in the state. The overshoot counts character bytes only: with
            // 20 bytes left and 30 UTF-16 bytes needed it is 10 bytes, halved to 5 characters.
            if (reader.BaseStream.Position + totalSize > reader.BaseStream.Length)
            {
                int continuedLength = (int)(reader.BaseStream.Position + length - reader.BaseStream.Length);
                if (highByte && continuedLength > 0)
                    continuedLength /= 2;
                info = new StringReadState(continuedLength, farEastRun, phRun, runs, extSize);
                length = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
            }
            else
                info = StringReadState.Empty;

            data = null;
            if (length > 0)
                data = reader.ReadBytes(length);
            // Run and phonetic bytes are skipped, not decoded.
            if (farEastRun && runs > 0)
                reader.ReadBytes(4 * runs);
            if (phRun && extSize > 0)
                reader.ReadBytes(extSize);

            if (data == null)
                return string.Empty;
            if (highByte)
                return Encoding.Unicode.GetString(data);

            string res;
            // Strict ASCII decoding is tried first. Any byte outside ASCII throws, and the bytes
            // are then decoded as 8-bit characters whose high byte is zero.
            if (TryGetString(Encoding.ASCII.EncodingName, data, out res))
                return res;
            return Encoding.GetEncoding("iso-8859-1").GetString(data);
        }
        
        /// <summary>
        /// The shared strict ASCII encoding throws DecoderFallbackException on any byte above 0x7F;
        /// that exception becomes false, with res left empty.
        /// </summary>
        private static bool TryGetString(string encodingName, Byte[] byteArray, out string res)
        {
            res = string.Empty;
            try
            {
                res = _encoding.GetString(byteArray);
            }
            catch (DecoderFallbackException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts what WriteString emits: characters, doubled for UTF-16, one flags byte, and 2
        /// prefix bytes for Bit16 or 1 otherwise. "abc" in UTF-16 with Bit16 gives 6 + 1 + 2 = 9,
        /// and null gives 0.
        /// </summary>
        protected static int GetStringRecordSize(string str, LengthSize lengthSize, bool unicode)
        {
            if (str == null)
                return 0;

            int res = str.Length;

            if (unicode)
                res *= 2;

            res += 1; // flag

            if (lengthSize == LengthSize.Bit16)
                res += 2;
            else
                res += 1;

            return res;
        }

        #region private fields
        private ushort typeBits;
        private ushort length;
        private byte[] mData;
        #endregion
        /// <summary>
        /// The exception fallbacks make decoding throw instead of substituting '?', which is how
        /// TryGetString detects bytes outside ASCII.
        /// </summary>
        private static Encoding _encoding = Encoding.GetEncoding(Encoding.ASCII.EncodingName,
      new EncoderExceptionFallback(), new DecoderExceptionFallback());
    }

    #region StringReadState Structure

    /// <summary>
    /// Carries a string that one buffer could not finish: the characters still owed and the run and
    /// phonetic details already read from the first part.
    /// </summary>
    internal struct StringReadState
    {
        public int RemainingLength;
        public bool HasRichText;
        public bool HasPhonetic;
        public int RichTextRuns;
        public int PhoneticSize;

        /// <summary>
        /// Holds the all-zero default, for which IsEmpty() is true.
        /// </summary>
        public static StringReadState Empty;

        public StringReadState(int length_, bool farEastRun_, bool phRun_, int runs_, int extSize_)
        {
            RemainingLength = length_;
            HasRichText = farEastRun_;
            HasPhonetic = phRun_;
            PhoneticSize = extSize_;
            RichTextRuns = runs_;
        }

        /// <summary>
        /// True only when nothing is pending, which tells ReadStringContinued to start over with a
        /// new prefix and flags byte.
        /// </summary>
        public bool IsEmpty()
        {
            return RemainingLength == 0 && RichTextRuns == 0 && PhoneticSize == 0 && !HasRichText && !HasPhonetic;
        }
    }
    #endregion
}
