using System;
using System.Runtime.InteropServices;

namespace Devart.Shell.Common.SafeHandle
{
	/// <summary>
	/// Memory from Marshal.AllocHGlobal (or a string copied there) that is freed when the handle is disposed. The
	/// debugger hands the native pointer to the server's debugging interfaces for the length of one call.
	/// </summary>
	internal sealed class SafeHGlobalHandle : System.Runtime.InteropServices.SafeHandle
	{
		private SafeHGlobalHandle(IntPtr memory)
			: base(IntPtr.Zero, true)
		{
			SetHandle(memory);
		}

		public override bool IsInvalid
		{
			get { return handle == IntPtr.Zero; }
		}

		protected override bool ReleaseHandle()
		{
			Marshal.FreeHGlobal(handle);
			return true;
		}

		public static explicit operator SafeHGlobalHandle(IntPtr memory)
		{
			return new SafeHGlobalHandle(memory);
		}

		public static explicit operator IntPtr(SafeHGlobalHandle memory)
		{
			return memory.handle;
		}
	}
}
