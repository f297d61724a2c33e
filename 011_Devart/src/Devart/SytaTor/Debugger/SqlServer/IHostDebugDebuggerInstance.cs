/*
 * COM interface for a debugger instance. OnMatch receives the client machine name, the client
 * process id and a host-debug object, and hands back an event object through debugEvent; Ping
 * checks connectivity.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("87bc18db-c8b3-11d5-ae96-00b0d0e93cc1")]
	public interface IHostDebugDebuggerInstance
	{
		// OnMatch notification for remote managed debugger instances
		void OnMatch(
			[MarshalAs(UnmanagedType.LPWStr)] string clientMachine,
			uint pidClient,
			[In, MarshalAs(UnmanagedType.Interface)] object hostDebug,
			[MarshalAs(UnmanagedType.Interface)] out object debugEvent);

		// Remote debugging connectivity
		void Ping();
	}
}
