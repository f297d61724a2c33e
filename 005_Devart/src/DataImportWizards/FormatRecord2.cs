/*
 * Parses a format record as soon as it is constructed. From the base record's Data it reads a
 * 16-bit index and then a string with a 16-bit length prefix, and exposes both read-only.
 */
using System;
using System.Text;
using System.IO;

namespace DataImportWizards {
	internal class FormatRecord2: BiffRecord2 {
		private ushort index;
		private string formatString;

		internal FormatRecord2(BiffRecord2 record) : base(record) {
			Read();
		}

		public ushort Index {
			get { return index; }
		}

		public string FormatString {
			get { return formatString; }
		}

		public override void Read() {
			BinaryReader reader = new BinaryReader(new MemoryStream(Data), System.Text.Encoding.Unicode);
			index = reader.ReadUInt16();
			formatString = ReadString(reader, Devart.SytaTor.Excel.LengthSize.Bit16);
		}
	}
}
