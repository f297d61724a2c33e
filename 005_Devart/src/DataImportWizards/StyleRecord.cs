/*
 * Holds one style entry and converts it to and from the record body. A built-in style carries a
 * style type and level; a user-defined style carries a name. Bit 15 of the first 16-bit field
 * tells the two apart.
 */
using System;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;
using System.Globalization;

namespace DataImportWizards
{
	internal class StyleRecord : BiffRecord
	{
		private string userString;
		private byte cellStyle;
		/// <summary>
		/// Defaults to 255 and is written only for built-in styles.
		/// </summary>
		private byte level = 255;
		private bool userDefined;
		private ushort index;

		public StyleRecord()
		{
			Type = RecordTypes.STYLE;
		}

		public StyleRecord(BiffRecord rec) : base(rec)
		{
			Read();
		}

		public StyleType GetCellStyle()
		{
			return (StyleType)cellStyle;
		}

		public void SetCellStyle(StyleType v)
		{
			cellStyle = (byte)v;
		}

		public byte GetLevel()
		{
			return level;
		}

		public void SetLevel(byte v)
		{
			level = v;
		}

		public ushort Index
		{
			get { return index; }
			set { index = value; }
		}

		public bool GetUserDefined()
		{
			return userDefined;
		}

		public void SetUserDefined(bool v)
		{
			userDefined = v;
		}

		public string GetUserString()
		{
			return userString;
		}

		public void SetUserString(string v)
		{
			userString = v;
		}

		internal override ushort ComputeSize()
		{
			// The built-in form counts 4 bytes; a user-defined style counts the index and its
			// name as written.
			if (userDefined)
			{
				return (ushort)(base.ComputeSize() + 2 + GetStringLength(userString, LengthSize.Bit16, true));
			}
			return (ushort)(base.ComputeSize() + 4);
		}

		/// <summary>
		/// A built-in style sets bit 15 of the index (32768), so index 16 is written as 32784,
		/// followed by the style and level bytes. A user-defined style writes the bare index and
		/// its name.
		/// </summary>
		internal override void WriteBody(BinaryWriter w)
		{
			ushort ix;

			base.WriteBody(w);
			ix = index;

			if (!userDefined)
			{
				ix |= 32768;
			}
			w.Write(ix);

			if (userDefined)
			{
				WriteString(userString, userString.Length, w, LengthSize.Bit16, true);
			}
			else
			{
				w.Write(cellStyle);
				w.Write(level);
			}

			return;
		}

		/// <summary>
		/// The index keeps only the low 12 bits. Bit 15 is the top bit of Data[1] because the field
		/// is little-endian, and a clear bit means user-defined.
		/// </summary>
		internal override void Read()
		{
			BinaryReader br;
			ushort us;

			br = new BinaryReader(new MemoryStream(Data));
			us = br.ReadUInt16();
			index = (ushort)(us & 0xFFF);
			userDefined = ((Data[1] >> 7) == 0);	//Bit 15
			if (userDefined)
			{
				userString = ReadString(br, LengthSize.Bit16);
			}
			else
			{
				cellStyle = Data[2];
				level = Data[3];
			}
			return;
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();

			SB.AppendLine("[Style]");
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Index:\t{0}", Index));

			if (userDefined)
			{
				SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "User string:\t{0}", GetUserString()));
			}

			// Cell style and level print for both forms, so a user-defined style shows their unset
			// values.
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Cell style:\t{0}", GetCellStyle()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Level:\t{0}", GetLevel()));

			return base.ToString() + SB.ToString();
		}
	}
}
