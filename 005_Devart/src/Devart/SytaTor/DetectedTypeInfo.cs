using System.Data.OleDb;

namespace Devart.SytaTor
{
	/// <summary>
	/// Detection information.
	/// </summary>
	internal class DetectedTypeInfo
	{
		/// <summary>
		/// <see cref="DetectedType"/> getter/setter.
		/// </summary>
		public OleDbType DetectedType
		{
			get { return this.detectedType; }
			set { this.detectedType = value; }
		}

		private OleDbType detectedType;

		/// <summary>
		/// <see cref="Length"/> getter/setter.
		/// </summary>
		public int Length
		{
			get { return this.length; }
			set { this.length = value; }
		}

		private int length;

		/// <summary>
		/// <see cref="Precision"/> getter/setter.
		/// </summary>
		public int Precision
		{
			get { return this.precision; }
			set { this.precision = value; }
		}

		private int precision;

		/// <summary>
		/// <see cref="Scale"/> getter/setter.
		/// </summary>
		public int Scale
		{
			get { return this.scale; }
			set { this.scale = value; }
		}

		private int scale;

		/// <summary>
		/// Overrides Object.Equals(Object).
		/// </summary>
		/// <returns>If the specified <see cref="Object"/> is equal to the current <see cref="DetectedTypeInfo"/>, the return value is true otherwise false.</returns>
		public override bool Equals(object obj)
		{
			DetectedTypeInfo o = obj as DetectedTypeInfo;

			if (o == null)
				return false;

			// Two infos are equal only when type, length, precision and scale all match.
			return this.DetectedType == o.DetectedType &&
				this.Length == o.Length &&
				this.Precision == o.Precision &&
				this.Scale == o.Scale;
		}

		/// <summary>
		/// Overrides Object.GetHashCode().
		/// </summary>
		public override int GetHashCode()
		{
			// Summing the fields keeps equal infos on equal hashes; it may overflow without error,
			// as checking is off by default, and different sums can collide, e.g. length 10 with
			// scale 0 and length 0 with scale 10.
			return this.DetectedType.GetHashCode() + this.Length + this.Precision + this.Scale;
		}
	}
}
