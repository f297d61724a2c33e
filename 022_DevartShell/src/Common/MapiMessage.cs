/*
 * Managed mirror of Simple MAPI's message structure for platform invoke; field order must match
 * the native layout, strings marshal as ANSI pointers, and the other entries stay raw IntPtr
 * values.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell.Common;

// ReSharper disable InconsistentNaming
public struct MapiMessage
{
    [MarshalAs(UnmanagedType.U4)] public uint ulReserved;

    [MarshalAs(UnmanagedType.LPStr)] public string lpszSubject;

    [MarshalAs(UnmanagedType.LPStr)] public string lpszNoteText;

    [MarshalAs(UnmanagedType.LPStr)] public string lpszMessageType;

    [MarshalAs(UnmanagedType.LPStr)] public string lpszDateReceived;

    [MarshalAs(UnmanagedType.LPStr)] public string lpszConversationID;

    [MarshalAs(UnmanagedType.U4)] public uint flFlags;

    public IntPtr lpOriginator;

    /// <summary>
    /// Must equal the number of recipient structs that lpRecips points to, e.g. 2 for two.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)] public uint nRecipCount;

    public IntPtr lpRecips;

    [MarshalAs(UnmanagedType.U4)] public uint nFileCount;

    public IntPtr lpFiles;
}
