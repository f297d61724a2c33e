/*
 * COM interface over a binary value. Get copies up to cbToRead bytes from a 64-bit offset into a
 * caller buffer, Set writes a buffer and GetSize gives the length.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("87bc18df-c8b3-11d5-ae96-00b0d0e93cc1")]
	interface IHostDebugBinary
	{
		void Get(
			[In] UInt64 ulOffset,
			[In] uint cbToRead,
			[Out] IntPtr buffer,
			out uint bytesRead);
		void Set(
			[In] uint cbWrite,
			[In] IntPtr arcBuf);
		void GetSize(
			out uint pdwSize);
	};
}
