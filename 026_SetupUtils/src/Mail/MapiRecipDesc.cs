/*
 * Mirrors the Simple MAPI recipient descriptor; sequential layout and ANSI string pointers must
 * match the native structure field for field.
 */
using System;
using System.Runtime.InteropServices;

namespace SetupUtils.Mail
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct MapiRecipDesc
    {
        public uint ulReserved;
        public uint ulRecipClass;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszAddress;
        public uint ulEIDSize;
        public IntPtr lpEntryID;
    }
}
