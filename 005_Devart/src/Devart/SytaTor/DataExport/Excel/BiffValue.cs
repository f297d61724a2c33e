using System.IO;
namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Record holding a single 16-bit, boolean or double value.
	/// </summary>
	internal class BiffValue : BiffRecord
	{
		/// <summary>
		/// Only one of these two values is used, chosen by _kind. The other stays at its default
		/// and is neither written nor read.
		/// </summary>
		private ushort _shortValue;
		private double _doubleValue;
		private ValueTypes _kind;

		/// <summary>
		/// Initializes a new instance of the <see cref="BiffValue"/> class.
		/// </summary>
		/// <param name="kind">Kind of the stored value.</param>
		public BiffValue(ValueTypes kind)
		{
			_kind = kind;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BiffValue"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		internal BiffValue(BiffRecord record) : base( record )
		{
			// The base copy constructor has already set Data, so the body can be parsed here.
			// _kind is still the default at this point, which decides the branch taken in Read.
			Read();
		}

		/// <summary>
		/// Gets or sets the 16-bit value.
		/// </summary>
		public ushort ValueInt
		{
			get { return _shortValue; }
			set { _shortValue = value; }
		}

		/// <summary>
		/// Gets or sets the value as boolean: only 1 counts as set; 0 and every other value count as unset.
		/// </summary>
		public bool ValueBool
		{
			get { return _shortValue == 1; }
			set { _shortValue = value ? (ushort)1 : (ushort)0; }
		}

		/// <summary>
		/// Gets or sets the double value.
		/// </summary>
		public double ValueDouble
		{
			get { return _doubleValue; }
			set { _doubleValue = value; }
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal override ushort ComputeSize()
		{
			// A double body takes 8 bytes and every other kind takes 2. These sizes must match the
			// branches in WriteBody and Read.
			if (_kind == ValueTypes.Double)
			{
				return (ushort)(base.ComputeSize() + 8);
			}
			return (ushort)(base.ComputeSize() + 2);
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			if (_kind == ValueTypes.Double)
			{
				// A double is written as 8 little-endian IEEE 754 bytes by BinaryWriter.
				writer.Write(_doubleValue);
				return;
			}
			writer.Write(_shortValue);
		}

		/// <summary>
		/// After the method is called, deserialization of the data stored in the Data property is performed
		/// </summary>
		internal override void Read()
		{
			// The reader must follow the same _kind branching as WriteBody so that a record reads
			// back to the value it was written with.
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			if (_kind == ValueTypes.Double)
			{
				_doubleValue = reader.ReadDouble();
				return;
			}
			_shortValue = reader.ReadUInt16();
		}
	}
}
