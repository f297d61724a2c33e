/*
 * Composite key of two strings that compares both parts with string equality.
 */
namespace StringPairs
{
	/// <summary>Represents a composite key of two strings</summary>
	internal struct NamePair
	{
		public readonly string First;
		public readonly string Second;

		public NamePair(string first, string second)
		{
			this.First = first;
			this.Second = second;
		}

		public override int GetHashCode()
		{
			// A null part throws here; because XOR is symmetric, ("a","b") and ("b","a") hash
			// alike, yet they are not equal.
			return this.First.GetHashCode() ^ this.Second.GetHashCode();
		}

		public override bool Equals(object value)
		{
			if ( !(value is NamePair) )
			{
				return false;
			}
			NamePair rhs = (NamePair)value;
			return rhs.Second == this.Second && rhs.First == this.First;
		}
	}
}
