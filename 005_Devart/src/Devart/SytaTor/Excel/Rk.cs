using System.IO;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// RK cell: a number stored in the 4-byte RK form (read from an RK record or split out of a MULRK record).
	/// </summary>
	internal class Rk : Blank
	{
		public Rk()
		{
			Type = RecordTypes.RK;
		}

		/// <summary>
		/// The raw RK value.
		/// </summary>
		public uint Val { get; set; }

		public double Value
		{
			get { return DataImportWizards.RkValue.ToDouble((int)Val); }
		}

		public override void Read(BinaryReader reader)
		{
			Val = reader.ReadUInt32();
		}
	}
}
