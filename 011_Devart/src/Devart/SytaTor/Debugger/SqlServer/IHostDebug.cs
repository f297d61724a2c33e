using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("87bc18de-c8b3-11d5-ae96-00b0d0e93cc1")]
	public interface IHostDebug
	{
		// Continue execution of the current thread
		void Continue(
			uint bid,
			uint wid,
			DebugStepMode step);

		// Remove the breakpoint dispatcher introduced by StartDebugEvents
		void StopDebugEvents();

		// Set breakpoints on the specified set of SQL statements
		void SetBreakpoints(
			bool fEnable,
			int breakpointCount,
			IntPtr breakpoints);

		/// <summary>
		/// Returns a native array of statements with its count, which the caller must marshal.
		/// </summary>
		void GetCallstack(
			uint bid,
			uint wid,
			out int statementCount,
			out IntPtr statements);

		// Request a break-in from the clr debugger for the given task.
		void AsyncBreak(
			uint bid,
			uint wid);

		// Cancel break-in request in the clr debugger.
		void RevokeBreak(
			uint bid,
			uint wid);

		/// <summary>
		/// The order of methods fixes the COM vtable layout. Do not reorder, insert or remove any.
		/// </summary>
		void SetSym(
			uint bid,
			uint wid,
			uint nlvl,
			ref DebugSymbol symbol);

		void GetSyms(
			uint bid,
			uint wid,
			uint nlvl,
			out ushort symbolCount,
			out IntPtr symbols);

		void GetGlobalSym(
			uint bid,
			uint wid,
			[MarshalAs(UnmanagedType.LPWStr)] string variable,
			out DebugSymbol pSymbol);

		void LookupTaskIdentifier(
			uint bid,
			uint wid,
			out uint taskid);

		// Used for Stop Debugging
		void StopDebugging();

		// Injection of debugger for managed debugging
		void CreateManagedDebuggerHost(
			[MarshalAs(UnmanagedType.LPWStr)] string version,
			[MarshalAs(UnmanagedType.LPWStr)] string arg);

		// Turns managed debugging on and off
		void ToggleManaged(
			bool fEnableManaged);

		// Remote debugging connectivity
		void Ping();
	}
}
