using System;
using System.Globalization;
using System.Linq;
using DataImportWizards;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Represents import record data.
	/// </summary>
    public sealed class RecordItem
	{
		private object objectValue;
		private ValueUnion data;
		/// <summary>
		/// The kind tag selects which field of the union holds the value; String and Binary keep
		/// theirs in objectValue instead.
		/// </summary>
		private ValueKind dataType;

		/// <summary>
		/// Gets or sets the Byte value.
		/// </summary>
		public byte Byte
		{
			get
			{
				if (this.dataType == ValueKind.Byte)
				{
					return this.data.ByteValue;
				}

				// Each typed getter returns stored data directly only when the kinds match;
				// otherwise it converts Value with the invariant culture, so "1.5" parses the same
				// on any machine.
				this.EnsureNotNull();
				return Convert.ToByte(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.ByteValue = value;
				this.dataType = ValueKind.Byte;
			}
		}

		/// <summary>
		/// Gets or sets the Int16 value.
		/// </summary>
		public short Int16
		{
			get
			{
				if (this.dataType == ValueKind.Int16)
				{
					return this.data.ShortValue;
				}

				this.EnsureNotNull();
				return Convert.ToInt16(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.ShortValue = value;
				this.dataType = ValueKind.Int16;
			}
		}

		/// <summary>
		/// Gets or sets the Int32 value.
		/// </summary>
		public int Int32
		{
			get
			{
				if (this.dataType == ValueKind.Int32)
				{
					return this.data.IntValue;
				}

				this.EnsureNotNull();
				return Convert.ToInt32(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.IntValue = value;
				this.dataType = ValueKind.Int32;
			}
		}

		/// <summary>
		/// Gets or sets the Int64 value.
		/// </summary>
		public long Int64
		{
			get
			{
				if (this.dataType == ValueKind.Int64)
				{
					return this.data.LongValue;
				}

				this.EnsureNotNull();
				return Convert.ToInt64(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.LongValue = value;
				this.dataType = ValueKind.Int64;
			}
		}

		/// <summary>
		/// Gets or sets the Single value.
		/// </summary>
		public float Single
		{
			get
			{
				if (this.dataType == ValueKind.Single)
				{
					return this.data.FloatValue;
				}

				this.EnsureNotNull();
				return Convert.ToSingle(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.FloatValue = value;
				this.dataType = ValueKind.Single;
			}
		}

		/// <summary>
		/// Gets or sets the Double value.
		/// </summary>
		public double Double
		{
			get
			{
				if (this.dataType == ValueKind.Double)
				{
					return this.data.DoubleValue;
				}

				this.EnsureNotNull();
				return Convert.ToDouble(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.DoubleValue = value;
				this.dataType = ValueKind.Double;
			}
		}

		/// <summary>
		/// Gets or sets the Decimal value.
		/// </summary>
		public decimal Decimal
		{
			get
			{
				if (this.dataType == ValueKind.Decimal)
				{
					return this.data.DecimalValue;
				}

				this.EnsureNotNull();
				return Convert.ToDecimal(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.DecimalValue = value;
				this.dataType = ValueKind.Decimal;
			}
		}
		/// <summary>
		/// Gets or sets the Boolean value.
		/// </summary>
		public bool Boolean
		{
			get
			{
				if (this.dataType == ValueKind.Boolean)
				{
					return this.data.BoolValue;
				}

				this.EnsureNotNull();
				return Convert.ToBoolean(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.BoolValue = value;
				this.dataType = ValueKind.Boolean;
			}
		}

		/// <summary>
		/// Gets or sets the DateTime value.
		/// </summary>
		public DateTime DateTime
		{
			get
			{
				if (this.dataType == ValueKind.DateTime)
				{
					return this.data.DateValue;
				}

				this.EnsureNotNull();
				return Convert.ToDateTime(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.data.DateValue = value;
				this.dataType = ValueKind.DateTime;
			}
		}

		/// <summary>
		/// Gets or sets the String value.
		/// </summary>
		public string String
		{
			get
			{
				// The null check comes first because a null string or byte array is reported as a
				// null value, not returned.
				this.EnsureNotNull();
				if (this.dataType == ValueKind.String)
				{
					return (string)this.objectValue;
				}

				return Convert.ToString(this.Value, CultureInfo.InvariantCulture);
			}

			set
			{
				this.objectValue = value;
				this.dataType = ValueKind.String;
			}
		}

		/// <summary>
		/// Gets or sets the Binary value.
		/// </summary>
		public byte[] Binary
		{
			get
			{
				this.EnsureNotNull();
				if (this.dataType == ValueKind.Binary)
				{
					return (byte[])this.objectValue;
				}

				// For any other kind this cast throws, since no conversion to bytes is done.
				return (byte[])this.Value;
			}

			set
			{
				this.objectValue = value;
				this.dataType = ValueKind.Binary;
			}
		}

		/// <summary>
		/// Gets the Value.
		/// </summary>
		public object Value
		{
			get
			{
				switch (this.dataType)
				{
					case ValueKind.Byte:
						return data.ByteValue;
					case ValueKind.Int16:
						return data.ShortValue;
					case ValueKind.Int32:
						return data.IntValue;
					case ValueKind.Int64:
						return data.LongValue;
					case ValueKind.Single:
						return data.FloatValue;
					case ValueKind.Double:
						return data.DoubleValue;
					case ValueKind.Decimal:
						return data.DecimalValue;
					case ValueKind.Boolean:
						return data.BoolValue;
					case ValueKind.DateTime:
						return data.DateValue;
					case ValueKind.String:
					case ValueKind.Binary:
						return this.objectValue;
					default:
						return null;
					
				}
			}
		}

		/// <summary>
		/// Gets a value of whether the item contains a null value or not.
		/// </summary>
		public bool IsNull
		{
			get
			{
				if (this.dataType == ValueKind.Nothing)
				{
					return true;
				}

				// Value types stored in the union can never be null; only String and Binary can
				// hold a null reference.
				if (!(this.dataType == ValueKind.Binary | this.dataType == ValueKind.String))
				{
					return false;
				}

				return this.objectValue == null;
			}
		}

		/// <summary>
		/// Converts object value type to record value type.
		/// </summary>
		/// <param name="obj">a value object.</param>
		/// <returns>A record value for the current item.</returns>
		public static RecordItem FromObject(object obj)
		{
			RecordItem item = new RecordItem();
			// A double is stored here and the chain below does not change it, because none of its
			// other type tests match a double.
			if (obj is double)
			{
				item.Double = (double)obj;
			}

			if (obj is bool)
			{
				item.Boolean = ((bool)obj);
			}
			else if (obj is int)
			{
				item.Int32 = ((int)obj);
			}
			else if (obj is short)
			{
				item.Int16 = ((short)obj);
			}
			else if (obj is long)
			{
				item.Int64 = ((long)obj);
			}
			else if (obj is string)
			{
				item.String = obj.ToString();
			}
			else if (obj is DateTime)
			{
				item.DateTime = ((DateTime)obj);
			}
			else if (obj is TimeSpan)
			{
				// A TimeSpan is kept as its text form, since no kind holds time spans.
				item.String = ((TimeSpan)obj).ToString();
			}
			else if (obj is decimal)
			{
				item.Decimal = ((decimal)obj);
			}
			else if (obj is float)
			{
				item.Single = ((float)obj);
			}
			else if (obj is byte)
			{
				item.Byte = ((byte)obj);
			}
			
			// Unlisted types leave the item empty, so it reads as
			// null.
			return item;
		}

		public override string ToString()
		{
			// Only the String and Binary kinds set objectValue; for other kinds and empty items
			// this throws.
			return objectValue.ToString();
		}

		private void EnsureNotNull()
		{
			if (IsNull)
			{
				throw new InvalidOperationException("value is not set");
			}
		}

	}
}
