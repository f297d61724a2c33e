/*
 * Holds one value together with its row and column offsets. The value is normalised once, when the
 * object is built, so that Data holds DBNull, an instance of a type marked [Serializable], a
 * string, a byte array or the result of a conversion. The forceBinary flag picks conversion to
 * text or to binary.
 */
namespace Devart.SytaTor
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using Devart.SytaTor.Utils;
	using Devart.Shell.Common.Utils;

	[Serializable]
	public class CellData
	{
		private int rowOffset;

		private int colOffset;

		private object data;

		public object Data
		{
			get
			{
				return data;
			}
		}

		public int RowOffset
		{
			get
			{
				return rowOffset;
			}
			set
			{
				rowOffset = value;
			}
		}

		public int ColOffset
		{
			get
			{
				return colOffset;
			}
			set
			{
				colOffset = value;
			}
		}

		public CellData(int rowOffset, int colOffset, object data) : this(rowOffset, colOffset, data, false)
		{
		}

		public CellData(int rowOffset, int colOffset, object data, bool forceBinary)
		{
			RowOffset = rowOffset;
			ColOffset = colOffset;
			this.data = null;
			SetData(data, forceBinary);
		}

		/// <summary>
		/// The checks run in this order. Null becomes DBNull. A type that itself declares
		/// [Serializable] is kept as it is, because inherited attributes are not looked at. Strings
		/// and byte arrays are kept. Anything else goes to a string converter, or to a byte[]
		/// converter when forceBinary is set.
		/// </summary>
		public void SetData(object val, bool forceBinary)
		{
			if (MiscUtils.IsNull(val))
			{
				this.data = DBNull.Value;
				return;
			}
			if (val.GetType().GetCustomAttributes(typeof(SerializableAttribute), false).Length != 0)
			{
				data = val;
				return;
			}
			if (val is string || val is byte[])
			{
				data = val;
				return;
			}
			if (!forceBinary)
			{
				TypeConverter converter = TypeConvertersTable.GetConverter(val.GetType(), typeof(string));
				if (converter != null)
				{
					data = converter.ConvertTo(val, typeof(string));
				}
				else
				{
					data = val.ToString();
				}
				return;
			}
			TypeConverter converter2 = TypeConvertersTable.GetConverter(val.GetType(), typeof(byte[]));
			if (converter2 != null)
			{
				data = converter2.ConvertTo(val, typeof(byte[]));
				return;
			}
			// If there is no byte[] converter, a stream is copied whole, starting from position 0,
			// which leaves its Position changed. Any other value falls back to ToString().
			Stream stream = val as Stream;
			if (stream != null)
			{
				byte[] array = new byte[stream.Length];
				stream.Position = 0L;
				stream.Read(array, 0, (int)stream.Length);
				data = array;
				return;
			}
			data = val.ToString();
		}
	}
}
