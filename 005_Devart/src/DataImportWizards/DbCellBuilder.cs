/*
 * Samples string offsets per block and packs them into an ExtSstRecord. BeginBlock or AdvanceBlock
 * must run before RecordOffset so the current block's list exists, and stringCount runs across all
 * blocks, so every stringsInPortion-th string overall is kept.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace DataImportWizards
{
	internal class DbCellBuilder
	{
		private uint stringCount;
		private long blockOffset;
		private ushort stringsInPortion;

		private Dictionary<long, List<long>> offsets = new Dictionary<long, List<long>>();

		public DbCellBuilder(uint blockSize)
		{
			// With blockSize 8224: 8224 / 1027 = 8, plus 1 gives 9 strings per portion.
			stringsInPortion = (ushort) ((blockSize / 1027u) + 1);
		}

		public void BeginBlock(long offset)
		{
			blockOffset = offset;
			offsets[blockOffset] = new List<long>();
		}

		public void AdvanceBlock(long offset)
		{
			blockOffset += offset;
			offsets[blockOffset] = new List<long>();
		}


		public void RecordOffset(long offset)
		{
			if ((stringCount % stringsInPortion) == 0)
			{
				offsets[blockOffset].Add(offset);
			}

			stringCount += 1;
		}

		public ExtSstRecord Build()
		{
			var result = new ExtSstRecord();
			result.SetStringsInPortion(stringsInPortion);

			foreach (var block in offsets)
			{
				foreach (var stringOffset in block.Value)
				{
					result.AddPortion(stringOffset + block.Key, (ushort) stringOffset);
				}
			}

			return result;
		}
	}
}
