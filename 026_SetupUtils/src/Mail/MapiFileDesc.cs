/*
 * Mirrors the Simple MAPI file attachment descriptor with sequential layout and ANSI strings, so
 * field order and types must stay as declared for native marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace SetupUtils.Mail
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct MapiFileDesc
    {
        public uint ulReserved;
        public uint flFlags;
        public uint nPosition;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszPathName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszFileName;
        public IntPtr lpFileType;
    }
}
