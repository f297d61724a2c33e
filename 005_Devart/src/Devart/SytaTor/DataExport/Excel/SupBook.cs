/*
 * Writes a SUPBOOK record whose body is always the same four bytes, so ComputeSize adds exactly
 * four to the base size.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    using System;
    using System.IO;

    internal class SupBook: BiffRecord
    {
        #region Fields
		private Byte[] data = new Byte[]{1, 0, 1, 4}; //count of worksheets = 1 (INT16), self-referencing supbook
        #endregion
        #region Constructors

		public SupBook() : base()
		{
			this.Type = RecordTypes.SUPBOOK;
		}

		#endregion

		#region Methods

		internal override UInt16 ComputeSize()
		{
			return (UInt16)( base.ComputeSize() + 4 );
		}

		internal override void WriteBody( BinaryWriter writer )
		{
            base.WriteBody(writer);

            writer.Write(this.data);
		}
		#endregion
    }
}
