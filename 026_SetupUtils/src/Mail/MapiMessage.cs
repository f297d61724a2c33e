/*
 * Mirrors the Simple MAPI message structure; fields stay in declared order, with strings
 * marshalled as ANSI pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace SetupUtils.Mail
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MapiMessage
    {
        public uint ulReserved;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszSubject;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszNoteText;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszMessageType;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszDateReceived;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpszConversationID;
        public uint flFlags;
        public IntPtr lpOriginator;
        /// <summary>
        /// Each count must equal the number of entries in the unmanaged array that the following
        /// pointer addresses; a count of zero means there are no entries of that kind.
        /// </summary>
        public uint nRecipCount;
        public IntPtr lpRecips;
        public uint nFileCount;
        public IntPtr lpFiles;
    }
}
