/*
 * Declares ole32 P/Invoke entry points and enums for setting process-wide COM security and for
 * unmarshaling an interface pointer from a stream over global memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Devart.SytaTor.Debugger.SqlServer.Interop;
internal static class NativeMethods
{
	[Flags]
	public enum AuthenticationLevel
	{
		Default = 0x0,
		None = 0x1,
		Connect = 0x2
	}

	public enum ImpersonationLevel
	{
		Unspecified = -1,
		Default = 0x0,
		Anonymous = 0x1,
		Identify = 0x2,
		Impersonate = 0x3,
		Delegate = 0x4,
		Level5 = 0x5,
		Level6 = 0x6
	}

	[Flags]
	public enum SecurityCapabilities : uint
	{
		DebuggerDefault = 0x29u
	}

	/// <summary>
	/// Returns the HRESULT as a uint. COM accepts this call only once per process, and only before
	/// any interface is marshaled or unmarshaled there.
	/// </summary>
	[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
	public static extern uint CoInitializeSecurity(nint securityDescriptor, int authServiceCount, nint authServices, nint reserved1, AuthenticationLevel authenticationLevel, ImpersonationLevel impersonationLevel, nint authList, SecurityCapabilities capabilities, nint reserved3);

	[DllImport("ole32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
	public static extern uint CreateStreamOnHGlobal(nint hGlobal, bool fDeleteOnRelease, out IStream ppStream);

	/// <summary>
	/// Reads a marshaled interface pointer from the stream, for example one created by
	/// CreateStreamOnHGlobal, and returns it as the interface named by riid.
	/// </summary>
	[DllImport("ole32.dll", SetLastError = true)]
	public static extern uint CoUnmarshalInterface([In][MarshalAs(UnmanagedType.Interface)] IStream pStm, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
}
