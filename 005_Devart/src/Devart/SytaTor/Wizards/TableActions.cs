/*
 * The bits combine: Describe | CheckMapping is 0x03, and None is neither.
 */
using System;

namespace Devart.SytaTor.Wizards
{
	[Flags]
	internal enum TableActions
	{
		None = 0,
		Describe = 0x01,
		CheckMapping = 0x02,
	}
}
