/*
 * Stores 16-bit sheet ids, filled by FillTabIds or parsed from a body, and writes them back in
 * order.
 */
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	internal class TabIdRecord : BiffRecord
	{
		private ushort[] tabIds;

		public TabIdRecord()
		{
			Type = RecordTypes.TABID;
		}

		internal TabIdRecord(BiffRecord rec) : base(rec)
		{
			Read();
		}

		/// <summary>
		/// Numbers sheets from 1, so i = 3 gives 1, 2, 3. ComputeSize and WriteBody need this or
		/// Read first, since tabIds starts null.
		/// </summary>
		internal void FillTabIds(int i)
		{
			tabIds = new ushort[i];
			for (int iTab = 1; iTab <= i; iTab++)
			{
				tabIds[iTab - 1] = (ushort)iTab;
			}
		}

		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + (2 * tabIds.Length));
		}

		internal override void WriteBody(BinaryWriter w)
		{
			base.WriteBody(w);
			foreach (ushort us in tabIds)
			{
				w.Write(us);
			}
		}

		internal override void Read()
		{
			BinaryReader br;
			int len;

			br = new BinaryReader(new MemoryStream(Data));
			// Two bytes per id; an odd trailing byte is ignored.
			len = (Data.Length / 2);
			tabIds = new ushort[len];
			for (int i = 0; i < len; i++)
			{
				tabIds[i] = br.ReadUInt16();
			}
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();
			SB.AppendLine("[TabId]");

			return base.ToString() + SB.ToString();
		}
	}
}
