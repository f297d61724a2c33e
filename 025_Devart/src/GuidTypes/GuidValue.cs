using System.Runtime.InteropServices;
using System.Globalization;

namespace GuidTypes
{
	/// <summary>
	/// MS page number (FileID+PageID) descriptor
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct GuidValue
	{
		readonly public uint Data1;
		readonly public uint Data2;
		readonly public ushort Data3;

		public static readonly GuidValue Empty = new GuidValue(0, 0, 0);

		/// <summary>
		/// Initializes a new instance of GuidValue struct with specified address value.
		/// </summary>
		/// <param name="address">GUID-like address string (FileID-PageID-Slot).</param>
		public GuidValue(string address)
		{
			// Separators next to each other are collapsed, so "1--2-3" parses as three parts. Each
			// part is hex.
			string[] s = address.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (s.Length != 3)
				throw new System.FormatException();
			Data1 = uint.Parse(s[0], NumberStyles.HexNumber);
			Data2 = uint.Parse(s[1], NumberStyles.HexNumber);
			Data3 = ushort.Parse(s[2], NumberStyles.HexNumber);
		}

		/// <summary>
		/// Initializes new instance with specified file, page and slot ID's. 
		/// </summary>
		public GuidValue(uint fileID, uint pageID, ushort slotID)
		{
			this.Data1 = fileID;
			this.Data2 = pageID;
			this.Data3 = slotID;
		}

		public bool IsEmpty()
		{
			return Data1 == 0 && Data2 == 0 && Data3 == 0;
		}

		#region Object members (equality etc)

		/// <summary>
		/// Calculates address hash.
		/// </summary>
		public override int GetHashCode()
		{
			// File and page IDs are XORed, so swapped file and page values give the same hash.
			return (int) (Data1 ^ Data2) ^ Data3;
		}

		/// <summary>
		/// Compares GuidValue struct with another object. 
		/// </summary>
		/// <param name="obj"></param>
		public override bool Equals(object obj)
		{
			if (obj is GuidValue)
			{
				var fa = (GuidValue) obj;
				return fa.Data1 == Data1 && fa.Data2 == Data2 && fa.Data3 == Data3;
			}
			return false;
		}

		/// <summary>
		/// Returns a string representation of the address.
		/// </summary>
		public override string ToString()
		{
			// Output is fixed-width hex that the string constructor can read back.
			return string.Format("{0:X8}-{1:X8}-{2:X4}", Data1, Data2, Data3);
		}

		public static bool operator ==(GuidValue obj1, GuidValue obj2)
		{
			return obj1.Equals(obj2);
		}

		public static bool operator !=(GuidValue obj1, GuidValue obj2)
		{
			return !obj1.Equals(obj2);
		}

		#endregion
	}
}
