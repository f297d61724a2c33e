/*
 * Bit flags for column properties, combined with bitwise OR; each named member occupies its own
 * single bit, and the bits in between are left unnamed.
 */
using System;

namespace Devart.SqlBackupReader
{
  [Flags]
  public enum ColumnStatus
  {
    is_not_nullable = 0x00000001,
    is_ansi_padded = 0x00000002,
    is_identity = 0x00000004,
    is_rowguidcol = 0x00000008,
    is_computed = 0x00000010,
    is_filestream = 0x00000020,
    is_xml_document = 0x00000800,
    is_replicated = 0x00020000,
    is_non_sql_subscribed = 0x00040000,
    is_merge_published = 0x00080000,
    is_dts_replicated = 0x00100000,
    is_sparse = 0x01000000,
    is_column_set = 0x02000000,
  }
}
