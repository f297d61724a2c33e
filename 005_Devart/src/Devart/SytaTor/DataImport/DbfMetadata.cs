/*
 * Reads a dBase file header. It checks the first byte against a list of accepted version values
 * and reads the record count, header length and record length from fixed offsets. It then collects
 * field descriptors until a terminator byte. CheckDbfFile does only the version check, on a file
 * given by name, without building metadata.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataImport
{
	internal class DbfMetadata
	{
		/// <summary>
		/// These are the accepted values for the first header byte. Both the constructor and
		/// CheckDbfFile test membership with Array.IndexOf.
		/// </summary>
		private static readonly int[] SupportedDbfVersions = new int[] { 2, 3, 4, 5, 0x30, 0x30, 0x31, 0x43, 0x7b, 0x83, 0x83, 0x8b, 0x8e, 0xb3, 0xe5, 0xf5, 0xfb };
		private byte dbfId;
		private int recordsCount;
		private int headerLength;
		private int recordLength;
		private readonly List<DbfColumnInfo> columnsInfo;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DbfMetadata(BinaryReader reader)
		{
			reader.BaseStream.Position = 0;
			dbfId = reader.ReadByte();
			if (Array.IndexOf(SupportedDbfVersions, dbfId) < 0)
				throw new ArgumentException("Unsupported dBase file version.");

			reader.BaseStream.Position = 4;
			recordsCount = reader.ReadInt32();
			headerLength = reader.ReadInt16();
			recordLength = reader.ReadInt16();

			reader.BaseStream.Position = 32;
			columnsInfo = new List<DbfColumnInfo>();
			while (true)
			{
				// Descriptors follow the 32-byte header block, 32 bytes each, so descriptor n
				// starts at 32 + 32 * n. With two columns read, the next check is at offset 96.
				// Seeking here also skips the descriptor bytes that DbfColumnInfo leaves unread.
				reader.BaseStream.Position = 32 + 32 * columnsInfo.Count;
				if (reader.ReadByte() == 0xD)
					break;

				// Any byte other than 0xD is the first name byte of the next descriptor, so the
				// position steps back one before parsing.
				reader.BaseStream.Position--;
				columnsInfo.Add(new DbfColumnInfo(reader));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CheckDbfFile(string fileName)
		{
			// The stream is disposed in finally, so the file handle is released whether the
			// version check passes or throws.
			FileStream fileStream = null;
			try
			{
				fileStream = File.OpenRead(fileName);
				int returnedDbfVersion = fileStream.ReadByte();
				if (Array.IndexOf(SupportedDbfVersions, returnedDbfVersion) < 0)
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, DataExportImportSR.DbfHasUnsupportedVersion, fileName));
			}
			finally
			{
				if (fileStream != null)
					fileStream.Dispose();
			}
		}

		public byte DbfId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dbfId;
			}
		}

		public int RecordsCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return recordsCount;
			}
		}

		public int HeaderLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return headerLength;
			}
		}

		public int RecordLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return recordLength;
			}
		}

		public bool IsDbf3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dbfId == 0x83;
			}
		}

		public bool SupportMemo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dbfId == 0x83 || dbfId == 4 || dbfId == 0x7b || dbfId == 0x8b || dbfId == 0x8e;
			}
		}

		public List<DbfColumnInfo> ColumnsInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return columnsInfo;
			}
		}
	}
}
