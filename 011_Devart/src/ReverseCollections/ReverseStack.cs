/*
 * Keeps call stack frames in a list used as a stack: pushes append, pops remove the last item, and
 * enumeration walks from the top down.
 */
using TraceItem = Devart.SytaTor.Debugger.SqlServer.CallStackFrame;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ReverseCollections
{
	internal class ReverseStack : IEnumerable<TraceItem>
	{
		private List<TraceItem> items = new List<TraceItem>(64);

		#region Constructors

		public ReverseStack()
		{
		}

		#endregion

		#region Public methods

		public int GetCount()
		{
			return items.Count;
		}

		/// <summary>
		/// Indexes from the bottom, so index 0 is the first item pushed, which is the reverse of
		/// enumeration order.
		/// </summary>
		public TraceItem GetItem(int index)
		{
			if (index >= GetCount())
			{
				throw new InvalidOperationException();
			}
			return items[index];
		}

		public void Push(TraceItem item)
		{
			items.Add(item);
		}

		public TraceItem Pop()
		{
			if (GetCount() == 0)
			{
				throw new InvalidOperationException();
			}
			int lastIndex = GetCount() - 1;
			TraceItem item = items[lastIndex];
			// Removing the last element means no other elements have to shift.
			items.RemoveAt(lastIndex);
			return item;
		}

		public TraceItem Peek()
		{
			if (GetCount() == 0)
			{
				throw new InvalidOperationException();
			}
			return items[GetCount() - 1];
		}

		public IEnumerator<TraceItem> GetEnumerator()
		{
			// Yields the top item first, so with A then B pushed this gives B, then A.
			for (int index = GetCount() - 1; index >= 0; index--)
			{
				yield return items[index];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
