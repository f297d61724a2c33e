/*
 * Keeps debugger frames as a last-in, first-out stack over a list: Push appends at the end, Pop
 * and Peek work on the last element, and enumeration walks from the newest frame to the oldest.
 */
namespace Devart.SytaTor.Debugger.SqlServer.Debugging
{
  using System.Collections;
  using System.Collections.Generic;

  internal class DebuggerResponse : IEnumerable<DebuggerFrame>
  {
    private List<DebuggerFrame> items = new List<DebuggerFrame>(64);

    public int Count
    {
      get { return items.Count; }
    }

    public DebuggerFrame this[int index]
    {
      get
      {
        // Index 0 is the oldest frame, the reverse of enumeration order; an index at or past Count
        // throws InvalidOperationException instead of the list's own exception.
        if (index >= Count)
          throw new System.InvalidOperationException();
        return items[index];
      }
    }

    public void Push(DebuggerFrame frame)
    {
      items.Add(frame);
    }

    public DebuggerFrame Pop()
    {
      if (Count == 0)
        throw new System.InvalidOperationException();
      int index = Count - 1;
      DebuggerFrame frame = items[index];
      items.RemoveAt(index);
      return frame;
    }

    public DebuggerFrame Peek()
    {
      if (Count == 0)
        throw new System.InvalidOperationException();
      return items[Count - 1];
    }

    #region implementation of IEnumerable
    public IEnumerator<DebuggerFrame> GetEnumerator()
    {
      for (int i = Count - 1; i >= 0; i--)
      {
        yield return items[i];
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
    #endregion
  }
}
