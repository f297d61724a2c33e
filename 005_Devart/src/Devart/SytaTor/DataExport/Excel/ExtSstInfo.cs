/*
 * Samples shared-string positions so an ExtSst index can be built: a caller sets a base offset per
 * block, reports each string's position within that block, then calls CreateExtSst to pair sampled
 * positions with absolute offsets.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class ExtSstInfo
	{
		private uint stringsCounter;
		private long currentBaseOffset;
		private ushort strings;

		private Dictionary<long, List<long>> strInfo = new Dictionary<long, List<long>>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtSstInfo(uint totalStringsCount)
		{
			// Sample interval: with 5000 strings, 5000 / 1027 + 1 = 5, so strings 0, 5, 10 and so
			// on are recorded.
			this.strings = (ushort)(totalStringsCount / 1027 + 1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBaseOffset(long offset)
		{
			this.currentBaseOffset = offset;
			this.strInfo[this.currentBaseOffset] = new List<long>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncBaseOffset(long offset)
		{
			this.currentBaseOffset += offset;
			this.strInfo[this.currentBaseOffset] = new List<long>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ProcessString(long positionInRecord)
		{
			// A base offset must be set first, and the counter is never reset, so sampling carries
			// on across blocks.
			if (this.stringsCounter % this.strings == 0)
			{
				this.strInfo[this.currentBaseOffset].Add(positionInRecord);
			}

			this.stringsCounter++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtSst CreateExtSst()
		{
			var extSst = new ExtSst { StringsInPortion = this.strings };

			foreach (var pair in this.strInfo)
			{
				foreach (var positionInRecord in pair.Value)
				{
					// Each entry gets the absolute offset (base plus position) and the in-block
					// position cut to 16 bits.
					extSst.AddLocation(positionInRecord + pair.Key, (ushort)positionInRecord);
				}
			}

			return extSst;
		}
	}
}
