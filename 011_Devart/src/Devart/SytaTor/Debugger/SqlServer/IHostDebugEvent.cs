/*
 * Declares the COM callback interface through which a debugging host reports events: connections,
 * batches and workers opening and closing, frames pushed and popped, single steps, trace output,
 * and transitions between T-SQL and managed code. A small struct pairs a first and last DebugSpan
 * with a rectangle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer
{
	/// <summary>
	/// Because this is an imported IUnknown-based interface, the declaration order of its members
	/// fixes the vtable slots, so reordering or inserting members breaks the binding.
	/// </summary>
	[ComImport]
	[Guid("87bc18dd-c8b3-11d5-ae96-00b0d0e93cc1")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IHostDebugEvent
	{
		void NewConnection(uint spidParent, uint bidParent, uint widParent, uint spid, [MarshalAs(UnmanagedType.LPWStr)] string sqlServer, [MarshalAs(UnmanagedType.LPWStr)] string machine, [MarshalAs(UnmanagedType.LPWStr)] string clientMachine, [MarshalAs(UnmanagedType.LPWStr)] string clientProcessName, [MarshalAs(UnmanagedType.LPWStr)] string clientUserName, uint pid, uint dwThreadId);

		void NewBatch(uint bid);

		void NewWorker(uint bid, uint wid, uint nlvl);

		/// <summary>
		/// The spans arrive as a raw pointer paired with a count and are not converted by the
		/// marshaller, while the strings arrive as UTF-16 LPWStr.
		/// </summary>
		void Push(uint bid, uint wid, [MarshalAs(UnmanagedType.LPWStr)] string dbName, [MarshalAs(UnmanagedType.LPWStr)] string objectName, uint dbid, uint prid, uint nlvl, ulong esp, uint threadId, ushort spanCount, IntPtr spans);

		void PushDynamic(uint bid, uint wid, uint nlvl, ulong esp, uint threadId, [MarshalAs(UnmanagedType.LPWStr)] string text, ushort spanCount, IntPtr spans);

		void Step(uint bid, uint wid, uint prid, uint nlvl, DebugStepKind stepkind, DebugSpan span, uint threadId);

		void Pop(uint bid, uint wid, uint nlvl);

		void CloseConnection(uint spid);

		void CloseBatch(uint bid);

		void CloseWorker(uint bid, uint wid);

		void Trace(uint bid, uint wid, [MarshalAs(UnmanagedType.LPWStr)] string output);

		void CallManagedFromTsql(uint bid, uint wid, uint taskid);

		void ReturnToTsqlFromManaged(uint bid, uint wid, uint taskid);

		void CallTsqlFromManaged(uint bid, uint wid, uint taskid);

		void ReturnToManagedFromTsql(uint bid, uint wid, uint taskid);

		void Ping();
	}
}
namespace Devart.SytaTor.Debugger.SqlServer.Interop
{
	/// <summary>
	/// Holds the first and last span of a region together with its drawing bounds.
	/// </summary>
	internal struct SpanRegion
	{
		public DebugSpan FirstSpan;

		public DebugSpan LastSpan;

		public Rectangle Bounds;
	}
}
