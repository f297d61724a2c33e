/*
 * Builds a shared string table record for a BIFF workbook stream, and can also parse one from an
 * existing record. While cells are written, GetOrAddIndex removes duplicates by SHA-1 hex key,
 * hands out sequential indexes and appends each new string to a temporary file, so only hashes
 * stay in memory. SetTempFile must run first to fix that path. WriteTable then sizes the record
 * and calls WriteBody. WriteBody reads the temp file back in index order, packs strings into the
 * main record up to ExcelStrings.StreamChunkSize and moves the rest into ContinueRecord objects.
 * It then writes those records and the DbCellBuilder output, and deletes the temp file.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using Devart.SytaTor.DataExport.Excel;
using System.Globalization;

namespace DataImportWizards
{
	internal class SharedStringTableRecord2 : BiffRecord
	{
		/// <summary>
		/// Running byte count of the main record body while strings are packed; it starts at 8 for
		/// the two counters.
		/// </summary>
		private int currentRecordSize;
		/// <summary>
		/// Counts every GetOrAddIndex call, duplicates included, unlike uniqueCount.
		/// </summary>
		private uint totalReferences;
		private uint uniqueCount;
		private int stringsSize;
		private string tempFileName = null;
		/// <summary>
		/// Keys are SHA-1 hex strings when filled by GetOrAddIndex and plain text when filled by
		/// Read; values are indexes in insertion order.
		/// </summary>
		private Dictionary<string, int> stringIndexes;
		/// <summary>
		/// Receives each spilled string; it is set once the main record overflows, before
		/// AddContinueString can be reached.
		/// </summary>
		private ContinueRecord currentContinue;
		private BinaryWriter tempWriter = null;
		private DbCellBuilder dbCellBuilder;
		private List<ContinueRecord> continueRecords = new List<ContinueRecord>();
		private SHA1 hashAlgorithm = SHA1.Create();

		public SharedStringTableRecord2()
		{
			Type = RecordTypes.SST;
			stringIndexes = new Dictionary<string, int>();
		}

		public SharedStringTableRecord2(BiffRecord rec) : base(rec)
		{
			Read();
		}

		public uint GetTotalReferences()
		{
			return totalReferences;
		}

		public uint GetUniqueCount()
		{
			return uniqueCount;
		}

		public Dictionary<string, int> GetStringIndexes()
		{
			return stringIndexes;
		}

		/// <summary>
		/// A repeated string returns its existing index; a new one gets the current count, so
		/// indexes run 0, 1, 2 in first-seen order. The text is appended to the temp file in that
		/// same order, which lets WriteBody read it back sequentially. Example: "a", "b", "a"
		/// yields 0, 1, 0, with totalReferences 3 and two strings on disk.
		/// </summary>
		public int GetOrAddIndex(string r)
		{
			int ID;
			string r2;

			r2 = GetHashKey(hashAlgorithm, r);
			if (stringIndexes.TryGetValue(r2, out ID) == false)
			{
				ID = stringIndexes.Count;
				stringIndexes.Add(r2, ID);

				// Checked before the append, so the hidden attribute is applied only when the file
				// existed before this call.
				Boolean fileExists = File.Exists(tempFileName);
				try
				{
					// BinaryWriter.Write(string) stores a length prefix, which
					// BinaryReader.ReadString in WriteBody relies on.
					tempWriter = new BinaryWriter(new FileStream(tempFileName, FileMode.Append));
					tempWriter.Write(r);
				}
				finally
				{
					if (tempWriter != null)
					{
						tempWriter.Close();
					}
				}
				if (fileExists)
				{
					File.SetAttributes(tempFileName, FileAttributes.Hidden);
				}

				stringsSize += GetStringLength(r, LengthSize.Bit16, true);
			}
			totalReferences++;

			return ID;
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();

			SB.AppendLine("[Sst]");
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Workbook string count:\t{0}", GetTotalReferences()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Sst string count:\t{0}", GetUniqueCount()));

			foreach (String str in GetStringIndexes().Keys)
			{
				SB.AppendLine(str);
			}

			return base.ToString() + SB.ToString();
		}

		/// <summary>
		/// Base size plus the sizes of the two uint counters plus stringsSize, cast to ushort.
		/// </summary>
		internal override ushort ComputeSize()
		{
			int l = 0;

			l = ExportHelpers.GetTypeSize(uniqueCount) + ExportHelpers.GetTypeSize(totalReferences);

			return (ushort)(base.ComputeSize() + l + stringsSize);
		}

		/// <summary>
		/// Builds the record in a MemoryStream that starts at position 0, because WriteBody seeks
		/// back to 0 to rewrite the header. The buffer is then copied to s at the position
		/// DbCellBuilder was given as the block start.
		/// </summary>
		internal void WriteTable(Stream s)
		{
			MemoryStream ms;
			BinaryWriter bw;

			dbCellBuilder = new DbCellBuilder((uint)stringIndexes.Count);
			dbCellBuilder.BeginBlock(s.Position);
			SetSize(ComputeSize());

			ms = new MemoryStream(GetSize());
			bw = new BinaryWriter(ms, Encoding.Unicode);
			WriteBody(bw);
			ms.WriteTo(s);
			ms.Dispose();
		}

		internal override void WriteBody(BinaryWriter w)
		{
			long l = 0;
			bool first;

			base.WriteBody(w);

			uniqueCount = (uint)stringIndexes.Count;
			w.Write(totalReferences);
			w.Write(uniqueCount);

			currentRecordSize = 8;
			first = true;

			BinaryReader br = null;
			try
			{
				// The temp file is opened only when strings exist; with none the loop never runs,
				// so the null reader is not used.
				if (stringIndexes.Count > 0)
				{
					br = new BinaryReader(new FileStream(this.tempFileName, FileMode.Open));
				}

				for (int i = 0; i < stringIndexes.Count; i++)
				{
					string s = br.ReadString();

					// While first stays true, each string fits whole in the main record; the first
					// string that overflows returns false, and every later string goes to
					// AddContinueString.
					if (first == true)
					{
						dbCellBuilder.RecordOffset(w.BaseStream.Position);
						first = WriteFirstRecordString(w, s);

						// The size from ComputeSize assumed every string; the header at offset 0
						// is rewritten with the length actually written, and the position is
						// restored to l.
						if (first == false)
						{
							l = w.BaseStream.Position;
							SetSize((ushort)(l - 4));
							w.BaseStream.Position = 0;
							base.WriteBody(w);
							w.BaseStream.Position = l;
							dbCellBuilder.AdvanceBlock(l);
						}
					}
					else
					{
						AddContinueString(s);
					}
				}

				for (int i = 0; i < continueRecords.Count; i++)
				{
					long pos;

					pos = w.BaseStream.Position;
					continueRecords[i].SaveWithTracker(w.BaseStream, dbCellBuilder);
					dbCellBuilder.AdvanceBlock(w.BaseStream.Position - pos);
				}

				dbCellBuilder.Build().Save(w.BaseStream);
			}
			finally
			{
				if (br != null)
				{
					br.Close();
				}

				// Deletion is attempted even after a failure; a delete error is traced and not
				// rethrown.
				try
				{
					File.Delete(this.tempFileName);
				}
				catch (Exception x)
				{
					Devart.Shell.Common.Tracer.WriteException(x);
				}
			}
		}

		/// <summary>
		/// The temp path keeps the folder and file name of r but uses the extension .$$$, e.g.
		/// C:\out\book.xls gives C:\out\book.$$$. GetOrAddIndex and WriteBody both use it.
		/// </summary>
		internal void SetTempFile(string r)
		{
			string sName;
			string sFolder;

			sName = Path.GetFileNameWithoutExtension(r);
			sFolder = Path.GetDirectoryName(r);
			this.tempFileName = sFolder + "\\" + sName + ".$$$";
		}

		/// <summary>
		/// Any exception, such as a short body or a repeated string rejected by Add, stops reading
		/// silently and keeps the strings read so far.
		/// </summary>
		internal override void Read()
		{
			BinaryReader br = new BinaryReader(new MemoryStream(Data));
			totalReferences = br.ReadUInt32();
			uniqueCount = br.ReadUInt32();
			stringIndexes = new Dictionary<string, int>((Int32)uniqueCount);
			try
			{
				for (int i = 0; i < uniqueCount; i++)
				{
					stringIndexes.Add(ReadString(br, LengthSize.Bit16), stringIndexes.Count);
				}
			}
			catch
			{
				//ignore
			}
		}

		/// <summary>
		/// Returns true when s fit whole and was written. Returns false on overflow, after writing
		/// any head that fits and queuing the tail in ContinueRecord objects, with currentContinue
		/// left on the last one.
		/// </summary>
		private bool WriteFirstRecordString(BinaryWriter w, string s)
		{
			bool breakBefore;
			bool b2nd;
			int i;
			string s2nd;
			string s2;
			int l;
			
			breakBefore = true;
			b2nd = true;
			i = 0;
			s2nd = string.Empty;
			s2 = s;

			l = GetStringLength(s, LengthSize.Bit16, true);
			currentRecordSize += l;

			if (currentRecordSize > ExcelStrings.StreamChunkSize)
			{
				breakBefore = false;

				// i is the free space before this string. With at least 5 bytes, (i - 3) / 2
				// characters go here: 3 bytes are kept for the string header and each character
				// takes 2 bytes, so i = 11 gives 4. The declared length is the full string.
				i = ExcelStrings.StreamChunkSize - (currentRecordSize - l);

				if (i >= 5)
				{
					i = (i - 3) / 2;
					s2nd = s2.Substring(i);
					s2 = s2.Remove(i);
					WriteString(s2, s2.Length + s2nd.Length, w, LengthSize.Bit16, true);
				}
				else
				{
					s2nd = s2;
					b2nd = false;
				}

				while (true)
				{
					l = GetStringLength(s2nd, LengthSize.Bit16, true);
					if (l <= ExcelStrings.StreamChunkSize)
					{
						break;
					}

					string s3;

					s3 = s2nd.Substring(ExcelStrings.StreamChunkSize / 2);
					s2nd = s2nd.Remove(ExcelStrings.StreamChunkSize / 2);

					this.currentContinue = new ContinueRecord();
					this.currentContinue.GetStrings().Add(s2nd);
					this.continueRecords.Add(this.currentContinue);
					s2nd = s3;
				}

				this.currentContinue = new ContinueRecord();
				this.currentContinue.SetFirstIsContinued(b2nd);
				this.currentContinue.GetStrings().Add(s2nd);

				this.continueRecords.Add(this.currentContinue);
			}

			if (breakBefore)
			{
				WriteString(s2, s2.Length, w, LengthSize.Bit16, true);
			}

			return breakBefore;
		}

		/// <summary>
		/// Splits s by the same arithmetic as WriteFirstRecordString, recording the full length
		/// with SetLastLength. Tails are cut into pieces of at most 4094 characters.
		/// </summary>
		private void AddContinueString(string s)
		{
			int i = 0;
			bool b2nd = true;
			string s2nd = string.Empty;
			string s2 = s;

			int lString = GetStringLength(s, LengthSize.Bit16, true);
			int lRecord = currentContinue.ComputeSize();

			if (lRecord + lString > ExcelStrings.StreamChunkSize)
			{
				i = ExcelStrings.StreamChunkSize - lRecord;

				if (i >= 5)
				{
					i = (i - 3) / 2;
					currentContinue.SetLastLength(s2.Length);
					s2nd = s2.Substring(i);
					s2 = s2.Remove(i);
					currentContinue.GetStrings().Add(s2);
				}
				else
				{
					s2nd = s;
					b2nd = false;
				}

				int l = 4094;
				while (true)
				{
					if (s2nd.Length <= l)
					{
						break;
					}

					string s3;

					s3 = s2nd.Substring(l);
					s2nd = s2nd.Remove(l);

					this.currentContinue = new ContinueRecord();
					this.currentContinue.GetStrings().Add(s2nd);
					this.continueRecords.Add(this.currentContinue);
					s2nd = s3;
				}

				this.currentContinue = new ContinueRecord();
				this.currentContinue.SetFirstIsContinued(b2nd);
				this.currentContinue.GetStrings().Add(s2nd);

				this.continueRecords.Add(this.currentContinue);
			}
			else
			{
				currentContinue.GetStrings().Add(s2);
			}

			return;
		}

		/// <summary>
		/// SHA-1 of the UTF-8 bytes, as 40 lowercase hex characters.
		/// </summary>
		private static string GetHashKey(SHA1 sha1, string str)
		{
			Byte[] bHash;
			StringBuilder sHash;

			bHash = sha1.ComputeHash(Encoding.UTF8.GetBytes(str));
			sHash = new StringBuilder();
			for (int i = 0; i < bHash.Length; i++)
			{
				sHash.Append(bHash[i].ToString("x2"));
			}
			return sHash.ToString();
		}
	}
}
