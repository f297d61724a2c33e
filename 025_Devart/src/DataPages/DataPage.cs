/*
 * Wraps one 8192-byte page, reads its ChannelRecord header from offset 0 and resolves slot numbers
 * to record offsets through the slot array at the page end.
 */
using System;
using ChannelRecords;
using Devart.SqlBackupReader;
using PageAddresses;

namespace DataPages
{
  internal class DataPage
  {
    #region Constants
    const int PageSize = 8192;
    #endregion

    #region Constructor
    public DataPage(byte[] pageData)
    {
      if (pageData.Length != PageSize)
      {
        throw new ArgumentException("Invalid argument length.", "pageData");
      }
      this.data = new ByteData(pageData);
      data.ReadStructure(0, out Header);

      // When Channel bit 0x100 is set, the low two bits of bytes 1023, 1535, ... 8191 (15 bytes)
      // are overwritten with successive two-bit groups of ChecksumOrAuditId, bits 2-3 first and
      // bits 30-31 last.
      if ((Header.Channel & 0x100) != 0)
      {
        uint checksum = Header.ChecksumOrAuditId;
        for (int i = 0x3FF; i < PageSize; i += 512)
        {
          checksum >>= 2;
          pageData[i] = (byte)((pageData[i] & 0xFC) | (checksum & 3));
        }
      }
    }
    #endregion

    #region Public properties
    public PageAddress Address() { return Header.Anchor; }

    public PageType.AllocationUnitType PageType() { return Header.Sequence; }

    public ByteData Bytes() { return data; }
    #endregion

    /// <summary>
    /// The word for slot 0 is at 8190 and the word for slot 1 is at 8188; an index at or above
    /// Header.Scale gives -1.
    /// </summary>
    public int GetSlotOffset(int index)
    {
      if (index < Header.Scale)
        return Bytes().ReadWord(PageSize - (index + 1) * 2);
      return -1;
    }

    #region Private fields
    readonly ByteData data;
    #endregion

    public readonly ChannelRecord Header;
  }
}
