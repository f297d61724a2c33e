/*
 * Builds the workbook's shared string table (SST) record. Each distinct string passed to
 * AddStringWithCache is keyed by its SHA-1 hex hash, given the next index and appended to a
 * temporary file, while the class keeps the total number of calls and the encoded size of the
 * distinct strings. InitTempFile must run first to pick that file. Write then reads the strings
 * back in index order, fills the record body up to the size limit, moves the rest into Continue
 * records and ends with the ExtSst record built by ExtSstInfo. The temporary file is deleted once
 * writing ends, and the record-copy constructor instead parses an existing table keyed by the
 * strings themselves.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using System.IO;
	using System.Security.Cryptography;
	internal class Sst : BiffRecord
	{
        /// <summary>
        /// Bytes used so far in the record body; it starts at 8 for the two 32-bit counts, and
        /// WriteStringToWS adds each string's encoded length to it.
        /// </summary>
        private Int32 curSize = 8;
        /// <summary>
        /// Counts every AddStringWithCache call, duplicates included, so it is the number of string
        /// uses rather than distinct strings.
        /// </summary>
        private UInt32 stringCount;
        private UInt32 uniqueStringCount;
        /// <summary>
        /// Sum of the encoded lengths of the distinct strings only, which ComputeSize adds to the
        /// record size.
        /// </summary>
        private Int32 chCharSize = 0;
		private String tmpFile;
        /// <summary>
        /// Maps each added string's hash (or, after Read, the string itself) to its index, which is
        /// also its position in the temporary file.
        /// </summary>
        private Dictionary<String, Int32> sharedStrings;
        /// <summary>
        /// The Continue record that overflow strings are being appended to;
        /// WriteStringToContinueSST needs WriteStringToWS to have set it first.
        /// </summary>
        private Continue current;
        private BinaryWriter tmpWriter;
        private ExtSstInfo extSstInfo;
        /// <summary>
        /// Continue records produced while writing, emitted in this order after the SST body.
        /// </summary>
        private List<Continue> childRecordsList = new List<Continue>();
        private SHA1 sha1 = SHA1.Create();

		#region Constructors

		[System.Diagnostics.DebuggerNonUserCode]
        public Sst()
		{
			this.Type = RecordTypes.SST;
            this.sharedStrings = new Dictionary<String, Int32>();
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Sst(BiffRecord record)
            : base(record)
		{
			this.Read();
		}

        #endregion

        #region Properties

		[System.Diagnostics.DebuggerNonUserCode]
        public UInt32 WorkbookStringCount
		{
			get { return this.stringCount; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public UInt32 SstStringCount
		{
			get { return this.uniqueStringCount; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Dictionary<String, Int32> Strings
		{
            get { return this.sharedStrings; }
		}
		#endregion

        #region Methods
        [System.Diagnostics.DebuggerNonUserCode]
        public Int32 AddStringWithCache(String str)
        {
            // A repeated string gives the same hash, so it gets its first index back and is
            // neither stored again nor added to chCharSize.
            String hash = Sst.ComputeHash(this.sha1, str);
            Int32 id;

            if (!sharedStrings.TryGetValue(hash, out id))
            {
                // The index is the count before insertion, so indices run 0, 1, 2 in the same
                // order in which the strings are appended to the file.
                id = sharedStrings.Count;
                sharedStrings.Add(hash, id);

                bool exists = File.Exists(tmpFile);
                try
                {
                    // The file is opened in append mode for each new string and then closed;
                    // BinaryWriter's length-prefixed format lets WriteBody read the strings back
                    // one at a time with ReadString.
                    this.tmpWriter = new BinaryWriter(new FileStream(tmpFile, FileMode.Append));
                    this.tmpWriter.Write(str);
                }
                finally
                {
                    if (this.tmpWriter != null)
                    {
                        this.tmpWriter.Close();
                    }
                }

                // The hidden attribute is set only when the file already existed before this
                // append.
                if (exists)
                {
                    File.SetAttributes(tmpFile, FileAttributes.Hidden);
                }

                this.chCharSize += BiffRecord.GetStringLength(str, LengthSize.Bit16, true);
            }

            // Incremented on every call, hit or miss: adding "a", "b", "a" returns ids 0, 1, 0 and
            // gives a total of 3 with 2 distinct strings.
            stringCount++;
            return id;
        }

        [System.Diagnostics.DebuggerNonUserCode]
		public override String ToString()
		{
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("[Sst]");
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Workbook string count:\t{0}", this.WorkbookStringCount));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Sst string count:\t{0}", this.SstStringCount));
            // Keys are hex hashes for a table built with AddStringWithCache and plain strings for
            // one parsed by Read.
            foreach (String str in this.Strings.Keys)
                stringBuilder.AppendLine(str);

            return base.ToString() + stringBuilder.ToString();
		}

		internal override UInt16 ComputeSize()
		{
            // Adds the two 32-bit counts and the encoded size of all distinct strings to the base
            // size, then casts the total to UInt16.
            Int32 addSize = MiscUtils.SizeOf(this.uniqueStringCount)
                          + MiscUtils.SizeOf(this.stringCount);

			return (UInt16)( base.ComputeSize() + addSize + this.chCharSize);
		}

        internal void Write(Stream stream)
        {
            // ExtSstInfo is sized by the number of distinct strings and anchored at the outer
            // stream's position, because WriteBody writes into a separate memory stream whose
            // positions start at zero.
            this.extSstInfo = new ExtSstInfo((UInt32)sharedStrings.Count);
            this.extSstInfo.SetBaseOffset(stream.Position);

            this.Size = ComputeSize();

            MemoryStream recordStream = new MemoryStream((int)this.Size);
            BinaryWriter recordWriter = new BinaryWriter(recordStream, System.Text.Encoding.Unicode);

            // WriteBody also appends the Continue records and the ExtSst record, so the whole
            // buffer is copied to the output in a single step.
            WriteBody(recordWriter);

            recordStream.WriteTo(stream);
            recordStream.Dispose();
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            Int64 currentPos = 0;

            base.WriteBody(writer);

            // The unique count is refreshed here because strings may have been added since
            // construction.
            this.uniqueStringCount = (UInt32)this.sharedStrings.Count;
            //write total string count
            writer.Write(this.stringCount);

            //write unique string count
            writer.Write(this.uniqueStringCount);

            // Resets the running size to the 8 bytes of the two counts that were just written.
            curSize = 8;

            bool fWriteCurrent = true;
            BinaryReader tmpReader = null;

            try
            {
                // The file is opened only when there are strings; with none, the loop does not run
                // and only the counts and the ExtSst record are written.
                if (this.sharedStrings.Count > 0)
                    tmpReader = new BinaryReader(new FileStream(tmpFile, FileMode.Open));

                //write unique strings
                for (int i = 0; i < this.sharedStrings.Count; i++)
                {
                    // read the current string from a temporary storage
                    String str = tmpReader.ReadString();

                    // try writing the current string
                    if (fWriteCurrent)
                    {
                        // Only strings that start inside the SST body are reported to ExtSstInfo
                        // here; the Continue records receive it in their own Write calls.
                        this.extSstInfo.ProcessString(writer.BaseStream.Position);
                        fWriteCurrent = WriteStringToWS(writer, str);

                        // if the current string is going to be continued in another Continue-SST
                        if (!fWriteCurrent)
                        {
                            // store the current position
                            currentPos = writer.BaseStream.Position;

                            // update the size and overwrite the original SST header
                            this.Size = (UInt16)(currentPos - 4);
                            // The header was first written with ComputeSize's total for all
                            // strings; after an overflow it is rewritten with the bytes actually
                            // written, which is the position minus the first four bytes.
                            writer.BaseStream.Position = 0;
                            base.WriteBody(writer);

                            // restore the position
                            writer.BaseStream.Position = currentPos;

                            // update the extSst
                            this.extSstInfo.IncBaseOffset(currentPos);
                        }
                    }
                    else
                    {
                        // After the first overflow, every later string goes to the Continue
                        // records, however short it is.
                        WriteStringToContinueSST(str);
                    }
                }

                // write continue records
                for (int i = 0; i < this.childRecordsList.Count; i++)
                {
                    // The length each Continue record writes moves the ExtSst base offset forward
                    // so that later offsets stay correct.
                    Int64 pos = writer.BaseStream.Position;
                    this.childRecordsList[i].Write(writer.BaseStream, this.extSstInfo);
                    this.extSstInfo.IncBaseOffset(writer.BaseStream.Position - pos);
                }
                this.extSstInfo.CreateExtSst().Write(writer.BaseStream);
            }
            finally
            {
                // The reader is closed first so the file is no longer held open when it is
                // deleted; a failed delete is traced and not rethrown.
                if (tmpReader != null)
                    tmpReader.Close();
                try
                {
                    File.Delete(this.tmpFile);
                }
                catch (Exception ex) //delete temp file
                {
                    Devart.Shell.Common.Tracer.WriteException(ex);
                }
            }
        }
        internal void InitTempFile(String fileName)
        {
            String fileWOutExt = Path.GetFileNameWithoutExtension(fileName);
            String path = Path.GetDirectoryName(fileName);
            // The temporary file sits next to the target file, with the same base name and the
            // extension .$$$; any leftover file is deleted so that appends start from empty.
            this.tmpFile = path + "\\" + fileWOutExt + ".$$$";
            File.Delete(this.tmpFile);
        }

        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));

            //read total string count
            this.stringCount = reader.ReadUInt32();

            //read unique string count
            this.uniqueStringCount = reader.ReadUInt32();

            //read unique strings
            this.sharedStrings = new Dictionary<string, Int32>((Int32)this.uniqueStringCount);
            // Any exception while reading stops the loop and is swallowed, leaving the strings
            // read so far; a repeated string also ends the loop, because Dictionary.Add throws on
            // a duplicate key.
            try
            {
                for (int i = 0; i < this.uniqueStringCount; i++)
                {
                    this.sharedStrings.Add(ReadString(reader, LengthSize.Bit16), this.sharedStrings.Count);
                }
            }
            catch
            {
            }
        }

		#endregion

        #region Not Static Private
        /// <summary>
        /// Writes the string into the SST body and returns true if it fits. Otherwise it writes as
        /// much as fits, queues the rest as Continue records and returns false, which switches
        /// WriteBody over to continue mode.
        /// </summary>
        private Boolean WriteStringToWS(BinaryWriter writer, String str)
        {
            Boolean fWriteNow = true;

            // is there enough room for the next string (at least its header)?
            Boolean fEnoughRoom = true;

            Int32 cchWriteNow = 0;
            String strWriteLater = String.Empty;

            String strRestore = str;

            Int32 currentLength = BiffRecord.GetStringLength(str, LengthSize.Bit16, true);

            // calculate the current size
            this.curSize += currentLength;

            // curSize now includes this string, so exceeding BiffMaxSize means the body cannot
            // hold the whole string.
            if (curSize > ExcelConfigRes.BiffMaxSize)
            {
                fEnoughRoom = false;

                // find out how many characters will fit in the current record
                cchWriteNow = ExcelConfigRes.BiffMaxSize - (this.curSize - currentLength);

                // With 11 bytes left, (11 - 3) / 2 = 4 characters are written now: 3 bytes for the
                // count and flags, 2 bytes per character. Below 5 bytes there is no room for the
                // header plus one character, so the whole string is deferred and HasOtherPart
                // becomes false.
                if (cchWriteNow >= 5)
                {
                    // prepare two-part string
                    cchWriteNow = (cchWriteNow - 3) / 2;
                    strWriteLater = strRestore.Substring(cchWriteNow);
                    strRestore = strRestore.Remove(cchWriteNow);
                    // The header carries the full character count of both parts, while only the
                    // first part's characters are written here.
                    BiffRecord.WriteString(strRestore, strRestore.Length + strWriteLater.Length,
                                            writer, LengthSize.Bit16, true);
                }
                else
                {
                    strWriteLater = strRestore;
                    fWriteNow = false;
                }

                // prepare Continue record(s)
                while (true)
                {
                    // A remainder too long for one record is cut into chunks of BiffMaxSize / 2
                    // characters, each in its own Continue record.
                    currentLength = BiffRecord.GetStringLength(strWriteLater, LengthSize.Bit16, true);
                    if (currentLength <= ExcelConfigRes.BiffMaxSize)
                    {
                        break;
                    }
                    else
                    {
                        String segment = strWriteLater.Substring(ExcelConfigRes.BiffMaxSize / 2);
                        strWriteLater = strWriteLater.Remove(ExcelConfigRes.BiffMaxSize / 2);
                        this.current = new Continue();
                        this.current.Strings.Add(strWriteLater);
                        this.childRecordsList.Add(this.current);
                        strWriteLater = segment;
                    }
                }

                // The last chunk goes into the record that becomes current, so the strings that
                // follow are appended after it.
                this.current = new Continue();
                this.current.HasOtherPart = fWriteNow;
                this.current.Strings.Add(strWriteLater);
                this.childRecordsList.Add(this.current);
            }

            if (fEnoughRoom)
            {
                BiffRecord.WriteString(strRestore, strRestore.Length, writer, LengthSize.Bit16, true);
            }

            // Returns false even when part of the string was written, because the SST body is full
            // in either case.
            return fEnoughRoom;
        }

        /// <summary>
        /// Adds the string to the current Continue record, splitting it as WriteStringToWS does
        /// when the record would exceed BiffMaxSize.
        /// </summary>
        private void WriteStringToContinueSST(String str)
        {
            Int32 cchWriteNow = 0;

            Boolean fEnoughRoom = true;
            String strWriteLater = String.Empty;
            String strRestore = str;
            Int32 currentLength = BiffRecord.GetStringLength(str, LengthSize.Bit16, true);

            // calculate the current size
            Int32 chPastSize = this.current.ComputeSize();

            if (chPastSize + currentLength > ExcelConfigRes.BiffMaxSize)
            {
                // find out how many characters will fit in the current record
                cchWriteNow = ExcelConfigRes.BiffMaxSize - chPastSize;

                if (cchWriteNow >= 5)
                {
                    cchWriteNow = (cchWriteNow - 3) / 2;
                    // The full length is stored on the record because only part of the string's
                    // characters goes into it.
                    this.current.LastStringLenth = strRestore.Length;

                    strWriteLater = strRestore.Substring(cchWriteNow);
                    strRestore = strRestore.Remove(cchWriteNow);
                    this.current.Strings.Add(strRestore);
                }
                else
                {
                    strWriteLater = str;
                    fEnoughRoom = false;
                }

                // Here the remainder is split by character count, in chunks of 4094 characters.
                Int32 MaxRecordSize = 4094;
                // prepare Continue record(s)
                while (true)
                {
                    if (strWriteLater.Length <= MaxRecordSize)
                    {
                        break;
                    }
                    else
                    {
                        String segment = strWriteLater.Substring(MaxRecordSize);
                        strWriteLater = strWriteLater.Remove(MaxRecordSize);
                        this.current = new Continue();
                        this.current.Strings.Add(strWriteLater);
                        this.childRecordsList.Add(this.current);
                        strWriteLater = segment;
                    }
                }

                this.current = new Continue();
                this.current.HasOtherPart = fEnoughRoom;
                this.current.Strings.Add(strWriteLater);
                this.childRecordsList.Add(this.current);
            }
            else
            {
                this.current.Strings.Add(strRestore);
            }
        }
        #endregion

        #region Static
        /// <summary>
        /// Returns the lowercase hex form of the SHA-1 hash of the string's UTF-8 bytes: 40
        /// characters for the 20-byte digest.
        /// </summary>
        private static String ComputeHash(SHA1 shaAlg, String str)
        {
            Byte[] array = shaAlg.ComputeHash(UTF8Encoding.UTF8.GetBytes(str));
            StringBuilder hashValue = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                hashValue.Append(array[i].ToString("x2"));
            }

            return hashValue.ToString();
        }
        #endregion
    };
}
