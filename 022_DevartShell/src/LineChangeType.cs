/*
 * Byte-sized flags for how a line changed; they combine, e.g. Modified|Inserted is 3.
 */
using System;

namespace Devart.Shell;

[Flags]
public enum LineChangeType : byte
{
    None = 0,
    Modified = 1,
    Inserted = 2,
    BeforeInserted = 4
}
