/*
 * Enumerates the page addresses recorded on an allocation page. It first yields every non-null
 * entry among the first eight waypoints of the header read from slot 0. It then yields one address
 * per set bit in the bitmap stored in slot 1, adding each bit index to the header's origin page
 * number. MoveNext walks the waypoints with currentOffset, then scans the bitmap through
 * findNextBit, keeping the byte and bit of the last hit so the next call resumes just after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DataPages;
using PageAddresses;
using ProtocolFrames;
using ShortPairs;

namespace AllocationBitmaps
{
  internal class AllocationBitEnumerator: IEnumerator<PageAddress>
  {
    #region Fields
    ProtocolFrame header;
    ShortPair bitmapHeader;
    int bitmapOffset;
    int bytesLength;
    DataPage page;
    PageAddress current;
    int currentOffset;
    int currentByte;
    int currentBit;
    #endregion

    public AllocationBitEnumerator(DataPage page)
    {
      this.page = page;
      page.Bytes().ReadStructure(page.GetSlotOffset(0), out header);
      int bitmapSlot = page.GetSlotOffset(1);
      bitmapHeader = page.Bytes().ReadStructure<ShortPair>(bitmapSlot);
      bitmapOffset = bitmapSlot + Marshal.SizeOf(typeof(ShortPair));
      // High is taken as the slot's total length, so the ShortPair header size is subtracted to
      // leave only the bitmap bytes.
      bytesLength = bitmapHeader.High - Marshal.SizeOf(typeof(ShortPair));
      Reset();
    }

    PageAddress GetPageId(int index)
    {
      PageAddress origin = header.Origin;
      return new PageAddress(origin.GetFileId(), origin.GetPageId() + index);
    }

    byte getByte(int index)
    {
      return page.Bytes()[index + bitmapOffset];
    }

    /// <summary>
    /// Returns the absolute index of the first set bit at or after bitIndex, with bits counted from
    /// the low end of each byte, or -1 when none remains.
    /// </summary>
    int findNextBit(int bitIndex)
    {
      int bit;
      int byteIndex = Math.DivRem(bitIndex, 8, out bit);
      if (byteIndex >= bytesLength)
        return -1;
      int mask = 1 << bit;
      byte b = getByte(byteIndex);
      // If b is below mask, no bit at position bit or higher is set, so the search moves to the
      // next non-zero byte and restarts at bit 0; e.g. bitIndex 10 gives byte 1, bit 2 and mask 4,
      // so a byte value of 3 is skipped.
      if (b < mask)
      {
        // Skipping empty bytes
        do
        {
          byteIndex++;
          if (byteIndex >= bytesLength)
            return -1;
          b = getByte(byteIndex);
        }
        while (b == 0);
        mask = 1;
        bit = 0;
      }
      // Searching non-empty page
      while ((b & mask) == 0)
      {
        mask <<= 1;
        bit++;
      }
      return byteIndex * 8 + bit;
    }

    #region Implementation of IEnumerator<PageAddress>
    public PageAddress Current
    {
      get
      {
        if (currentOffset < 0) throw new InvalidOperationException("Enumurator not started");
        if (currentByte >= bytesLength * 8) throw new InvalidOperationException("Enumerator ended");
        return current;
      }
    }
    #endregion

    #region Implementation of IDisposable
    void IDisposable.Dispose()
    {
    }
    #endregion

    #region Implementation of IEnumerator
    object IEnumerator.Current
    {
      get { return Current; }
    }

    public bool MoveNext()
    {
      currentOffset++;
      while (currentOffset < 8)
      {
        if (!header.Waypoints[currentOffset].IsNull())
        {
          current = header.Waypoints[currentOffset];
          return true;
        }
        currentOffset++;
      }
      // The scan resumes at the bit after the last one returned, moving on to later bytes as needed.
      currentBit++;
      int next = findNextBit(currentByte * 8 + currentBit);
      if (next >= 0)
      {
        currentByte = Math.DivRem(next, 8, out currentBit);
        current = GetPageId(next);
        return true;
      }
      else
      {
        currentByte = bytesLength * 8;
        return false;
      }
    }

    public void Reset()
    {
      // Setting currentByte to -1 and currentBit to 7 makes the first bitmap search start at bit
      // -1 * 8 + 8 = 0.
      currentOffset = -1;
      currentByte = -1;
      currentBit = 7;
    }
    #endregion
  }
}
