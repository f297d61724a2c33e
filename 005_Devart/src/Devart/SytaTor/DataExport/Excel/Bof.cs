/*
 * Models a record with a fixed 16-byte body: a version, a stream type, a build id, a build year, a
 * set of history flags and a required version. An instance is either created with preset defaults
 * for writing, or built from an existing BiffRecord, in which case the same defaults are set first
 * and Read then replaces them from the record's Data. WriteBody and Read handle the six fields in
 * the same order and widths, so a body that is written reads back with the same values.
 * ComputeSize has to count exactly those 16 bytes on top of the base size.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Bof : BiffRecord
	{
		private ushort version;

		/// <summary>
		/// Kept as a raw ushort, and StreamType casts it to and from StreamTypes, so a value that
		/// is not defined in that enum still comes back unchanged when the record is read and
		/// written again.
		/// </summary>
		private ushort streamType;

		private ushort buildId;

		private ushort buildYear;

		private uint fileHistoryFlags;

		private uint requiredExcelVersion;

		/// <summary>
		/// There is no setter, so after construction only Read can change this value; the same
		/// holds for every field here except streamType.
		/// </summary>
		public ushort Version
		{
			[MethodImpl]
			get
			{
				return version;
			}
		}

		public StreamTypes StreamType
		{
			[MethodImpl]
			get
			{
				return (StreamTypes)streamType;
			}
			[MethodImpl]
			set
			{
				streamType = (ushort)value;
			}
		}

		public ushort BuildId
		{
			[MethodImpl]
			get
			{
				return buildId;
			}
		}

		public ushort BuildYear
		{
			[MethodImpl]
			get
			{
				return buildYear;
			}
		}

		public uint FileHistoryFlags
		{
			[MethodImpl]
			get
			{
				return fileHistoryFlags;
			}
		}

		public uint RequiredExcelVersion
		{
			[MethodImpl]
			get
			{
				return requiredExcelVersion;
			}
		}

		[MethodImpl]
		public Bof()
		{
			Type = RecordTypes.BOF;
			// These defaults are written as they are by WriteBody unless Read replaces them.
			version = 1536;
			streamType = 5;
			buildId = 5612;
			buildYear = 1997;
			fileHistoryFlags = 98497u;
			requiredExcelVersion = 774u;
		}

		[MethodImpl]
		public Bof(BiffRecord record)
			: base(record)
		{
			// These are the same defaults as the parameterless constructor, and Read overwrites
			// all six from the record's Data straight after.
			version = 1536;
			streamType = 5;
			buildId = 5612;
			buildYear = 1997;
			fileHistoryFlags = 98497u;
			requiredExcelVersion = 774u;
			Read();
		}

		[MethodImpl]
		internal override ushort ComputeSize()
		{
			// The 16 bytes are the four ushort fields (2+2+2+2) plus the two uint fields (4+4),
			// which is exactly what WriteBody emits after the base body.
			return (ushort)(base.ComputeSize() + 16);
		}

		[MethodImpl]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(version);
			writer.Write(streamType);
			writer.Write(buildId);
			writer.Write(buildYear);
			writer.Write(fileHistoryFlags);
			writer.Write(requiredExcelVersion);
		}

		[MethodImpl]
		internal override void Read()
		{
			// Reads from the start of Data in WriteBody's order; if Data is shorter than 16 bytes,
			// BinaryReader throws EndOfStreamException.
			BinaryReader binaryReader = new BinaryReader(new MemoryStream(base.Data));
			version = binaryReader.ReadUInt16();
			streamType = binaryReader.ReadUInt16();
			buildId = binaryReader.ReadUInt16();
			buildYear = binaryReader.ReadUInt16();
			fileHistoryFlags = binaryReader.ReadUInt32();
			requiredExcelVersion = binaryReader.ReadUInt32();
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[BOF]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Version:\t{0}(0x{1:X})", Version, Version));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Stream type:\t{0}", StreamType));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Biuld id:\t{0}(0x{1:X})", BuildId, BuildId));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Biuld year:\t{0}(0x{1:X})", BuildYear, BuildYear));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "File history:\t{0}(0x{1:X})", FileHistoryFlags, FileHistoryFlags));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Required Excel:\t{0}(0x{1:X})", RequiredExcelVersion, RequiredExcelVersion));
			// The base class's text comes before this record's lines.
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
