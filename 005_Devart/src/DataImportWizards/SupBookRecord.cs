/*
 * Writes a constant four-byte body after the base part; ComputeSize adds exactly those 4 bytes, so
 * the array and the size must change together.
 */
using System;
using System.IO;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	internal class SupBookRecord : BiffRecord
	{
		private byte[] data = { 0x01, 0x00, 0x01, 0x04 };

		public SupBookRecord() : base()
		{
			Type = RecordTypes.SUPBOOK;
		}

		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + 4);
		}

		internal override void WriteBody(BinaryWriter w)
		{
			base.WriteBody(w);
			w.Write(data);
			return;
		}
	}
}
