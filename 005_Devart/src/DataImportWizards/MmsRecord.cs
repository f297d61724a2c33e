using System;
using System.Text;
using System.IO;
using System.Globalization;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Reserved - sets menu settings.
	/// </summary>
	internal class MmsRecord : BiffRecord
	{
		#region Fields

		private byte addMenus;
		private byte delMenus;

		#endregion //Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the MmsRecord class.
		/// </summary> 
		public MmsRecord()
		{
			Type = RecordTypes.MMS;
		}

		/// <summary>
		/// Initializes a new instance of the MmsRecord class.
		/// </summary> 
		/// <param name="record">Source record.</param>
		internal MmsRecord(BiffRecord record)
			: base(record)
		{
			Read();
		}

		#endregion //Constructors	

		#region Methods

		internal override ushort ComputeSize()
		{
			// Two one-byte fields, so the body is 2 bytes; both use the size of addMenus because
			// the fields share a type.
			return (ushort)(base.ComputeSize() + 2 * ExportHelpers.GetTypeSize(addMenus));
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);

			// Order must match Read: add-menus byte first, then delete-menus byte.
			writer.Write(addMenus);
			writer.Write(delMenus);
		}

		internal override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			this.addMenus = reader.ReadByte();
			this.delMenus = reader.ReadByte();
		}

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();

			b.AppendLine("[Mms]");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture,"AddMenus:\t{0}", addMenus));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "DelMenus:\t{0}", delMenus));

			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
