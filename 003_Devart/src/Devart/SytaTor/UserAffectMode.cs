/*
 * Flag values combine bitwise, and None (zero) means no flag is set.
 */
using System;
using Devart.Shell;

namespace Devart.SytaTor
{
	[Flags]
	enum UserAffectMode
	{
		None = 0x0,
		SwitchToPaginalMode = 0x1,
		GotoLastRecord = 0x2,
		NoNavigationNeeded = 0x4
	}
}
