/*
 * Holds an integer pair, Start and End, with value equality and a hash built from both fields. The
 * other schema code in this document uses it as a namespace key and reads End from it. The two
 * flags test whether each value is above 65535 (ushort.MaxValue); for example, 0x1F600 gives true
 * and 0x41 gives false.
 */
using System.Runtime.CompilerServices;


namespace CodePoints
{
	internal struct CodePointPair
	{
		public readonly int Start;

		public readonly int End;
		/// <summary>
		/// The operators defer to Equals, so == and != match on both Start and End.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(CodePointPair left, CodePointPair right)
		{
			return left.Equals(right);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(CodePointPair left, CodePointPair right)
		{
			return !left.Equals(right);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CodePointPair(int start, int end)
		{
			Start = start;
			End = end;
		}

		public bool StartIsSupplementary
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Start > ushort.MaxValue;
			}
		}

		public bool EndIsSupplementary
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return End > ushort.MaxValue;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR of the two values means pairs that swap Start and End share a hash, for example
			// 3:5 and 5:3.
			return Start ^ End;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (!(obj is CodePointPair))
			{
				return false;
			}
			CodePointPair other = (CodePointPair)obj;
			if (other.Start == Start)
			{
				return other.End == End;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Formats as "Start:End", for example "65:90".
			return $"{Start}:{End}";
		}
	}
}
