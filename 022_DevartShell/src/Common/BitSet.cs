using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Represents set of bits.
	/// </summary>
	public class BitSet : ICloneable, IComparable<BitSet>
	{
 		/// <summary>
 		/// Words are little-endian: index 0 holds bits 0..63. After Normalize the top word is
 		/// nonzero unless the set has a single word.
 		/// </summary>
 		private ulong[] fValue;
		/// <summary>
		/// Only ~ sets this flag; equality, hashing and ordering ignore it, so two sets with the
		/// same words but different flags compare equal.
		/// </summary>
		private bool fSign;

		private delegate ulong LogicOperation(ulong op1, ulong op2);

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BitSet"/> class.
		/// </summary>
		/// <param name="words">The words which contains bits.</param>
		public BitSet(params ulong[] words)
		{
			// A null or empty argument gives the single-word value zero, so fValue never has
			// length zero.
			if (words == null || words.Length == 0)
			{
				this.fValue = new ulong[] { 0 };
				return;
			}
			this.fValue = new ulong[words.Length];
			Array.Copy(words, this.fValue, words.Length);
			// Drops high zero words so Equals, which compares lengths, treats new BitSet(1, 0) and
			// new BitSet(1) as equal.
			Normalize(this);
		}

		#endregion

		#region Methods

		public bool Contains(BitSet flag)
		{
			// Holds when every bit of flag is also set in this set; an empty flag is always
			// contained.
			return (this & flag) == flag;
		}

		#endregion

		#region Operators

		private ulong this[int i]
		{
			get { return fValue[i]; }
			set { fValue[i] = value; }
		}

		/// <summary>
		/// Converts <see cref="System.UInt64"/> into <see cref="BitSet"/>
		/// </summary>
		/// <param name="op">The <see cref="System.UInt64"/>  value.</param>
		/// <returns>Returns new instance of <see cref="BitSet"/>.</returns>
		public static implicit operator BitSet(ulong op)
		{
			return new BitSet(op);
		}

		/// <summary>
		/// Performs bit wise OR of operands.
		/// </summary>
		/// <param name="op1">Operand1.</param>
		/// <param name="op2">Operand2.</param>
		/// <returns>Returns <see cref="BitSet"/> instance.</returns>
		public static BitSet operator |(BitSet op1, BitSet op2)
		{
			return GetOpRes(op1, op2, (o1, o2) => o1 | o2);
		}

		/// <summary>
		/// Performs bit wise AND of operands.
		/// </summary>
		/// <param name="op1">Operand1.</param>
		/// <param name="op2">Operand2.</param>
		/// <returns>Returns <see cref="BitSet"/> instance.</returns>
		public static BitSet operator &(BitSet op1, BitSet op2)
		{
			BitSet resSet = GetOpRes(op1, op2, (o1, o2) => o1 & o2);
			// GetOpRes copies the longer operand's extra words unchanged, which is correct for OR
			// but not AND.
			if (op1.fValue.Length != op2.fValue.Length)
			{
				int length1 = op1.fValue.Length;
				int length2 = op2.fValue.Length;

				// An inverted shorter operand keeps the longer operand's high words; otherwise the
				// result is cut to the shorter length, since those bits AND with zero.
				if ((op2.fSign && length1 > length2) || (op1.fSign && length2 > length1))
				{ }
				else
					Array.Resize(ref resSet.fValue, Math.Min(op1.fValue.Length, op2.fValue.Length));
			}
			Normalize(resSet);

			return resSet;
		}

		/// <summary>
		/// Peforms bit wise XOR of operands.
		/// </summary>
		/// <param name="op1">Operand1.</param>
		/// <param name="op2">Operand2.</param>
		/// <returns>Returns <see cref="BitSet"/> instance.</returns>
		public static BitSet operator ^(BitSet op1, BitSet op2)
		{
			BitSet resSet = GetOpRes(op1, op2, (o1, o2) => o1 ^ o2);

			Normalize(resSet);

			return resSet;
		}

		/// <summary>
		/// Performs bit wise invert of operand.
		/// </summary>
		/// <param name="op1">Operand.</param>
		/// <returns>Returns <see cref="BitSet"/> instance.</returns>
		public static BitSet operator ~(BitSet op1)
		{
			// The constructor copies the words, so inverting res leaves op1 unchanged.
			BitSet res = new BitSet(op1.fValue);
			for (int i = 0; i < op1.fValue.Length; i++)
			{
				// Only the stored words are inverted, so the result's length matches op1; the flag
				// records that bits above them count as set.
				res[i] = ~res[i];
			}
			res.fSign = !op1.fSign;

			return res;
		}

		/// <summary>
		/// Left shift of operand.
		/// </summary>
		/// <param name="op1">Operand.</param>
		/// <param name="shiftInBits">The shift amount.</param>
		/// <returns>Returns <see cref="BitSet"/> instance.</returns>
		public static BitSet operator <<(BitSet op1, int shiftInBits)
		{
			// negativce shift amount
			if (shiftInBits < 0)
				return new BitSet();
			// zero shift amount
			if (shiftInBits == 0)
				return new BitSet(op1.fValue);
			// shiftValue counts whole words moved; additionalMem adds one word when top bits would
			// carry past the last word.
			int lengthOp1 = op1.fValue.Length;
			int shiftValue = shiftInBits / 64;
			// When shiftInBits % 64 is zero this shifts by 64, which C# masks to 0, so any nonzero
			// top word adds one word.
			int additionalMem = (op1[lengthOp1 - 1] >> (64 - shiftInBits % 64)) > 0 ? 1 : 0;
			BitSet res = new BitSet();
			res.fValue = new ulong[lengthOp1 + shiftValue + additionalMem];
			LeftRigthShift(op1, res, shiftInBits, true);

			return res;
		}

		public static BitSet operator >>(BitSet op1, int shiftInBits)
		{
			// GetUsedBits returns the index of the highest set bit, so topBit is the count of
			// significant bits; zero also counts as one bit.
			int topBit = GetUsedBits(op1) + 1;
			// negative shift amount or shift amount more than used bits count
			if (shiftInBits < 0 || topBit <= shiftInBits)
				return new BitSet();
			// zero shift amount
			if (shiftInBits == 0)
				return new BitSet(op1.fValue);

			BitSet resSet = new BitSet();
			int usedBits = topBit - shiftInBits;
			// Example: topBit 70, shift 10 leaves 60 bits, one word; topBit 130, shift 2 leaves
			// 128 bits, two words.
			int usedQwords = usedBits / 64 + (usedBits % 64 > 0 ? 1 : 0);
			if (usedQwords > 1)
				resSet.fValue = new ulong[usedQwords];
			LeftRigthShift(op1, resSet, shiftInBits, false);

			return resSet;
		}

		/// <summary>
		/// Ordering depends on normalized lengths: more words means a larger value, and equal
		/// lengths compare from the top word down.
		/// </summary>
		public static bool operator >(BitSet op1, BitSet op2)
		{
			int signRes = op1.fValue.Length - op2.fValue.Length;
			if (signRes > 0)
			{
				return true;
			}
			// check words
			else if (signRes == 0)
			{
				for (int i = op1.fValue.Length - 1; i >= 0; i--)
				{
					if (op1.fValue[i] != op2.fValue[i])
					{
						return op1.fValue[i] > op2.fValue[i];
					}
				}
			}
			return false;
		}

		public static bool operator <(BitSet op1, BitSet op2)
		{
			return op2 > op1;
		}

		public static bool operator ==(BitSet op1, BitSet op2)
		{
			// Object.Equals handles nulls, then calls the overridden Equals, so two nulls are
			// equal and null never equals an instance.
			return Object.Equals(op1, op2);
		}

		public static bool operator !=(BitSet op1, BitSet op2)
		{
			return !Object.Equals(op1, op2);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("0x");
			for (int i = this.fValue.Length - 1; i >= 0; i--)
			{
				// Each word is written as 8 hex digits, from the highest word down.
				sb.Append(this.fValue[i].ToString("X" + sizeof(ulong).ToString()));
			}
			return sb.ToString();
		}

		#endregion

		#region Object Overrides

		public override bool Equals(object obj)
		{
			var bitSet = obj as BitSet;
			if (bitSet == null)
			{
				return false;
			}

			// Cast to object so this reference check does not recurse into operator ==.
			if ((object)this == obj)
			{
				return true;
			}

			// Lengths must match because the sets are normalized, and fSign is not compared.
			if (this.fValue.Length == bitSet.fValue.Length)
			{
				for (int i = 0; i < this.fValue.Length; i++)
				{
					if (this.fValue[i] != bitSet.fValue[i])
						return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			int res = 0;
			// XOR of the word hashes; words equal under Equals always hash the same.
			foreach (ulong val in this.fValue)
			{
				res ^= val.GetHashCode();
			}
			return res;
		}

		#endregion

		#region Bits ennumeration

		/// <summary>
		/// Splits bits into <see cref="BitSet"/> instances, each containing one bit set.
		/// </summary>
		public IEnumerable<BitSet> Split()
		{
			// Yields single-bit sets in ascending bit order; an all-zero set yields nothing.
			for (int i = 0; i < this.fValue.Length; ++i)
			{
				// check each bit in word
				for (int j = 0; j < 64 && this.fValue[i] > 0; j++)
				{
					ulong check = this.fValue[i] & ((ulong)1 << j);
					if (check != 0)
					{
						// building BitSet
						var res = new ulong[i + 1];
						res[i] = check;
						yield return new BitSet(res);
					}
				}
			}
		}

		#endregion

		#region Helper Methods

		private static void LeftRigthShift(BitSet op1, BitSet res, int bitsShift, bool leftShift)
		{
			// Copies one bit at a time from the highest used bit down; res must already hold
			// enough zeroed words.
			for (int i = GetUsedBits(op1) + (leftShift ? bitsShift : 0); i >= bitsShift; i--)
			{
				int resIndex = leftShift ? (i / 64) : (i - bitsShift) / 64;
				int resShiftBit = leftShift ? i % 64 : (i - bitsShift) % 64;
				int opIndex = leftShift ? (i - bitsShift) / 64 : i / 64;
				int opShiftBit = leftShift ? (i - bitsShift) % 64 : i % 64;
				// Moves a single bit, so no carry between words needs handling.
				var value = (op1[opIndex] & (((ulong)1) << opShiftBit)) != 0 ? (ulong)1 : (ulong)0;
				res[resIndex] = res[resIndex] | (value << resShiftBit);
			}
			Normalize(res);
		}

		private static int GetUsedBits(BitSet op1)
		{
			int topBit = 0;
			int opLength = op1.fValue.Length;
			// Only the top word is scanned, relying on it being nonzero after Normalize.
			for (int i = 63; i >= 0; i--)
			{
				//  finding top significant bit
				if ((op1[opLength - 1] & ((ulong)1 << i)) != 0)
				{
					topBit = i;
					break;
				}
			}
			// real used bits
			return ((opLength - 1) * 64 + topBit);
		}

		private static void Normalize(BitSet op)
		{
			int size = 0;
			int lastIndex = op.fValue.Length - 1;
			size = lastIndex;
			// Stops at index 0, so at least one word remains even when all are zero.
			for (; size > 0; size--)
				if (op.fValue[size] != 0)
					break;
			if (size != lastIndex)
				Array.Resize(ref op.fValue, ++size);
		}

		private static BitSet GetOpRes(BitSet op1, BitSet op2, LogicOperation operation)
		{
			BitSet opRes;
			// The result starts as a copy of the longer operand; only the shorter one's words are
			// combined into it.
			BitSet minWordsOp = op2;
			if (op1.fValue.Length > op2.fValue.Length)
			{
				opRes = new BitSet(op1.fValue);
			}
			else
			{
				opRes = new BitSet(op2.fValue);
				minWordsOp = op1;
			}
			// The copy drops high zero words, which an inverted operand may have, so it is padded
			// back to cover every word of the other operand.
			if (opRes.fValue.Length < minWordsOp.fValue.Length)
				Array.Resize(ref opRes.fValue, minWordsOp.fValue.Length);

			for (int i = 0; i < minWordsOp.fValue.Length; i++)
			{
				opRes[i] = operation(opRes[i], minWordsOp[i]);
			}
			return opRes;
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			BitSet res = new BitSet();
			res.fValue = new ulong[this.fValue.Length];
			Array.Copy(this.fValue, res.fValue, this.fValue.Length);
			res.fSign = this.fSign;

			return res;
		}

		#endregion

		#region IComparable Members

		public int CompareTo(BitSet other)
		{
			if (other == null)
			{
				return 1;
			}

			// Uses < and >, so sets that differ only in fSign compare as 0.
			if (this < other)
			{
				return -1;
			}

			if (this > other)
			{
				return 1;
			}
			return 0;
		}

		#endregion
	}
}
