namespace RowReading
{
  /// <summary>
  /// The kind of a record on a data page, held in bits 1-3 of the record's first status byte.
  /// </summary>
  internal enum RowFormat
  {
    Primary = 0,
    Forwarded = 1,
    ForwardingStub = 2,
    Index = 3,
    Blob = 4,
    GhostIndex = 5,
    GhostData = 6,
    GhostVersion = 7
  }
}
