/*
 * Decodes one row record for a given column list. The constructor fetches the record's page
 * through PageCache and parses its header: status byte, fixed-data length, column count, optional
 * null bitmap and optional variable-length end offsets. It keeps a ByteData view over the parsed
 * region in headerData. For each column, its max length is looked up in the PartitionCollection to
 * get a RowLocator, which selects a sparse entry, a fixed offset or a variable-length span. The
 * resulting PartitionData goes to the column's type info. Decoded values are cached per column,
 * with DBNull standing for null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using App.Partitions;
using ColumnSpans;
using DataPages;
using Devart.SqlBackupReader;
using ColumnMetadata;
using PageCaching2;
using PageLocators;
using Partitions;
using Records;

namespace RowReading
{
  internal partial class RowReader
  {
    readonly DataPage page;
    readonly int offset;
    readonly SlotReference descriptor;
    readonly int emptyBitmap;
    readonly int fixedDataLength;
    readonly PageSpan[] offsets;
    readonly List<ColumnInfo> columns;
    readonly int bitmapSize;
    readonly PartitionCollection partitions;

    Dictionary<int, PageSpan> sparseColumns;
    object[] values;
    object[] rawValues;
    object rowLock;
    ByteData headerData;
    PageCache pageCache;

    public RowReader(List<ColumnInfo> columns, PartitionCollection partitions, SlotReference descriptor, PageCache pageCache)
    {
      if (columns == null)
        throw new ArgumentNullException("columns");

      this.descriptor = descriptor;
      this.columns = columns;
      this.pageCache = pageCache;
      this.partitions = partitions;

#region Acquire header data
      page = pageCache.GetPage(descriptor.GetAddress());
      offset = page.GetSlotOffset(descriptor.GetSlot());
      byte status = page.Bytes()[offset];
      var format = (RowFormat)((status >> 1) & 7);
      var flags = page.Bytes()[offset + 1];
      // For any other record format, or when flags bit 0 is set, the constructor stops here and
      // leaves values null, so IsLoaded is false.
      if ((format != RowFormat.Primary && format != RowFormat.Forwarded) || (flags & 1) != 0)
        return;
      // The word at offset + 2 is the end of the fixed data relative to the record start; e.g. 20
      // gives a fixedDataLength of 16 after the 4-byte prefix.
      int position = offset + page.Bytes().ReadWord(offset + 2);
      fixedDataLength = position - offset - 4;
      bitmapSize = page.Bytes().ReadWord(position);
      position += 2;
      // Status bit 0x10 marks a null bitmap with one bit per column, rounded up to whole bytes: 10
      // columns take 2 bytes.
      if ((status & 0x10) == 0)
        emptyBitmap = -1;
      else
      {
        emptyBitmap = position;
        position += (bitmapSize + 7) / 8;
      }
      // Status bit 0x20 marks a count word followed by one end-offset word per variable-length
      // column, each relative to the record start.
      if ((status & 0x20) != 0)
      {
        offsets = new PageSpan[page.Bytes().ReadWord(position)];
        position += 2;
        // Start of the first variable column, just past the offset array: if position - offset is
        // 30 after the count word and there are 3 columns, it is 36.
        int headerLength = position + offsets.Length * 2 - offset;
        for (int index = 0; index < offsets.Length; index++)
        {
          int next = page.Bytes().ReadWord(position);
          // A clear bit 0x8000 means inline; the remaining 15 bits are the end offset, and each
          // span runs from the previous end.
          bool isInline = (next & 0x8000) == 0;
          next &= 0x7FFF;
          offsets[index] = new PageSpan(headerLength, next - headerLength, isInline);
          headerLength = next;
          position += 2;
        }
        // headerData therefore ends at the last variable column's end, or right after the bitmap
        // when there are no variable columns.
        position = headerLength + offset;
      }

      headerData = new ByteData(page.Bytes(), offset, position - offset);
#endregion

      values = new object[columns.Count];
      rawValues = new object[columns.Count];
    }

    public DataPage Page
    {
      get { return page; }
    }

    public object this[int index]
    {
      get { return GetValue(index); }
    }

    public object this[string name]
    {
      get
      {
        try
        {
          // FindIndex gives -1 for an unknown name; values[-1] then throws
          // IndexOutOfRangeException, which is reported as an ArgumentException.
          return GetValue(columns.FindIndex(column => column.GetColumnName() == name));
        }
        catch (IndexOutOfRangeException)
        {
          throw new ArgumentException("Invalid column name value");
        }
      }
    }

    public bool IsLoaded
    {
      get { return values != null; }
    }

    public object GetValue(int index)
    {
      // A null entry means the value has not been decoded yet; null results are stored as DBNull
      // so they are not decoded again.
      if (values[index] == null)
      {
        ColumnInfo column = columns[index];
        values[index] = ReadValue(GetPartitionData(column), column) ?? DBNull.Value;
      }
      return values[index];
    }

    public object GetRawValue(int index)
    {
      if (rawValues[index] == null)
      {
        ColumnInfo column = columns[index];
        rawValues[index] = ReadRawValue(GetPartitionData(column), column) ?? DBNull.Value;
      }
      return rawValues[index];
    }

    public int ColumnCount
    {
      get { return values.Length; }
    }

    public SlotReference Descriptor
    {
      get { return descriptor; }
    }

    public bool IsMissing(int index)
    {
      ColumnInfo column = columns[index];
      RowLocator locator;
      // Uses the same test as GetPartitionData; a missing column is cached as DBNull.
      bool missing = !partitions.TryGetPartition(column.GetMaxLength(), out locator) || IsNullColumn(locator);
      if (missing)
        values[index] = DBNull.Value;
      return missing;
    }

    /// <summary>
    /// Built once from the first out-of-line variable span whose first word is 5. That span holds a
    /// count at byte 2, then count ids, then count end offsets, then the data; e.g. a count of 2
    /// puts ids at 4 and 6, offsets at 8 and 10, and data from 12. Spans are stored relative to
    /// headerData and keyed by id.
    /// </summary>
    Dictionary<int, PageSpan> SparseColumns
    {
      get
      {
        if (sparseColumns == null)
        {
          sparseColumns = new Dictionary<int, PageSpan>();
          if (offsets != null)
          {
            foreach (PageSpan span in offsets)
            {
              if (!span.IsInline && headerData.ReadWord(span.Offset) == 5)
              {
                ByteData vector = new ByteData(headerData, span.Offset, span.Length);
                int count = vector.ReadWord(2);
                int idsOffset = 4;
                int offsetsOffset = idsOffset + count * 2;
                int dataOffset = offsetsOffset + count * 2;
                for (int index = 0; index < count; index++)
                {
                  int next = vector.ReadWord(offsetsOffset + index * 2);
                  bool isInline = (next & 0x8000) == 0;
                  next &= 0x7FFF;
                  sparseColumns.Add(vector.ReadWord(idsOffset + index * 2), new PageSpan(span.Offset + dataOffset, next - dataOffset, isInline));
                  dataOffset = next;
                }
                break;
              }
            }
          }
        }
        return sparseColumns;
      }
    }

    bool IsNullColumn(RowLocator locator)
    {
      // A sparse column is null unless its FileId appears among the sparse ids.
      if (locator.SlotIndex == 0)
        return !SparseColumns.ContainsKey(locator.FileId);
      // A FileId beyond the row's column count, combined with a fixed offset past the fixed data,
      // is treated as null.
      if (locator.FileId > bitmapSize && locator.SlotIndex >= fixedDataLength + 4)
        return true;
      // PageNumber is a 1-based bitmap position; 0 or an absent bitmap means not null. E.g. 10
      // tests byte 1 with mask 1 << 1.
      int bit = locator.PageNumber;
      if (bit < 1 || emptyBitmap < 0)
        return false;
      bit--;
      int bitmapBytes = (bitmapSize + 7) >> 3;
      int byteIndex = bit >> 3;
      // A bit beyond the row's bitmap counts as null.
      if (byteIndex >= bitmapBytes)
        return true;
      return (Page.Bytes()[emptyBitmap + byteIndex] & (1 << (bit & 7))) != 0;
    }

    PartitionData GetPartitionData(ColumnInfo column)
    {
      RowLocator locator;
      if (!partitions.TryGetPartition(column.GetMaxLength(), out locator) || IsNullColumn(locator))
        return null;
      int slot = locator.SlotIndex;
      if (slot == 0)
        return new PartitionData(headerData, SparseColumns[column.GetMaxLength()], 0, partitions.GetPartitionGuid(), locator.Identifier);
      if (slot > 0)
        return new PartitionData(headerData, slot, column.GetOrdinal(), locator.Ordinal, partitions.GetPartitionGuid(), locator.Identifier);
      if (offsets != null)
      {
        // Slot -1 maps to offsets[0], slot -2 to offsets[1], and so on.
        int index = -slot - 1;
        if (index < offsets.Length)
        {
          PageSpan span = offsets[index];
          return new PartitionData(headerData, span, locator.Ordinal, partitions.GetPartitionGuid(), locator.Identifier);
        }
      }
      // Fallback used when the variable entry is absent from this row.
      return new PartitionData(headerData, 0, 0, 0);
    }

    object ReadValue(PartitionData data, ColumnInfo column)
    {
      if (data == null)
        return null;
      try
      {
        return column.GetTypeInfo().ReadWithOptions(data, column, pageCache);
      }
      catch (ArgumentException ex)
      {
        // Wraps the failure with the allocation unit id and the column name.
        throw new ColumnReadException(partitions.GetAllocationUnitId(), column.GetColumnName(), ex);
      }
    }

    object ReadRawValue(PartitionData data, ColumnInfo column)
    {
      return column.GetTypeInfo().ConvertWithOptions(data, column, pageCache);
    }

    public object SyncRoot
    {
      get
      {
        // CompareExchange makes all concurrent first callers get the same lock object.
        if (rowLock == null) Interlocked.CompareExchange(ref rowLock, new object(), null);
        return rowLock;
      }
    }

    /// <summary>
    /// The message joins the inner message with the allocation unit and column name; the other
    /// members defer to the inner exception.
    /// </summary>
    class ColumnReadException: ArgumentException
    {
      readonly string message;

      public ColumnReadException(long allocationUnitId, string columnName, ArgumentException innerException)
        : base(string.Empty, innerException)
      {
        message = string.Format("{0}\r\nAllocationUnit={1}; ColumnName={2}", innerException.Message, allocationUnitId, columnName);
      }

      public override string HelpLink
      {
        get { return InnerException.HelpLink; }
      }

      public override string Message
      {
        get { return message; }
      }

      public override string ParamName
      {
        // The cast holds because the constructor accepts only an ArgumentException.
        get { return ((ArgumentException)InnerException).ParamName; }
      }

      public override string Source
      {
        get { return InnerException.Source; }
        set { InnerException.Source = value; }
      }

      public override string StackTrace
      {
        get { return InnerException.StackTrace; }
      }
    }
  }
}
