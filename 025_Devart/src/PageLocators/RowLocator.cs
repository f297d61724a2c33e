/*
 * Holds one column's position fields as RowReader reads them: a zero SlotIndex marks a sparse
 * column, a positive one a fixed offset, and a negative one a variable-length entry.
 */
using System;

namespace PageLocators
{
  internal class RowLocator
  {
    readonly int fileId;
    readonly int slotIndex;
    readonly int pageNumber;
    readonly int ordinal;
    readonly Guid identifier;

    public RowLocator(int fileId, int slotIndex, int pageNumber, int ordinal, Guid identifier)
    {
      // Sign-extends the low 16 bits, so 0xFFFF becomes -1 and 0x8000 becomes -32768; PageNumber
      // and Ordinal keep only their unsigned low 16 bits.
      slotIndex &= 0xFFFF;
      if (slotIndex >= 0x8000)
      {
        slotIndex -= 0x10000;
      }
      this.fileId = fileId;
      this.slotIndex = slotIndex;
      this.pageNumber = pageNumber & 0xFFFF;
      this.ordinal = ordinal & 0xFFFF;
      this.identifier = identifier;
    }

    public int FileId
    {
      get { return fileId; }
    }

    public int SlotIndex
    {
      get { return slotIndex; }
    }

    public int PageNumber
    {
      get { return pageNumber; }
    }

    public int Ordinal
    {
      get { return ordinal; }
    }

    public Guid Identifier
    {
      get { return identifier; }
    }
  }
}
