/*
 * Holds a growable list of int sector values, 128 to a sector, plus a start sector id. The writer
 * uses it for the FAT and for the DIFAT extension, reading and changing the list in place through
 * GetSectors.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

namespace Compound.Writing
{
	[DefaultMember("Item")]
	internal class SectorTable
	{
		int startSector;
		List<int> sectors = new List<int>();
		public SectorTable()
			: base()
		{
			this.sectors = new List<int>();
		}
		public SectorTable(int capacity)
			: base()
		{
			this.sectors = new List<int>(capacity);
		}
		public SectorTable(int[] initContent)
			: base()
		{
			this.sectors = new List<int>(initContent.Length);
			this.AddRange(initContent);
		}
		public List<int> GetSectors()
		{
			return this.sectors;
		}
		/// <summary>
		/// Rounds up to whole 128-entry sectors. For example, 300 entries give 2 remainder 44,
		/// which becomes 3.
		/// </summary>
		public int GetSectorCount()
		{
			int rowCount;
			int rem = 0;
			rowCount = Math.DivRem(this.sectors.Count, 128, out rem);
			if (rem != 0)
			{
				rowCount++;
			}
			return rowCount;
		}
		public int GetStartSector()
		{
			return startSector;
		}
		public void SetStartSector(int value)
		{
			startSector = value;
		}
		public int GetSector(int index)
		{
			return sectors[index];
		}
		/// <summary>
		/// Lists each entry's index and value, with a label when the value is one of the marker
		/// constants.
		/// </summary>
		public override string ToString()
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < sectors.Count; i++)
			{
				string text = string.Empty;
				if (sectors[i] == CfConstants.FreeSector)
				{
					text = "FREE";
				}
				if (sectors[i] == CfConstants.FatSector)
				{
					text = "Master SAT";
				}
				if (sectors[i] == CfConstants.DifatSector)
				{
					text = "SAT";
				}
				if (sectors[i] == CfConstants.EndOfChain)
				{
					text = "End of Chain";
				}
				string fdat = string.Format("Sector [{0}] \t\t {1} \t{2}\r\n", i, sectors[i], text);
				result.Append(fdat);
			}
			return result.ToString();
		}
		/// <summary>
		/// Appends entries until the list holds value × 128, so nothing is added if it is already
		/// that long. Most padding entries are FreeSector.
		/// </summary>
		public void PadSectors(int value)
		{
			int paddedCount = value * 128;
			int paddingCount = paddedCount - sectors.Count;
			for (int i = 0; i < paddingCount; i++)
			{
				// Counts by padding index, not list index. For example, from 50 entries padded to
				// 2 sectors, i = 127 puts EndOfChain at list index 177.
				if ((((i + 1) % 128) == 0) && (i > 0))
				{
					sectors.Add(CfConstants.EndOfChain);
				}
				else
				{
					sectors.Add(CfConstants.FreeSector);
				}
			}
		}
		public void AddRange(int[] initContent)
		{
			for (int i = 0; i < initContent.Length; i++)
			{
				sectors.Add(initContent[i]);
			}
		}
	}
}
