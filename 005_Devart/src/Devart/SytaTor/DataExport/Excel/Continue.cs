/*
 * Builds a record whose body is a list of Unicode strings, each written with a 16-bit length
 * prefix. While hasOtherPart is true (the default), the first string is written with no prefix.
 * The last string can be written with a length overridden through LastStringLenth. Write sizes the
 * record, fills a memory buffer and copies it to the stream, reporting each prefixed string's
 * buffer position to an optional ExtSstInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Continue : BiffRecord
	{
		/// <summary>
		/// This is the live list returned by Strings; callers add to it before writing.
		/// </summary>
		private List<string> strings;

		private bool hasOtherPart;

		private int lastStringLength;

		public List<string> Strings
		{
			get
			{
				return strings;
			}
		}

		public bool HasOtherPart
		{
			set
			{
				hasOtherPart = value;
			}
		}

		public int LastStringLenth
		{
			set
			{
				lastStringLength = value;
			}
		}

		public Continue()
		{
			Type = RecordTypes.CONTINUE;
			strings = new List<string>();
			hasOtherPart = true;
		}

		public Continue(BiffRecord record)
			: base(record)
		{
			strings = new List<string>();
			hasOtherPart = true;
			Read();
		}

		internal override ushort ComputeSize()
		{
			int num = 0;
			foreach (string item in strings)
			{
				num += BiffRecord.GetStringLength(item, LengthSize.Bit16, unicodeStrings: true);
			}
			return (ushort)(base.ComputeSize() + num);
		}

		internal override void Save(Stream stream)
		{
			// Passes no ExtSstInfo, so no string positions are reported.
			Write(stream, null);
		}

		internal void Write(Stream stream, ExtSstInfo extSstInfo)
		{
			base.Size = ComputeSize();
			MemoryStream memoryStream = new MemoryStream((int)base.Size);
			BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.Unicode);
			WriteBody(writer, extSstInfo);
			memoryStream.WriteTo(stream);
			memoryStream.Dispose();
		}

		internal void WriteBody(BinaryWriter writer, ExtSstInfo extSstInfo)
		{
			// ComputeSize also counted a 16-bit prefix for the first string; because that string
			// is written with LengthSize.None, 2 is taken off Size before base.WriteBody sees it.
			// Write recomputes Size first, so the cut happens once for each Write.
			if (hasOtherPart)
			{
				base.Size -= 2;
			}
			base.WriteBody(writer);
			for (int i = 0; i < strings.Count; i++)
			{
				string text = strings[i];
				if (i == 0 && hasOtherPart)
				{
					BiffRecord.WriteString(text, text.Length, writer, LengthSize.None, unicodeStrings: true);
					continue;
				}
				if (extSstInfo != null)
				{
					// When called from Write, the position is an offset within this record's own
					// buffer, which starts at 0.
					extSstInfo.ProcessString(writer.BaseStream.Position);
				}
				// A lastStringLength of zero means the last string is written with its full
				// Length.
				if (i == strings.Count - 1 && lastStringLength != 0)
				{
					BiffRecord.WriteString(text, lastStringLength, writer, LengthSize.Bit16, unicodeStrings: true);
				}
				else
				{
					BiffRecord.WriteString(text, text.Length, writer, LengthSize.Bit16, unicodeStrings: true);
				}
			}
		}
	}
}
