/*
 * Carries one 16-bit value, 1 unless a parsed body says otherwise, and writes it after the base
 * part.
 */
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;
using System.Globalization;

namespace DataImportWizards
{
	internal class UsesElfsRecord : BiffRecord
	{
		private ushort usesElfs = 1;

		public UsesElfsRecord()
		{
			Type = RecordTypes.USESELFS;
		}

		internal UsesElfsRecord(BiffRecord rec) : base(rec)
		{
			Read();
		}

		/// <summary>
		/// The size is the base part plus one ushort, matching the single write in WriteBody.
		/// </summary>
		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + ExportHelpers.GetTypeSize(usesElfs));
		}

		internal override void WriteBody(BinaryWriter w)
		{
			base.WriteBody(w);
			w.Write(usesElfs);
		}

		internal override void Read()
		{
			BinaryReader br;

			br = new BinaryReader(new MemoryStream(Data));
			usesElfs = br.ReadUInt16();
			return;
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();
			SB.AppendLine("[UsesElfs]");
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "usesElfs:\t{0}", usesElfs));

			return base.ToString() + SB.ToString();
		}
	}
}
