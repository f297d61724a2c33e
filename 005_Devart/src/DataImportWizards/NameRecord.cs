/*
 * Writes a name record with fixed content: the constructor picks one of two preset byte bodies by
 * the autoFilter flag, and WriteBody emits it after the base fields.
 */
using System;
using System.IO;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	#region NameRecord

	/// <summary>
	/// Contains a defined name.
	/// </summary>
	internal class NameRecord : BiffRecord
	{
		/// <summary>
		/// Set once by the constructor and written out unchanged by WriteBody.
		/// </summary>
		private byte[] data;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the NameRecord class.
		/// </summary> 
		public NameRecord(bool autoFilter)
		{
			Type = RecordTypes.NAME;
			if (autoFilter == false)
			{
				data = new byte[] {
					0x20, 0x00, 0x00, 0x01, 0x0B, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x07, 0x3B, 
					0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00, 0x00, 0xFF, 0x00};
			}
			else
			{
				data = new byte[] {
					0x20, 0x00, 0x00, 0x01, 0x0B, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x07, 0x3B, 
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xFF, 0x00 };
			}
		}

		#endregion  //Constructors

		#region Methods

		internal override ushort ComputeSize()
		{
			// 27 is the length of either preset array, so changing an array's length means
			// changing this constant or the declared size won't match the bytes written.
			return (ushort)(base.ComputeSize() + 27);
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(data);
		}

		#endregion
	}

	#endregion  //NameRecord
}
