/*
 * COM enumerator over debug symbols with Next, Skip, Reset, Clone and GetCount. Next fills a
 * single DebugSymbol and reports how many were fetched.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("87bc18e0-c8b3-11d5-ae96-00b0d0e93cc1")]
	interface IEnumHostDebugSymbol
	{
		void Next(
			uint symbolsToFetch,
			out DebugSymbol symbols,
			out uint symbolsFetched);
		void Skip(
			uint symbolsToSkip);
		void Reset();
		void Clone(ref IEnumHostDebugSymbol[] ppEnum);
		void GetCount(ref uint count);
	}
}
