/*
 * Capability flags of a text engine, one bit each; no member is zero, so no capabilities is just
 * the value 0.
 */
using System;

namespace Devart.Shell;

[Flags]
public enum TextEngineCaps
{
    CanProvideResults = 0x00000001,
    ProvidesOwnControl = 0x00000002,
    SupportsInplaceControl = 0x00000004,
    SymbolPrecision = 0x00000008,
    SupportsCommandLine = 0x00000010,
    RequiresCmdLineFormat = 0x00000020
}
