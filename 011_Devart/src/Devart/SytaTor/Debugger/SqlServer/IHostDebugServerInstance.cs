/*
 * Declares the COM interface a debugger uses to register itself with a server instance and to
 * unregister later.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer;

[ComImport]
[Guid("87bc18dc-c8b3-11d5-ae96-00b0d0e93cc1")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IHostDebugServerInstance
{
	/// <summary>
	/// PreserveSig makes this return the raw HRESULT as a uint instead of throwing, so callers must
	/// check it; the returned cookie is what Unregister expects.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint Register([MarshalAs(UnmanagedType.LPWStr)] string clientMachine, uint pidClient, IHostDebugDebuggerInstance hostInstance, [MarshalAs(UnmanagedType.Bool)] bool reservedMustBeFalse, out uint pdwCookie, out uint pidServer);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint Unregister(uint dwCookie);

	void Ping();
}
