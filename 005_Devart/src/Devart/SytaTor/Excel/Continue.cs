/*
 * Wraps a CONTINUE record, which carries extra bytes of the record before it. It declares no
 * fields of its own and parses through the base Read().
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 Continue record
	/// </summary>
	internal class Continue : BiffRecord
	{
#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Continue()
			: base()
		{
			Type = RecordTypes.CONTINUE;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Continue(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion
	}
}
