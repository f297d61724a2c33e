/*
 * Holds one column's OLE DB type with its size, precision and scale, as plain get/set pairs that
 * do no validation. Equality compares all four values, so two instances with the same shape are
 * interchangeable as dictionary keys.
 */
using System.Data.OleDb;

namespace DataImportWizards
{
	internal class ColumnTypeInfo
	{
		public OleDbType GetDataType()
		{
			return this.dataType;
		}

		public void SetDataType(OleDbType value)
		{
			this.dataType = value;
		}

		public int GetSize()
		{
			return this.size;
		}

		public void SetSize(int value)
		{
			this.size = value;
		}

		public int GetPrecision()
		{
			return this.precision;
		}

		public void SetPrecision(int value)
		{
			this.precision = value;
		}

		public int GetScale()
		{
			return this.scale;
		}

		public void SetScale(int value)
		{
			this.scale = value;
		}

		public override bool Equals(object obj)
		{
			ColumnTypeInfo other = obj as ColumnTypeInfo;
			return other != null && (this.GetDataType() == other.GetDataType() && this.GetSize() == other.GetSize() && this.GetPrecision() == other.GetPrecision()) && this.GetScale() == other.GetScale();
		}

		public override int GetHashCode()
		{
			// Sums the enum hash and the three numbers, so different shapes can collide (size 10
			// with precision 0, and size 0 with precision 10). Equals still tells them apart.
			return this.GetDataType().GetHashCode() + this.GetSize() + this.GetPrecision() + this.GetScale();
		}

		private OleDbType dataType;

		private int size;

		private int precision;

		private int scale;
	}
}
